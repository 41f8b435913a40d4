using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Client starts a cast and waits until the server's TargetRpc reports that the cast has
    /// finished.
    /// </summary>
    public class SpellCasterSleep : NetworkBehaviour
    {
        private bool castingSpell = false;

        /// <summary>
        /// Function to be run client side, just put this on a button
        /// </summary>
        /// <param name="target">Target.</param>
        [Client]
        public IEnumerator CastSpell(GameObject target, string spellId)
        {
            castingSpell = true;
            CmdCastSpell(target, spellId);
            // Resumes only after RpcEndCastSpell clears the flag on this owning client. If that
            // RPC never arrives, this coroutine never ends.
            yield return new WaitUntil(() =>
            {
                return !castingSpell;
            });
        }

        /// <summary>
        /// Command which sends a message to the server to cast a spell
        /// </summary>
        /// <param name="target"></param>
        /// <param name="spellId"></param>
        [Command]
        private void CmdCastSpell(GameObject target, string spellId)
        {
            // Runs as a coroutine so the server can wait for the sleep-break attempt before ending
            // the cast.
            StartCoroutine(RunServerCastSpell(target, spellId));
        }
        
        /// <summary>
        /// Performs the spell logic server-side, before making RPC calls to the client
        /// </summary>
        /// <param name="target"></param>
        /// <param name="spellId"></param>
        /// <returns></returns>
        [Server]
        IEnumerator RunServerCastSpell(GameObject target, string spellId)
        {
            // Show UI across all clients
            RpcDisplaySpellCastUI(spellId, target);
            
            // Update player state on target client
            SpellEffectSleep targetState = target.GetComponent<SpellEffectSleep>();
            if(targetState != null)
            {
                targetState.SetSpellActive(true, spellId);
            }
            turnmanagement.eventcreators.CastSpellEventCreator.CastSpell(gameObject, target, spellId);
            
            // Mark Spell as used
            SpellInventory inventory = gameObject.GetComponent<SpellInventory>();
            if(inventory != null)
            {
                inventory.ServerMarkSpellUsed(SpellCard.GetFromID(spellId));    
            }
            
            if(targetState != null)
            {
                // RpcEndCastSpell is sent only after this finishes, so the caster keeps waiting
                // through the whole break attempt. Without a SpellEffectSleep on the target,
                // nothing is awaited.
                yield return StartCoroutine(targetState.AttemptBreakSleep());
            }
            
            RpcEndCastSpell();
        }

        /// <summary>
        /// RPC to invoke the GUI across all clients
        /// </summary>
        /// <param name="spellId"></param>
        /// <param name="target"></param>
        [ClientRpc]
        private void RpcDisplaySpellCastUI(string spellId, GameObject target)
        {
            // Every client's scene must contain a SpellCastCardWithTargetDisplayUI.
            FindObjectOfType<SpellCastCardWithTargetDisplayUI>().DisplayDialog(SpellCard.GetFromID(spellId), target);
        }
        
        /// <summary>
        /// RPC to invoke re-enabling the spell casting function on the
        /// casting client
        /// </summary>
        [TargetRpc]
        private void RpcEndCastSpell()
        {
            castingSpell = false;
        }
    }
}
