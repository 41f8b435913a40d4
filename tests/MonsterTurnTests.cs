using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MonsterTurnTests
    {
        [Fact]
        public void ASeenMonsterMovesToTheNearestHeroAndAttacksItWhileHiddenOnesStayStill()
        {
            var game = Play.Started();
            CombatTests.Reveal("Orc", new Vector3(15, 0, 10));
            EndHeroTurns(game);
            game.Run("wait 9");

            Assert.Equal("monster Orc 13,10 body 1", game.Line("monster Orc"));
            Assert.Equal(new Vector3(2, 0, 2), MovementTests.Piece("Goblin").position);
            Assert.Equal("text defenderNameText: Wizard", game.Line("text defenderNameText"));
            Assert.Equal("button attackDisplay.rollButton: on", game.Line("button attackDisplay.rollButton"));
            int skulls = Count(game, "Potential Damage");

            game.Run("click attackDisplay.rollButton", "wait 8");

            int shields = Count(game, "Potential Defense");
            Assert.Equal($"hero Wizard 13,9 body {4 - System.Math.Max(0, skulls - shields)}", game.Line("hero Wizard"));
            Assert.Equal("turn Barbarian", game.Line("turn"));
        }

        [Fact]
        public void AMonsterThatCanAttackAtOnceActsBeforeOneThatMustMove()
        {
            var game = Play.Started();
            // The goblin comes first among the monsters, but the skeleton stands beside a hero.
            CombatTests.Reveal("Goblin", new Vector3(15, 0, 10));
            CombatTests.Reveal("Skeleton", new Vector3(11, 0, 8));
            EndHeroTurns(game);
            game.Run("wait 3");

            Assert.Equal("text attackerNameText: Skeleton", game.Line("text attackerNameText"));
            Assert.Equal("monster Goblin 15,10 body 1", game.Line("monster Goblin"));
        }

        [Fact]
        public void WhenTheLastHeroFallsNoMonsterAttacksAFallenHeroAndTheQuestFails()
        {
            var game = Play.Started();
            // The Wizard, who falls last, stands beside the skeleton in its room.
            Play.Hero(HeroType.Wizard).transform.position = new Vector3(18, 0, 10);
            CombatTests.Reveal("Skeleton", new Vector3(17, 0, 10));
            foreach (HeroType hero in new[] { HeroType.Barbarian, HeroType.Dwarf, HeroType.Elf, HeroType.Wizard })
            {
                Play.Hero(hero).GetComponent<HeroStats>().TakeDamage(10);
            }
            game.Run("wait 0.2");

            Assert.NotNull(game.Line("text missionFailedText"));
            Assert.Null(game.Line("text attackerNameText"));
        }

        private static void EndHeroTurns(Example.Game game)
        {
            for (int i = 0; i < 4; i++)
            {
                game.Run("click endTurnButton", "wait 1");
            }
        }

        private static int Count(Example.Game game, string result)
        {
            string line = game.Screen().LastOrDefault(l => l.StartsWith("text attackResultText") && l.EndsWith(result));
            return line == null ? 0 : int.Parse(line.Split(' ')[2]);
        }
    }
}
