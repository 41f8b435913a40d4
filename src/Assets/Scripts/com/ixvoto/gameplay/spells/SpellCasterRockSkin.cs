/*
 * Casts Rock Skin with the command-and-wait handshake. The server shows the spell card with its
 * target and switches on the target's SpellEffectRockSkin. It then records the cast, marks the
 * spell used and clears castingSpell on the caster's client. A target without that component gets
 * nothing, but the spell is still spent.
 */
using System.Collections;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Rock Skin: the target hero rolls one extra defend die until it is wounded.
    /// </summary>
    public class SpellCasterRockSkin : NetworkBehaviour
    {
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

            SpellEffectRockSkin spellEffect = target.GetComponent<SpellEffectRockSkin>();
            if (spellEffect != null)
            {
                spellEffect.SetSpellActive(true);
            }

            CastSpellEventCreator.CastSpell(gameObject, target, spellId);
            GetComponent<SpellInventory>()?.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);
            RpcEndCastSpell();
            // Nothing here waits, but the method stays a coroutine so CmdCastSpell can start it
            // the same way as the other casters' server steps.
            yield break;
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
