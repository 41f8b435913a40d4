using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using System.Collections;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Water of Healing spell
    ///     This is an example of a spell implementation that has immediate effects 
    ///         and requiring no external coordination use of the effect after spell
    ///         is cast.  Effect is that target achieves it's health points dictated by this spell implementation.
    /// </summary>
    public class SpellCasterWaterOfHealing : NetworkBehaviour
    {
        private const int HEALTH_POINTS_GAINED = 4;

        /// <summary>
        /// Not synced and set by CastSpell; only RpcEndCastSpell clears it, so the caster's wait
        /// ends once the server finishes RunServerCastSpell.
        /// </summary>
        private bool castingSpell;

        [Client]
        public IEnumerator CastSpell(GameObject target, string spellId)
        {
            // Since we rely on a coroutine to give the effect of waiting until the command has been processed, let's set its state first...
            castingSpell = true;

            // We have to send a command, which will run on the server, to carry out the activation of the buff...
            CmdCastSpell(target, spellId);

            // We need to block UI until the coroutine runs on the effect target.
            yield return new WaitUntil(() => !castingSpell);
        }

        // It is advisable to keep the process of interacting with game state separated from server/client coordination used to show effects
        // This allows use of the game logic in single player environments or for AI if needed, and simplifies unit testing
        private IEnumerator RunServerCastSpell(GameObject target, string spellId)
        {
            // Show the Spell from position of caster in host (server) window
            // Caster is the "local player" here.
            RpcDisplaySpellCastUI(spellId, target);

            // Apply the buff at the target
            var characterHealth = target.GetComponent<CharacterHealth>();
            // Yielding on AdjustHealth lets the heal finish before the event is raised and the
            // spell is marked used.
            if (characterHealth != null)
            {
                // Just let the heroHealth component adjust for this
                yield return characterHealth.AdjustHealth(HEALTH_POINTS_GAINED);
            }
            else
            {
                // A target without CharacterHealth gets no heal, but the spell is still consumed
                // and the caster still released.
                Debug.LogError("Hero " + target.name + " does not contain a CharacterHealth component.");
            }

            // Inform player if showing local game, that spell is cast.
            // This is managed by the Caster, but dispatched to all clients.
            // The caller will ensure that only one player's dialog is shown, though they
            // may or may not be the casting player.
            CastSpellEventCreator.CastSpell(gameObject, target, spellId);

            // Mark spell as used for the remote player
            // NOTE:  Clients will see the result of this because inventories are sync at this time.
            // If spell ownership needs to change to allow spell casts in other rooms, then this functionality will need
            // to move to InventoryOpenUI where it can transparently update all clients instead of just local.

            var inventory = GetComponent<SpellInventory>();
            // Marking the spell used comes before RpcEndCastSpell, so the caster is released only
            // after its inventory has changed.
            if (inventory != null)
            {
                inventory.ServerMarkSpellUsed(SpellCard.GetFromID(spellId), true);
            }

            // Give up focus on the player who is casting the spell, so they can start actions again.
            // Or, we could make this command not block in the first place (so no need for many of these mechanics).  
            RpcEndCastSpell();

            // Only ends the coroutine, since the heal branch already makes this method an
            // iterator.
            yield break;
        }

        [ClientRpc]
        private void RpcDisplaySpellCastUI(string spellId, GameObject target)
        {
            // Runs on every client; FindObjectOfType returns null without a dialog in the scene,
            // so each client needs one.
            FindObjectOfType<SpellCastCardWithTargetDisplayUI>().DisplayDialog(SpellCard.GetFromID(spellId), target);
        }

        /// <summary>
        /// Mirror accepts this by default only from the client with authority over this object.
        /// </summary>
        [Command]
        void CmdCastSpell(GameObject target, string spellId)
        {
            StartCoroutine(RunServerCastSpell(target, spellId));
        }

        /// <summary>
        /// Without a connection argument this goes only to the owning client.
        /// </summary>
        [TargetRpc]
        void RpcEndCastSpell()
        {
            castingSpell = false;
        }
    }
}
