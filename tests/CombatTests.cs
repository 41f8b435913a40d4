using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.discovery;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CombatTests
    {
        [Fact]
        public void TheHeroAttacksAMonsterBesideItAndEachSkullBeyondItsShieldsWoundsIt()
        {
            var game = Play.Started();
            Reveal("Fimir", new Vector3(11, 0, 8));

            game.Run("click attackButton", "click Fimir", "wait 1");
            string[] screen = game.Screen();
            Assert.Contains("text attackerNameText: Barbarian", screen);
            Assert.Contains("text defenderNameText: Fimir", screen);
            Assert.Contains("text attackerInfo.attackDiceText: Attack: 3", screen);
            Assert.Contains("text defenderInfo.defendDiceText: Defend: 3", screen);
            Assert.Contains("text defenderInfo.bodyPointsText: Body: 2/2", screen);

            game.Run("click attackDisplay.rollButton", "wait 12");
            string[] results = game.Screen().Where(line => line.StartsWith("text attackResultText")).ToArray();
            int skulls = int.Parse(results[0].Split(' ')[2]);
            int shields = results.Length > 1 && results[1].Contains("Defense") ? int.Parse(results[1].Split(' ')[2]) : 0;
            int wounds = System.Math.Max(0, skulls - shields);
            Assert.Equal(wounds >= 2 ? null : $"monster Fimir 11,8 body {2 - wounds}", game.Line("monster Fimir"));

            game.Run("click attackDisplay.closeButton");
            Assert.DoesNotContain(game.Screen(), line => line.StartsWith("text attackerNameText"));
            Assert.Equal("button attackButton: off", game.Line("button attackButton"));
        }

        [Fact]
        public void AMonsterAtNoBodyPointsLeavesTheBoard()
        {
            var game = Play.Started();
            Reveal("Goblin", new Vector3(11, 0, 8));

            game.Run("click attackButton", "click Goblin", "wait 1", "click attackDisplay.rollButton", "wait 12");

            Assert.Null(game.Line("monster Goblin"));
        }

        [Fact]
        public void AMonsterAfarOrBehindAWallCannotBePicked()
        {
            var game = Play.Started();
            Reveal("Goblin", new Vector3(10, 0, 8));
            game.Run("click attackButton", "click Goblin", "wait 1");
            Assert.Null(game.Line("text defenderNameText"));

            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(10, 0, 9);
            Reveal("Goblin", new Vector3(9, 0, 9));
            game.Run("click Goblin", "wait 1");
            Assert.Null(game.Line("text defenderNameText"));
        }

        [Fact]
        public void AFallenHeroLeavesTheTurnsAndTheQuestFailsWhenNoHeroIsLeft()
        {
            var game = Play.Started();
            Play.Hero(HeroType.Dwarf).GetComponent<HeroStats>().TakeDamage(7);
            game.Run("click endTurnButton", "wait 2");

            Assert.Equal("turn Elf", game.Line("turn"));
            Assert.Null(game.Line("hero Dwarf"));

            foreach (HeroType hero in new[] { HeroType.Barbarian, HeroType.Elf, HeroType.Wizard })
            {
                Play.Hero(hero).GetComponent<HeroStats>().TakeDamage(10);
            }
            game.Run("wait 3");

            Assert.DoesNotContain(game.Screen(), line => line.StartsWith("hero "));
            Assert.NotNull(game.Line("text missionFailedText"));
        }

        internal static Transform Reveal(string name, Vector3 position)
        {
            Transform piece = MovementTests.Piece(name);
            piece.position = position;
            piece.GetComponent<VisibilityActivator>().ServerActivateVisible();
            return piece;
        }
    }
}
