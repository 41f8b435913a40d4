/*
 * Computes how many movement dice a hero rolls by passing a serialized default through each
 * IHeroMovementDiceModifier on the same object in four ordered phases.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroMovementDice : NetworkBehaviour
    {
        private const int MOVEMENT_DICE_MODIFIER_PHASES = 4;
        public const int MOVEMENT_DICE_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int MOVEMENT_DICE_MODIFIER_PHASE_ADDSUB = 1;
        public const int MOVEMENT_DICE_MODIFIER_PHASE_MULTDIV = 2;
        public const int MOVEMENT_DICE_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultMovementPoints; // How many movement points the player has, before equipment effects

        public int CalculateMovementDice()
        {
            int movementPoints = defaultMovementPoints;

            IHeroMovementDiceModifier[] modifiers = GetComponents<IHeroMovementDiceModifier>();

            // Every modifier is called four times, once per phase 0 to 3, and must ignore phases
            // other than its own or its change would be applied repeatedly.
            for (int updateLoopCount = 0; updateLoopCount < MOVEMENT_DICE_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IHeroMovementDiceModifier item in modifiers)
                {
                    movementPoints = item.GetModifiedMovementDice(updateLoopCount, movementPoints, gameObject);
                }
            }
            return movementPoints;
        }
    }
}
