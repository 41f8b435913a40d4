/*
 * Computes a hero's attack dice against an optional enemy by passing the serialized default
 * through every IHeroAttackDiceModifier on the hero and then on the enemy across four ordered
 * phases. Besides the count, it reports whether any modifier call in any phase flagged a buff or a
 * debuff, and both flags can be true together.
 */
using System;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroAttackDice : NetworkBehaviour
    {
        private const int ATTACK_DICE_MODIFIER_PHASES = 4;
        public const int ATTACK_DICE_MODIFIER_PHASE_EQUIPMENT = 0;
        public const int ATTACK_DICE_MODIFIER_PHASE_ADDSUB = 1;
        public const int ATTACK_DICE_MODIFIER_PHASE_MULTDIV = 2;
        public const int ATTACK_DICE_MODIFIER_PHASE_FINAL = 3;

        [SerializeField]
        private int defaultAttackDice; // How many dice the player has to attack an enemy, before equipment effects

        public int CalculateAttackDice(GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            int attackDice = defaultAttackDice;
            // Flags start false and are OR-ed across every call, so once any modifier sets one it
            // stays set even if later modifiers undo the change.
            isBuffed = false;
            isDebuffed = false;

            IHeroAttackDiceModifier[] heroModifiers = GetComponents<IHeroAttackDiceModifier>();
            IHeroAttackDiceModifier[] enemyModifiers = new IHeroAttackDiceModifier[0];
            // A null enemy means only the hero's own modifiers apply.
            if (enemy != null)
            {
                enemyModifiers = enemy.GetComponents<IHeroAttackDiceModifier>();
            }
            IHeroAttackDiceModifier[] modifiers = new IHeroAttackDiceModifier[heroModifiers.Length + enemyModifiers.Length];
            heroModifiers.CopyTo(modifiers, 0);
            enemyModifiers.CopyTo(modifiers, heroModifiers.Length);

            for (int updateLoopCount = 0; updateLoopCount < ATTACK_DICE_MODIFIER_PHASES; ++updateLoopCount)
            {
                foreach (IHeroAttackDiceModifier item in modifiers)
                {
                    attackDice = item.GetModifiedAttackDice(updateLoopCount, attackDice, gameObject, enemy, out bool phaseIsBuffed, out bool phaseIsDebuffed);
                    isBuffed = isBuffed || phaseIsBuffed;
                    isDebuffed = isDebuffed || phaseIsDebuffed;
                }
            }
            return attackDice;
        }
    }
}
