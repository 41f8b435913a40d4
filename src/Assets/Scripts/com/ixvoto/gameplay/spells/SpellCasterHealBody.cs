/*
 * Casts Heal Body. The client's coroutine sends the command and waits until the server's targeted
 * RPC clears castingSpell. The server shows the spell card and its target to all clients, then
 * adds four health through the target's CharacterHealth. Finally it records the cast and marks the
 * spell used.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Heal Body: the target hero gets back up to 4 lost body points.
    /// </summary>
    public class SpellCasterHealBody : NetworkBehaviour
    {
        private const int HEALTH_POINTS_GAINED = 4;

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
            RpcDisplaySpellCastUI(spellId, target);

            CharacterHealth characterHealth = target.GetComponent<CharacterHealth>();
            if (characterHealth != null)
            {
                // Always passes +4, however much was lost, so any upper limit is up to
                // CharacterHealth. A target without CharacterHealth is not healed, but the spell
                // is still spent.
                yield return characterHealth.AdjustHealth(HEALTH_POINTS_GAINED);
            }

            CastSpellEventCreator.CastSpell(gameObject, target, spellId);
            GetComponent<SpellInventory>()?.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);
            RpcEndCastSpell();
        }

        [ClientRpc]
        private void RpcDisplaySpellCastUI(string spellId, GameObject target)
        {
            FindObjectOfType<SpellCastCardWithTargetDisplayUI>().DisplayDialog(SpellCard.GetFromID(spellId), target);
        }

        [TargetRpc]
        private void RpcEndCastSpell()
        {
            castingSpell = false;
        }
    }
}
