/*
 * Casts Fire of Wrath through a round trip. The client's coroutine sends a command, then waits
 * until the server's targeted RPC clears castingSpell. On the server, the cast shows the spell
 * dialog, pauses, shows one die rolling, rolls it and reports the result. It then applies the
 * damage through CharacterHealth and tells the quest about a kill. Last, it records the cast event
 * and marks the spell used before releasing the client. Each dialog step is a ClientRpc, so every
 * client sees the roll, but only the caster's client is released.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Fire of Wrath: one monster in sight loses 1 body point unless it rolls a 5 or 6 on one die.
    /// </summary>
    public class SpellCasterFireOfWrath : NetworkBehaviour
    {
        /// <summary>
        /// Set by the client before the command. Cleared by RpcEndCastSpell, and the WaitUntil in
        /// CastSpell checks it each frame.
        /// </summary>
        private bool castingSpell;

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

        [Server]
        private IEnumerator RunServerCastSpell(GameObject target, string spellId)
        {
            RpcDisplaySpellCastUI(spellId);
            yield return new WaitForSeconds(3f);
            RpcStartDiceRoll(1);
            yield return new WaitForSeconds(1.0f);

            // The int overload of Random.Range leaves out the upper bound, so this gives 1 to 6. A
            // 5 or 6 means 0 damage; 1 to 4 means 1.
            int roll = Random.Range(1, 7);
            int damage = roll >= 5 ? 0 : 1;
            RpcRollResults(new[] { roll }, damage > 0 ? $"{damage} Damage" : "No Damage");

            // A target without CharacterHealth takes no damage, but the cast is still recorded and
            // the spell spent.
            CharacterHealth enemyHealth = target.GetComponent<CharacterHealth>();
            if (enemyHealth != null)
            {
                yield return enemyHealth.AdjustHealth(-damage);
                // Checked after the damage, so a target at 0 or below counts as killed by the
                // caster.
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
            GetComponent<SpellInventory>()?.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);
            RpcEndCastSpell();
        }

        [ClientRpc]
        private void RpcDisplaySpellCastUI(string spellId)
        {
            FindObjectOfType<SpellAttackWithMovementDiceDefenseUI>().DisplayDialog(SpellCard.GetFromID(spellId));
        }

        [ClientRpc]
        private void RpcStartDiceRoll(int dice)
        {
            FindObjectOfType<SpellAttackWithMovementDiceDefenseUI>().StartDiceRoll(dice);
        }

        [ClientRpc]
        private void RpcRollResults(int[] results, string outcomeText)
        {
            FindObjectOfType<SpellAttackWithMovementDiceDefenseUI>().StopDiceRoll(results, outcomeText);
        }

        [TargetRpc]
        private void RpcEndCastSpell()
        {
            castingSpell = false;
        }
    }
}
