/*
 * Computes an enemy's body points, which CharacterHealth uses as maximum health, by passing a
 * serialized default through each IEnemyBodyPointsModifier on the same object in four ordered
 * phases.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyBodyPoints : NetworkBehaviour
    {
        private const int BODY_POINTS_MODIFIER_PHASES = 4;
        public const int BODY_POINTS_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int BODY_POINTS_MODIFIER_PHASE_ADDSUB = 1;
        public const int BODY_POINTS_MODIFIER_PHASE_MULTDIV = 2;
        public const int BODY_POINTS_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultBodyPoints; // How many body points the player has, before equipment effects

        public int CalculateBodyPoints()
        {
            int bodyPoints = defaultBodyPoints;
            
            IEnemyBodyPointsModifier[] modifiers = GetComponents<IEnemyBodyPointsModifier>();

            // Every modifier is called in every phase and must return the value unchanged outside
            // its own phase. For example, a default of 4 with one modifier adding 1 in phase 1
            // yields 5.
            for (int updateLoopCount = 0; updateLoopCount < BODY_POINTS_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IEnemyBodyPointsModifier item in modifiers)
                {
                    bodyPoints = item.GetModifiedBodyPoints(updateLoopCount, bodyPoints, gameObject);
                }
            }
            return bodyPoints;
        }
    }
}
