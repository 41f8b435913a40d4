/*
 * Computes how many defend dice an enemy rolls against a given hero. The serialized default goes
 * through each IEnemyDefendDiceModifier found on the hero and then on the enemy, in four ordered
 * phases, with every modifier seeing the running value.
 */
using System;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyDefendDice : NetworkBehaviour
    {
        private const int DEFEND_DICE_MODIFIER_PHASES = 4;
        public const int DEFEND_DICE_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int DEFEND_DICE_MODIFIER_PHASE_ADDSUB = 1;
        public const int DEFEND_DICE_MODIFIER_PHASE_MULTDIV = 2;
        public const int DEFEND_DICE_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultDefendDice; // How many dice the player has to with when defending, before equipment effects

        public int CalculateDefendDice(GameObject hero)
        {
            int defendDice = defaultDefendDice;

            IEnemyDefendDiceModifier[] enemyModifiers = GetComponents<IEnemyDefendDiceModifier>();
            IEnemyDefendDiceModifier[] heroModifiers = new IEnemyDefendDiceModifier[0];
            // A null hero contributes no modifiers, so only the enemy's own components apply.
            if (hero != null)
            {
                heroModifiers = hero.GetComponents<IEnemyDefendDiceModifier>();
            }
            IEnemyDefendDiceModifier[] modifiers = new IEnemyDefendDiceModifier[heroModifiers.Length + enemyModifiers.Length];
            heroModifiers.CopyTo(modifiers, 0);
            enemyModifiers.CopyTo(modifiers, heroModifiers.Length);

            // Example: a default of 2 with EnemyPitTrapDiceEffect on an enemy standing on a
            // triggered pit trap becomes 1 in phase 1, and later phases leave it at 1.
            for (int updateLoopCount = 0; updateLoopCount < DEFEND_DICE_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IEnemyDefendDiceModifier item in modifiers)
                {
                    defendDice = item.GetModifiedDefendDice(updateLoopCount, defendDice, hero, gameObject);
                }
            }

            return defendDice;
        }
    }
}
