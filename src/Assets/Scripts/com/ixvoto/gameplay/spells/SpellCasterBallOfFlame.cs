/*
 * Runs a dice-based attack spell. The client calls CastSpell, which sends a command and then waits
 * until the server's final TargetRpc clears castingSpell. On the server, the coroutine shows the
 * card and animates the dice on every client. It then turns two d6 rolls into damage, applies that
 * damage, and reports a kill to the quest. Finally it logs the cast and marks the spell used.
 */
using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
	public class SpellCasterBallOfFlame : NetworkBehaviour
	{
		/// <summary>
		/// Set by the client before the command and cleared only by RpcEndCastSpell, so it is the
		/// handshake that ends the client's wait.
		/// </summary>
		private bool castingSpell = false;

		//client: ball of flame
		[Client]
		public IEnumerator CastSpell(GameObject target, string spellId)
		{
			castingSpell = true;
			CmdCastSpell(target, spellId);
			yield return new WaitUntil(() => !castingSpell);
		}

		[Command]
		private void CmdCastSpell(GameObject target, string spellId)
		{
			StartCoroutine(RunServerCastSpell(target, spellId));
		}

		// This is the core logic for when the spell is actually CAST
		private IEnumerator RunServerCastSpell(GameObject target, string spellId)
		{
			RpcDisplaySpellCastUI(spellId);
			// These pauses give clients time to show the card and animate the dice before the
			// results arrive.
			yield return new WaitForSeconds(3f);
			RpcStartDiceRoll(2);
			yield return new WaitForSeconds(1.0f);
			//get damage
			List<int> diceRolls = new List<int>();
			for (int i = 0; i < 2; i++)
			{
				diceRolls.Add(GetDieRoll());
			}

			// Each die showing 5 or 6 blocks one of the two possible points of damage; for
			// example, rolls of 3 and 6 leave 1 hit, and rolls of 5 and 6 leave none.
			int hits = 2;
			foreach (int hit in diceRolls)
			{
				if (hit >= 5)
				{
					hits--;
				}
			}

			RpcRollResults(diceRolls.ToArray(), hits > 0 ? $"{hits} Damage" : "No Damage");

			CharacterHealth enemyHealth = target.GetComponent<CharacterHealth>();

			if (enemyHealth != null)
			{
				// Health is checked only after the adjustment yielded here finishes, so the kill
				// test sees the new value.
				yield return enemyHealth.AdjustHealth(-hits);
				if (enemyHealth.Health <= 0)
				{
					QuestBase quest = FindObjectOfType<QuestBase>();
					if (quest != null)
					{
						quest.HeroKilledEnemy(gameObject, target);
					}
				}
			}

			CastSpellEventCreator.CastSpell(gameObject, target, spellId);

			SpellInventory inventory = GetComponent<SpellInventory>();

			if (inventory != null)
			{
				inventory.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);
			}

			RpcEndCastSpell();
		}

		[ClientRpc]
		private void RpcRollResults(int[] results, string outcomeText)
		{
			SpellAttackWithMovementDiceDefenseUI diceRollUI = FindObjectOfType<SpellAttackWithMovementDiceDefenseUI>();
			diceRollUI.StopDiceRoll(results, outcomeText);
		}

		[ClientRpc]
		private void RpcStartDiceRoll(int dice)
		{
			SpellAttackWithMovementDiceDefenseUI diceRollUI = FindObjectOfType<SpellAttackWithMovementDiceDefenseUI>();
			diceRollUI.StartDiceRoll(dice);
		}

		[ClientRpc]
		private void RpcDisplaySpellCastUI(string spellId)
		{
			SpellAttackWithMovementDiceDefenseUI diceRollUI = FindObjectOfType<SpellAttackWithMovementDiceDefenseUI>();
			diceRollUI.DisplayDialog(SpellCard.GetFromID(spellId));
		}

		[TargetRpc]
		private void RpcEndCastSpell()
		{
			castingSpell = false;
		}

		private static int GetDieRoll()
		{
			return Random.Range(1, 7);
		}
	}
}
