using com.ixvoto.gameplay;
using Xunit;

namespace Tests
{
    public class CombatDiceRollTests
    {
        [Fact]
        public void SkullsHitAndEachSideDefendsWithItsOwnShield()
        {
            var roll = new CombatDiceRoll(new[] { CombatDie.Faces.Skull, CombatDie.Faces.Skull, CombatDie.Faces.WhiteShield, CombatDie.Faces.BlackShield, CombatDie.Faces.BlackShield });

            Assert.Equal(2, roll.HeroAttackDamage);
            Assert.Equal(2, roll.EnemyAttackDamage);
            Assert.Equal(1, roll.HeroDefendDamage);
            Assert.Equal(2, roll.EnemyDefendDamage);
            Assert.Equal(0, new CombatDiceRoll().HeroAttackDamage);
        }

        [Fact]
        public void RollThrowsTheAskedNumberOfDice()
        {
            Assert.Equal(3, CombatDiceRoll.Roll(3).Dice.Length);
        }
    }
}
