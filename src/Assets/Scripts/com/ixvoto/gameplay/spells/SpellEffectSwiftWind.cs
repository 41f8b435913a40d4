/*
 * Doubles a hero's movement dice once. While active, the multiply/divide phase returns twice the
 * dice, so 2 dice become 4. Finishing a movement roll switches it off.
 */
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Swift Wind: the hero rolls twice as many movement dice on its next movement roll.
    /// </summary>
    public class SpellEffectSwiftWind : NetworkBehaviour, IHeroMovementDiceModifier, IMovementRollCompletedAware
    {
        [SyncVar]
        private bool spellActive;

        [Server]
        public void SetSwiftWindActive(bool active)
        {
            spellActive = active;
        }

        public int GetModifiedMovementDice(int updatePhase, int currentDice, GameObject hero)
        {
            if (spellActive && updatePhase == HeroMovementDice.MOVEMENT_DICE_MODIFIER_PHASE_MULTDIV)
            {
                return currentDice * 2;
            }
            return currentDice;
        }

        public void MovementRollCompleted(GameObject hero)
        {
            // Cleared on any completed movement roll, so the first roll after activation uses it
            // up.
            spellActive = false;
        }
    }
}
