/*
 * Casts a buff spell with no dice. The client sends a command and waits on castingSpell. The
 * server at once shows the card and its target to every client, turns on the target's
 * SpellEffectCourage, logs the cast, marks the spell used in the caster's SpellInventory, and
 * clears the flag on the owning client.
 */
using System.Collections;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
	public class SpellCasterCourage : NetworkBehaviour
	{
		private bool castingSpell = false;

		//client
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

		private IEnumerator RunServerCastSpell(GameObject target, string spellId)
		{
			RpcDisplaySpellCastUI(spellId, target);

			SpellEffectCourage courage = target.GetComponent<SpellEffectCourage>();
			if (courage != null)
			{
				courage.SetSpellActive(true);
			}

			
			CastSpellEventCreator.CastSpell(gameObject, target, spellId);

			SpellInventory inventory = GetComponent<SpellInventory>();

			if (inventory != null)
			{
				inventory.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);
			}

			RpcEndCastSpell();
			// The coroutine does no waiting; yield break only keeps it a valid iterator for
			// StartCoroutine.
			yield break;
		}

		[ClientRpc]
		private void RpcDisplaySpellCastUI(string spellId, GameObject target)
		{
			SpellCastCardWithTargetDisplayUI displayUI = FindObjectOfType<SpellCastCardWithTargetDisplayUI>();
			displayUI.DisplayDialog(SpellCard.GetFromID(spellId), target);
		}

		[TargetRpc]
		private void RpcEndCastSpell()
		{
			castingSpell = false;
		}
	}
}
