/*
 * Tracks a synced pass-through-rock state on a hero: the server switches the spell on or off, and
 * the next completed movement roll copies that state into the moving-started flag.
 */
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    public class SpellEffectPassThroughRock : NetworkBehaviour, IMovementRollCompletedAware
    {
        [SyncVar]
        bool spellActive;

        public bool SpellActive
        {
            get => spellActive;
        }

        [SyncVar]
        bool movingStarted;
        public bool MovingStarted
        {
            get => movingStarted; set => movingStarted = value;
        }

        [Server]
        public void SetSpellActive(bool state)
        {
            spellActive = state;
            // Clearing this here means turning the spell on never starts the move by itself; a
            // movement roll must follow.
            movingStarted = false;
        }

        // The move through rock starts with the hero's next movement roll.
        public void MovementRollCompleted(GameObject hero)
        {
            movingStarted = spellActive;
        }
    }
}
