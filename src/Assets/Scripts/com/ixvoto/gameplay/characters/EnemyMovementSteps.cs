/*
 * Computes how many grid steps an enemy may move by passing a serialized default through every
 * IEnemyMovementStepsModifier on the same object in four ordered phases. EnemyController compares
 * this reach against the length of the path to the closest hero.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyMovementSteps : NetworkBehaviour
    {
        private const int MOVEMENT_STEPS_MODIFIER_PHASES = 4;
        public const int MOVEMENT_STEPS_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int MOVEMENT_STEPS_MODIFIER_PHASE_ADDSUB = 1;
        public const int MOVEMENT_STEPS_MODIFIER_PHASE_MULTDIV = 2;
        public const int MOVEMENT_STEPS_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultMovementSteps; // How many movement steps the player has, before equipment effects

        public int CalculateMovementSteps()
        {
            int movementSteps = defaultMovementSteps;
            
            IEnemyMovementStepsModifier[] modifiers = GetComponents<IEnemyMovementStepsModifier>();

            // Each modifier is called in every phase with the running value, so it must return the
            // input unchanged outside its own phase.
            for (int updateLoopCount = 0; updateLoopCount < MOVEMENT_STEPS_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IEnemyMovementStepsModifier item in modifiers)
                {
                    movementSteps = item.GetModifiedMovementSteps(updateLoopCount, movementSteps, gameObject);
                }
            }
            return movementSteps;
        }
    }
}
