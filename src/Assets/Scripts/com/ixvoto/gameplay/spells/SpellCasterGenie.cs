/*
 * Casts the Genie spell with the same command-and-wait handshake as the other casters. The server
 * first records the cast and marks the spell used. Then it opens the target if it is a Door, or
 * runs HeroAttacker's attack with five dice if it is an enemy; any other target gets neither. Only
 * the door case shows the spell dialog here. The caster's client is released at the end.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.doors;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Genie: the genie opens any closed door, or attacks a monster in sight with 5 attack dice.
    /// </summary>
    public class SpellCasterGenie : NetworkBehaviour
    {
        private const int GENIE_ATTACK_DICE = 5;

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
            CastSpellEventCreator.CastSpell(gameObject, target, spellId);
            GetComponent<SpellInventory>()?.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);

            Door door = target.GetComponent<Door>();
            if (door != null)
            {
                RpcDisplaySpellCastUI(spellId);
                door.ServerOpenDoor();
            }
            else if (target.GetComponent<EnemyActor>() != null)
            {
                // Waits for the whole attack, so the caster's client is released only afterwards.
                // The caster needs a HeroAttacker component.
                yield return StartCoroutine(GetComponent<HeroAttacker>().RunServerAttackEnemyWorker(target, GENIE_ATTACK_DICE));
            }
            RpcEndCastSpell();
        }

        [ClientRpc]
        private void RpcDisplaySpellCastUI(string spellId)
        {
            FindObjectOfType<SpellCastCardDisplayUI>().DisplayDialog(SpellCard.GetFromID(spellId));
        }

        [TargetRpc]
        private void RpcEndCastSpell()
        {
            castingSpell = false;
        }
    }
}
