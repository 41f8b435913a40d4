/*
 * Computes a hero's defend dice against an optional enemy. The serialized default goes through
 * each IHeroDefendDiceModifier found on the hero and then on the enemy, once per phase over four
 * ordered phases. The buff and debuff flags report whether any modifier call flagged either.
 */
using System;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroDefendDice : NetworkBehaviour
    {
        private const int DEFEND_DICE_MODIFIER_PHASES = 4;
        public const int DEFEND_DICE_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int DEFEND_DICE_MODIFIER_PHASE_ADDSUB = 1;
        public const int DEFEND_DICE_MODIFIER_PHASE_MULTDIV = 2;
        public const int DEFEND_DICE_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultDefendDice; // How many dice the player has to with when defending, before equipment effects

        public int CalculateDefendDice(GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            int defendDice = defaultDefendDice;
            isBuffed = false;
            isDebuffed = false;

            IHeroDefendDiceModifier[] heroModifiers = GetComponents<IHeroDefendDiceModifier>();
            IHeroDefendDiceModifier[] enemyModifiers = new IHeroDefendDiceModifier[0];
            if (enemy != null)
            {
                enemyModifiers = enemy.GetComponents<IHeroDefendDiceModifier>();
            }
            // Hero modifiers come first, so within a phase they act before the enemy's.
            IHeroDefendDiceModifier[] modifiers = new IHeroDefendDiceModifier[heroModifiers.Length + enemyModifiers.Length];
            heroModifiers.CopyTo(modifiers, 0);
            enemyModifiers.CopyTo(modifiers, heroModifiers.Length);

            // Example: a default of 2 with the hero in a pit trap cell becomes 1 in phase 1
            // through HeroPitTrapDiceEffect. That modifier returns both flags false, so isDebuffed
            // stays false.
            for (int updateLoopCount = 0; updateLoopCount < DEFEND_DICE_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IHeroDefendDiceModifier item in modifiers)
                {
                    defendDice = item.GetModifiedDefendDice(updateLoopCount, defendDice, gameObject, enemy, out bool phaseIsBuffed, out bool phaseIsDebuffed);
                    isBuffed = isBuffed || phaseIsBuffed;
                    isDebuffed = isDebuffed || phaseIsDebuffed;
                }
            }
            return defendDice;
        }
    }
}
