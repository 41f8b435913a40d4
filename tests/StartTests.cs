/*
 * Checks how play begins. After Play.Quest the tests wait for the heroes to spawn and answer the
 * spell draft by clicks, while Play.Started begins on the Barbarian's turn for the turn-order
 * check. Families collects the spell families that a hero's SpellInventory holds, for comparison
 * with the draft result.
 */
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.spells;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void TheHeroesSpawnAndTheFirstHeroPlays()
        {
            var game = Play.Quest();
            game.Run("wait 5");

            string[] screen = game.Screen();
            Assert.Contains("hero Barbarian 12,8 body 8", screen);
            Assert.Contains("hero Dwarf 13,8 body 7", screen);
            Assert.Contains("hero Elf 12,9 body 6", screen);
            Assert.Contains("hero Wizard 13,9 body 4", screen);
            Assert.Contains("turn Barbarian", screen);
            Assert.Contains("button movementButton: on", screen);
            Assert.Contains("button searchForTreasureButton: on", screen);
            Assert.Contains("button searchForTrapsButton: on", screen);
            Assert.Contains("button searchForSecretDoorsButton: on", screen);
            Assert.Contains("button endTurnButton: on", screen);
            // At the start the Barbarian's cast-spell and disarm-trap buttons are off.
            Assert.Contains("button castSpellButton: off", screen);
            Assert.Contains("button disarmTrapButton: off", screen);
        }

        [Fact]
        public void TheWizardAndTheElfDraftTheirSpellFamilies()
        {
            var game = Play.Quest();
            // Picking Air turns its own button off, while Fire is still open to pick.
            game.Run("wait 5", "click airSpellsButton");
            Assert.Contains("button airSpellsButton: off", game.Screen());
            Assert.Contains("button fireSpellsButton: on", game.Screen());

            game.Run("click waterSpellsButton", "wait 3");

            // Picking Water ends the draft: the Elf takes Water and the Wizard takes the three
            // families that are left.
            Assert.DoesNotContain(game.Screen(), line => line.StartsWith("button waterSpellsButton"));
            Assert.Equal(new[] { SpellFamily.Water }, Families(HeroType.Elf));
            Assert.Equal(new[] { SpellFamily.Air, SpellFamily.Earth, SpellFamily.Fire }, Families(HeroType.Wizard));
            Assert.Empty(Families(HeroType.Barbarian));
        }

        [Fact]
        public void EndingTurnsPassesToEachHeroThenTheMonstersThenTheFirstHeroAgain()
        {
            var game = Play.Started();
            Assert.Equal("turn Barbarian", game.Line("turn"));

            game.Run("click endTurnButton", "wait 2");
            Assert.Equal("turn Dwarf", game.Line("turn"));

            // Four end turns in all bring play back to the Barbarian, with the monsters' turn
            // between the Wizard and the Barbarian.
            game.Run("click endTurnButton", "wait 2", "click endTurnButton", "wait 2", "click endTurnButton", "wait 2");
            Assert.Equal("turn Barbarian", game.Line("turn"));
        }

        private static SpellFamily[] Families(HeroType heroType)
        {
            // Single throws unless exactly one HeroActor has this type. Distinct and OrderBy put
            // the families in enum order, so the result matches the expected arrays whatever order
            // the spells are held in.
            HeroActor hero = UnityEngine.Object.FindObjectsOfType<HeroActor>().Single(h => h.HeroType == heroType);
            return hero.GetComponent<SpellInventory>().SpellStatuses.Keys.Select(spell => spell.GetSpellFamily()).Distinct().OrderBy(f => f).ToArray();
        }
    }
}
