/*
 * Computes a hero's mind points by passing a serialized default through every
 * IHeroMindPointsModifier on the same object, once in each of four ordered phases. Each modifier
 * receives the value left by the previous call.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroMindPoints : NetworkBehaviour
    {
        private const int MIND_POINTS_MODIFIER_PHASES = 4;
        public const int MIND_POINTS_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int MIND_POINTS_MODIFIER_PHASE_ADDSUB = 1;
        public const int MIND_POINTS_MODIFIER_PHASE_MULTDIV = 2;
        public const int MIND_POINTS_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultMindPoints; // How many mind points the player has, before equipment effects

        public int CalculateMindPoints()
        {
            int mindPoints = defaultMindPoints;
            
            IHeroMindPointsModifier[] modifiers = GetComponents<IHeroMindPointsModifier>();

            // With no modifiers, the four passes do nothing and the default is returned unchanged.
            for (int updateLoopCount = 0; updateLoopCount < MIND_POINTS_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IHeroMindPointsModifier item in modifiers)
                {
                    mindPoints = item.GetModifiedMindPoints(updateLoopCount, mindPoints, gameObject);
                }
            }
            return mindPoints;
        }
    }
}
