using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Veil of Mist: on its next move the hero may pass through spaces occupied by monsters.
    /// The move starts with the next movement roll; the effect ends with that turn.
    /// </summary>
    public class SpellEffectVeilOfMist : NetworkBehaviour, IMovementRollCompletedAware
    {
        [SyncVar]
        private bool spellActive;

        [SyncVar]
        private bool movingStarted;

        public bool SpellActive => spellActive;

        public bool MovingStarted => movingStarted;

        [Server]
        public void SetSpellActive(bool active)
        {
            spellActive = active;
            movingStarted = false;
        }

        public void MovementRollCompleted(GameObject hero)
        {
            movingStarted = spellActive;
        }
    }
}
