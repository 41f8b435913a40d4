/*
 * Holds one set of combat dice and counts how many of them show each face that matters for hero or
 * enemy attack and defence. A set comes either from Roll, which creates numDice new dice and rolls
 * each one, or from the constructor that takes known faces, which sets each die's DisplayFace
 * without rolling.
 */
using System;
using System.Linq;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    [Serializable]
    public class CombatDiceRoll
    {

        /// <summary>
        /// Leaves Dice null, so every total reads 0.
        /// </summary>
        public CombatDiceRoll()
        {
        }

        /// <summary>
        /// A null array throws on results.Length; an empty one gives totals of 0.
        /// </summary>
        public CombatDiceRoll(CombatDie.Faces[] results)
        {
            Dice = new CombatDie[results.Length];
            for(int i = 0; i < results.Length; i++)
            {
                Dice[i] = new CombatDie { DisplayFace = results[i] };
            }
        }

        /// <summary>
        /// The private setter means only the constructors and Roll fill it.
        /// </summary>
        public CombatDie[] Dice { get; private set; }

        public int HeroAttackDamage
        {
            get
            {
                if(Dice == null)
                {
                    return 0;
                }
                // Each die adds 1 or 0, so the sum counts matching faces; for example, Skull,
                // Skull, WhiteShield gives 2.
                return Dice.Sum((die) => die.HeroAttackDamage);
            }
        }

        public int HeroDefendDamage
        {
            get
            {
                if (Dice == null)
                {
                    return 0;
                }
                return Dice.Sum((die) => die.HeroDefendDamage);
            }
        }

        public int EnemyAttackDamage
        {
            get
            {
                if (Dice == null)
                {
                    return 0;
                }
                return Dice.Sum((die) => die.EnemyAttackDamage);
            }
        }

        public int EnemyDefendDamage
        {
            get
            {
                if (Dice == null)
                {
                    return 0;
                }
                return Dice.Sum((die) => die.EnemyDefendDamage);
            }
        }

        #region static methods

        /// <summary>
        /// A negative numDice throws when the array is created; zero gives an empty set with all
        /// totals 0.
        /// </summary>
        public static CombatDiceRoll Roll(int numDice)
        {
            var combatDiceRoll = new CombatDiceRoll
            {
                Dice = new CombatDie[numDice]
            };
            for(int i = 0; i < numDice; i++)
            {
                combatDiceRoll.Dice[i] = new CombatDie();
                combatDiceRoll.Dice[i].Roll();
            }
            return combatDiceRoll;
        }

        #endregion
    }
}
