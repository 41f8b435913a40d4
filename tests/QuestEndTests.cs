/*
 * Checks how a quest ends. Once every surviving hero has left by the stairway, the quest is won,
 * and the Barbarian's reward and the quest index are written to PersistentGameState and to the
 * save file. A party that has all fallen fails the quest and writes nothing. Each Exit call acts
 * for the hero whose turn it currently is, so four calls take all four heroes out.
 */
using System.Collections.Generic;
using System.IO;
using com.ixvoto.common.state;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.saving;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class QuestEndTests
    {
        [Fact]
        public void EveryHeroOutByTheStairwayWinsTheQuestAndTheGoldIsSavedForTheNextStart()
        {
            var game = Play.Started();
            // The Dwarf gets 20 coins and one item before leaving, so the reload further down has
            // something besides the reward to restore.
            Play.Hero(HeroType.Dwarf).GetComponent<Purse>().ServerModifyCoins(20);
            Play.Hero(HeroType.Dwarf).GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("2eb12f0e-3961-41d7-a67f-416f8f38c0aa"));
            Exit(game, "11 8", "12 8");
            Exit(game, "13 7", "13 8");
            Exit(game, "11 9", "12 9");
            // With three of the four heroes out, the quest is not yet won.
            Assert.Null(game.Line("text missionSuccessText"));
            Exit(game, "14 9", "13 9");

            Assert.NotNull(game.Line("text missionSuccessText"));
            // The Barbarian was given no coins in this test, so its 100 is the reward alone.
            Assert.Equal(100, PersistentGameState.HeroGold[HeroType.Barbarian]);
            Assert.Equal(0, PersistentGameState.LastCompletedQuestIndex);

            // The next start of the game reads the saved game.
            PersistentGameState.HeroGold = new Dictionary<HeroType, int>();
            PersistentGameState.HeroInventoryItems = new Dictionary<HeroType, List<string>>();
            // Gold and inventory were both emptied just above, so the Dwarf's 20 gold and its item
            // below can only come from the file that LoadGameState reads.
            StorageManager.LoadGameState();
            // Game.StartQuest is called directly because Play.Quest would delete savegame.json and
            // reset the persistent state.
            game = Game.StartQuest("TheMaze");
            game.Run("wait 5");
            Assert.Equal("text BarbarianGoldText: Gold: 100", game.Line("text BarbarianGoldText"));
            Assert.Equal("text DwarfGoldText: Gold: 20", game.Line("text DwarfGoldText"));
            Assert.Equal("text DwarfInventorySlot0Item: Toolkit", game.Line("text DwarfInventorySlot0Item"));
        }

        [Fact]
        public void ALoneHeroWhoEscapesWinsTheQuest()
        {
            var game = Play.Started();
            foreach (HeroType hero in new[] { HeroType.Dwarf, HeroType.Elf, HeroType.Wizard })
            {
                Play.Hero(hero).GetComponent<HeroStats>().TakeDamage(10);
            }
            // With the other three fallen, ending the turn hands it back to the Barbarian, as the
            // next line confirms.
            game.Run("click endTurnButton", "wait 3");
            Assert.Equal("turn Barbarian", game.Line("turn"));

            Exit(game, "11 8", "12 8");

            Assert.NotNull(game.Line("text missionSuccessText"));
            // A lone survivor's escape counts as a success, not a failure.
            Assert.Null(game.Line("text missionFailedText"));
            Assert.Equal(100, PersistentGameState.HeroGold[HeroType.Barbarian]);
        }

        [Fact]
        public void WhenAllHeroesFallTheQuestFailsAndNothingIsSaved()
        {
            var game = Play.Started();
            foreach (HeroType hero in HeroTypeUtils.GetNormalCharacterTypes())
            {
                Play.Hero(hero).GetComponent<HeroStats>().TakeDamage(10);
            }
            // No end-turn click is needed; waiting is enough for the failure to show once every
            // hero is down.
            game.Run("wait 3");

            Assert.NotNull(game.Line("text missionFailedText"));
            Assert.Null(game.Line("text missionSuccessText"));
            // Play.Quest deleted savegame.json at the start, so the file's absence shows that the
            // failure wrote nothing.
            Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "savegame.json")));
        }

        // The current hero steps off the stairway and back on, and leaves.
        private static void Exit(Game game, string off, string back)
        {
            // The hero steps to a neighbouring cell and back onto the stairway so that the exit
            // prompt appears. The yes button confirms leaving, and the wait lets the next hero's
            // turn begin.
            game.Run("click movementButton", "wait 2", $"cell {off}", "wait 2", $"cell {back}", "wait 1", "click messageBox.yesButton", "wait 3");
        }
    }
}
