/*
 * Covers the later quests with the same Play helpers and mostly the same pattern. A quest-specific
 * event is forced, either by revealing or moving pieces, placing the Barbarian on a cell,
 * searching, or killing a named monster. The test then checks the screen lines, the positions, the
 * stairway's answer, or the gold stored in PersistentGameState. Two tests keep all four heroes
 * alive to check a trap's effect on others or a wall that falls as each hero passes.
 */
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The Fire Mage to Return to Barak Tor, the Quest 13 trap and the test quest.
    public partial class QuestTests
    {
        [Fact]
        public void BalurEscapesToHisDestinationWithHisBodyPointsAndHisDeathPays100Gold()
        {
            var game = Play.Started("TheFireMage");
            Play.LoneBarbarian(game);
            // Reveal places Balur at (22, 6), and his health is set to 1 so the next check can
            // show that his escape keeps it unchanged.
            CombatTests.Reveal("Balur", new Vector3(22, 0, 6)).GetComponent<CharacterHealth>().ServerSetHealthInstant(1);
            // Ending the turn lets Balur flee; he ends up at (23, 16) still at 1 health.
            game.Run("click endTurnButton", "wait 2");

            EnemyActor balur = Object.FindObjectsOfType<EnemyActor>().Single(monster => monster.EnemyName == "Balur");
            Assert.Equal(new Vector3(23, 0, 16), balur.transform.position);
            Assert.Equal(1, balur.GetComponent<CharacterHealth>().Health);
            game.Run("click messageBox.closeButton", "wait 2");

            // Kill finds a piece by its object name, so Balur's name is taken from the EnemyActor
            // found above.
            Play.Kill(game, HeroType.Barbarian, balur.name);
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");
            // Balur's death is the only gold source here, paying 100.
            Assert.Equal(100, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void TheRaceAgainstTimesChestsGive200GoldAndTheHeroesMayFleeAtOnce()
        {
            var game = Play.Started("RaceAgainstTime");
            Play.LoneBarbarian(game);
            // The chest search at (6, 7) pays 200.
            Play.BarbarianSearchesTreasureAt(game, new Vector3(6, 0, 7));
            Assert.Equal("text BarbarianGoldText: Gold: 200", game.Line("text BarbarianGoldText"));

            // The Barbarian is placed at (10, 8) so that the step off to 11 8 and back onto 12 8
            // is possible.
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(10, 0, 8);
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");
            // Leaving adds nothing to the 200 from the chests.
            Assert.Equal(200, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void OnlyTheSpiritBladeHarmsTheWitchLordWhoseDeathOpensTheStairway()
        {
            var game = Play.Started("ReturntoBarakTor");
            Play.LoneBarbarian(game);
            CombatTests.Reveal("Witch Lord", new Vector3(11, 0, 8));
            // Without the weapon, clicking the Witch Lord starts no attack, and no defender name
            // appears.
            game.Run("click attackButton", "click Witch Lord", "wait 1");
            Assert.Null(game.Line("text defenderNameText"));

            // The item with that id goes into the weapon slot. The cast is needed because AddItem
            // takes an EquipableItem.
            Play.Hero(HeroType.Barbarian).GetComponent<Equipment>().AddItem(EquipLocation.Weapon, (EquipableItem)InventoryItem.GetFromID("57439fd6-e7c0-4790-b0e7-9b7e53d6293e"));
            game.Run("click Witch Lord", "wait 1");
            Assert.Equal("text defenderNameText: Witch Lord", game.Line("text defenderNameText"));
            // A real roll is made and closed, then the turn ends, so the Barbarian starts a new
            // turn for Kill and the step onto the stairway.
            game.Run("click attackDisplay.rollButton", "wait 12", "click attackDisplay.closeButton", "click endTurnButton", "wait 8");

            Play.Kill(game, HeroType.Barbarian, "Witch Lord");
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "12 7", "12 8"));
        }

        [Fact]
        public void ATeleporterCellSendsTheHeroByTheDiceAndHurtsWhoeverStandsThere()
        {
            var game = Play.Started("CastleofMystery");
            // One hero stands on each of the three possible landing cells, so wherever the dice
            // send the Barbarian, someone is already there.
            Vector3[] targets = { new Vector3(6, 0, 11), new Vector3(19, 0, 12), new Vector3(16, 0, 2) };
            Play.Piece("Orc").transform.position = new Vector3(2, 0, 16);
            Play.Piece("Fimir").transform.position = new Vector3(22, 0, 16);
            Play.Hero(HeroType.Dwarf).transform.position = targets[0];
            Play.Hero(HeroType.Elf).transform.position = targets[1];
            Play.Hero(HeroType.Wizard).transform.position = targets[2];
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(11, 0, 7);

            // From (11, 7) the Barbarian steps onto the teleporter cell at 10 7. The long wait
            // covers the roll and the move.
            game.Run("click movementButton", "wait 2", "cell 10 7", "wait 12");

            Vector3 landed = Play.Hero(HeroType.Barbarian).transform.position;
            Assert.Contains(landed, targets);
            // The landing cell depends on the roll, so the test only requires at least one of the
            // three to have lost body points.
            Assert.Contains(new[] { HeroType.Dwarf, HeroType.Elf, HeroType.Wizard }, hero =>
            {
                HeroStats stats = Play.Hero(hero).GetComponent<HeroStats>();
                return stats.Health < stats.BodyPoints;
            });
        }

        [Fact]
        public void TheGoldMineOpensTheCastlesStairway()
        {
            var game = Play.Started("CastleofMystery");
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");

            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(15, 0, 15);
            // Searching at (15, 15) finds the gold mine, which shows its own message.
            game.Run("click searchForTreasureButton", "wait 2");
            Assert.Equal("text messageTitleText: Gold Mine!", game.Line("text messageTitleText"));
            game.Run("click messageBox.closeButton");

            // BarbarianStepsOntoStairway places the Barbarian at (11, 8), and the mine now lets it
            // out.
            Assert.Equal("Exit Dungeon?", Play.BarbarianStepsOntoStairway(game));
        }

        [Fact]
        public void BastionsTrappedChestWakesTheGargoyleWhichAttacks()
        {
            var game = Play.Started("BastionofChaos");
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(5, 0, 7);
            // Searching at (5, 7) springs the trapped chest. The statue object is removed, and a
            // Gargoyle with 3 body points appears at 6,7 and attacks at once.
            game.Run("click searchForTreasureButton", "wait 8");

            Assert.DoesNotContain(Engine.SceneObjects, go => go.name == "Gargoyle Statue");
            Assert.Equal("monster Gargoyle 6,7 body 3", game.Line("monster Gargoyle"));
            Assert.Equal("text attackerNameText: Gargoyle", game.Line("text attackerNameText"));
        }

        [Fact]
        public void BastionPaysABountyPerKillAndTheOrcsBaneChaosWarriorGivesItsWeapon()
        {
            var game = Play.Started("BastionofChaos");
            Play.LoneBarbarian(game);
            Play.Kill(game, HeroType.Barbarian, "Goblin");
            // The Chaos Warrior's death puts Orc's Bane into the Barbarian's first slot and shows
            // a message, which is closed next.
            Play.Kill(game, HeroType.Barbarian, "Chaos Warrior - ORC BANE");
            Assert.Equal("text BarbarianInventorySlot0Item: Orc's Bane", game.Line("text BarbarianInventorySlot0Item"));
            game.Run("click messageBox.closeButton");

            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");
            // The two kills and the exit leave 60 gold.
            Assert.Equal(60, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void TheWallFallsBehindTheHeroesAndTheWitchLordRisesInHisTomb()
        {
            var game = Play.Started("BarakTorBarrowoftheWitchLord");
            // Every hero gets four movement dice, so each two-cell path in the loop stays within
            // reach.
            Play.MovementDice(4);
            string[] cells = { "10 12", "11 12", "12 12", "13 12" };
            for (int i = 0; i < cells.Length; i++)
            {
                // Values 0 to 3 are cast to HeroType, and a turn ends between passes. The loop
                // therefore needs those values to match the heroes' turn order.
                HeroType hero = (HeroType)i;
                Play.Hero(hero).transform.position = new Vector3(10 + i, 0, 12);
                game.Run("click movementButton", "wait 2", "cell 9 12", "wait 3", $"cell {cells[i]}", "wait 3");
                // The wall must not fall before the fourth hero has passed through 9 12.
                if (i < 3)
                {
                    Assert.DoesNotContain(Engine.SceneObjects, go => go.name == "collapsedWall(Clone)");
                    game.Run("click endTurnButton", "wait 2");
                }
            }
            // After the last hero passes, the collapsed wall stands at (9, 11).
            Assert.Equal(new Vector3(9, 0, 11), Play.Piece("collapsedWall(Clone)").transform.position);
            Assert.Equal("text messageTitleText: Wall Collapse!", game.Line("text messageTitleText"));

            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 2");
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(1, 0, 9);
            // The Barbarian opens door3 from (1, 9) and steps to 1 8, which raises the Witch Lord
            // at 3,6 with 2 body points.
            game.Run("click door3", "wait 1", "click movementButton", "wait 2", "cell 1 8", "wait 3");
            Assert.Equal("monster Witch Lord 3,6 body 2", game.Line("monster Witch Lord"));
        }

        [Fact]
        public void TheStarOfTheWestOpensBarakTorsStairway()
        {
            var game = Play.Started("BarakTorBarrowoftheWitchLord");
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");

            // Killing this zombie yields the Star of the West and a message, which is closed
            // before the stairway check.
            Play.Kill(game, HeroType.Barbarian, "Zombie - Star of the West");
            game.Run("click messageBox.closeButton");
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "11 9", "12 9"));
        }

        [Fact]
        public void TheSpiritBladeOpensItsQuestsStairway()
        {
            var game = Play.Started("QuestfortheSpiritBlade");
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");

            // Searching at (22, 2) gives the Spirit Blade, which opens the stairway.
            Play.BarbarianSearchesTreasureAt(game, new Vector3(22, 0, 2));
            Assert.Equal("text BarbarianInventorySlot0Item: Spirit Blade", game.Line("text BarbarianInventorySlot0Item"));

            Assert.Equal("Exit Dungeon?", Play.BarbarianStepsOntoStairway(game));
        }

        [Fact]
        public void Quest13sFallingRocksRollOneDieAndCostTheTurnOnAWound()
        {
            var game = Play.Started("QuestfortheSpiritBlade");
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(13, 0, 12);
            // Stepping from (13, 12) onto 14 12 springs the falling-block trap, whose display is
            // then rolled.
            game.Run("click movementButton", "wait 2", "cell 14 12", "wait 2", "click fallingBlockTrapDisplayQuest13.rollButton", "wait 3");

            // Health of 7 is one below the 8 body points the Barbarian shows in the test quest,
            // meaning a wound from the single die. The test accepts either roll: movement is off
            // after a wound and on otherwise.
            bool wounded = Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().Health == 7;
            Assert.Equal(wounded ? "button movementButton: off" : "button movementButton: on", game.Line("button movementButton"));
            // In both cases the trap's rock object is gone afterwards.
            Assert.DoesNotContain(Engine.SceneObjects, go => go.name == "fallingRockTrap");
        }

        [Fact]
        public void TheTestQuestHasNoRulesOfItsOwnAndNoWayOut()
        {
            var game = Play.Started("QuestTestQuest");
            Assert.Equal("text questInstructions: Test Quest", game.Line("text questInstructions"));

            // StepOnto returns null when no message title is on screen, so here the stairway gives
            // no prompt at all.
            Assert.Null(Play.StepBackOnStairway(game, "11 8", "12 8"));
            // Afterwards the Barbarian stands on 12,8 with its 8 body points.
            Assert.Equal("hero Barbarian 12,8 body 8", game.Line("hero Barbarian"));
        }
    }
}
