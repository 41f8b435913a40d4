/*
 * Computes how many attack dice an enemy gets against a given hero. The serialized default is
 * passed through every IEnemyAttackDiceModifier on the hero and then on the enemy, once per phase
 * across four ordered phases. Each modifier sees the running value, so it builds on the result of
 * the calls before it.
 */
using System;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyAttackDice : NetworkBehaviour
    {
        /// <summary>
        /// Phase count: phases run 0 to 3, so a modifier that waits for a phase number at or above
        /// this value is never applied.
        /// </summary>
        private const int ATTACK_DICE_MODIFIER_PHASES = 4;
        public const int ATTACK_DICE_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int ATTACK_DICE_MODIFIER_PHASE_ADDSUB = 1;
        public const int ATTACK_DICE_MODIFIER_PHASE_MULTDIV = 2;
        public const int ATTACK_DICE_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultAttackDice; // How many dice the player has to attack an enemy, before equipment effects

        public int CalculateAttackDice(GameObject hero)
        {
            int attackDice = defaultAttackDice;

            IEnemyAttackDiceModifier[] enemyModifiers = GetComponents<IEnemyAttackDiceModifier>();
            IEnemyAttackDiceModifier[] heroModifiers = new IEnemyAttackDiceModifier[0];
            if (hero != null)
            {
                heroModifiers = hero.GetComponents<IEnemyAttackDiceModifier>();
            }
            // Hero modifiers fill the front of the array, so within each phase they act before the
            // enemy's own.
            IEnemyAttackDiceModifier[] modifiers = new IEnemyAttackDiceModifier[heroModifiers.Length + enemyModifiers.Length];
            heroModifiers.CopyTo(modifiers, 0);
            enemyModifiers.CopyTo(modifiers, heroModifiers.Length);

            for (int updateLoopCount = 0; updateLoopCount < ATTACK_DICE_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IEnemyAttackDiceModifier item in modifiers)
                {
                    attackDice = item.GetModifiedAttackDice(updateLoopCount, attackDice, hero, gameObject);
                }
            }

            return attackDice;
        }
    }
}
