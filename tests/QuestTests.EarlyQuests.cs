/*
 * Most tests here follow one pattern. A named quest is started, and the other heroes are felled
 * with Play.LoneBarbarian. The test then checks that stepping onto the stairway first gives "Exit
 * Not Allowed", reaches the quest goal, and checks that the same step now gives "Exit Dungeon?".
 * Between attempts, the message is closed and the turn ended. Because the Barbarian plays alone,
 * this starts its next turn, so it can roll movement again. Rewards are read through Play.Gold
 * after the yes button confirms the exit.
 */
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.spells;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each quest's own rules, played alone by the Barbarian (the other heroes fall at the start): its goal opens
    /// the stairway, and its reward is paid when the Barbarian leaves.
    /// </summary>
    public partial class QuestTests
    {
        [Fact]
        public void TheTrialOpensTheStairwayOnceVeragIsDestroyed()
        {
            var game = Play.Started("TheTrial");
            Assert.Contains("You must seek out and destroy Verag", game.Line("text questInstructions"));
            Play.LoneBarbarian(game);
            // Before Verag is destroyed, the stairway refuses the exit.
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");

            // Kill sets Verag to 1 body point and attacks with eight dice, so a single roll
            // destroys it.
            Play.Kill(game, HeroType.Barbarian, "Verag");

            // After Verag's death, the same kind of step back onto the stairway offers the exit.
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "11 9", "12 9"));
            game.Run("click messageBox.yesButton", "wait 3");
            Assert.NotNull(game.Line("text missionSuccessText"));
        }

        [Fact]
        public void SirRagnarJoinsTheHeroesWhenSeenAndTheRewardNeedsHimOut()
        {
            var game = Play.Started("TheRescueofSirRagnar");
            // Sir Ragnar has no hero line on screen until he is discovered.
            Assert.Null(game.Line("hero SirRagnar"));
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton");

            // The Barbarian is placed at (6, 9) before door4 is clicked. Opening the door reveals
            // Sir Ragnar at 6,7 with 4 body points and shows the discovery message.
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(6, 0, 9);
            game.Run("click door4", "wait 3");
            Assert.Equal("hero SirRagnar 6,7 body 4", game.Line("hero SirRagnar"));
            Assert.Equal("text messageTitleText: Sir Ragnar Discovered", game.Line("text messageTitleText"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 2");
            // From then on Sir Ragnar takes a turn of his own, right after the Barbarian's.
            Assert.Equal("turn SirRagnar", game.Line("turn"));
            // Every monster is destroyed through Mirror's NetworkServer, leaving only the two
            // heroes in play for the exits.
            foreach (EnemyActor monster in Object.FindObjectsOfType<EnemyActor>())
            {
                Mirror.NetworkServer.Destroy(monster.gameObject);
            }

            Play.Hero(HeroType.SirRagnar).transform.position = new Vector3(11, 0, 9);
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "10 9", "12 9"));
            // Sir Ragnar leaves first. The Barbarian is then placed beside the stairway and leaves
            // after him.
            game.Run("click messageBox.yesButton", "wait 5");
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(11, 0, 8);
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "10 8", "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");

            Assert.NotNull(game.Line("text missionSuccessText"));
            // With Sir Ragnar out as well, the Barbarian is paid 240.
            Assert.Equal(240, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void UlagsDeathOpensTheStairwayAndPays180Gold()
        {
            var game = Play.Started("LairoftheOrcWarlord");
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");

            Play.Kill(game, HeroType.Barbarian, "Ulag");
            // Only the reward is checked here, so the message title this step returns is ignored.
            Play.StepBackOnStairway(game, "11 9", "12 9");
            game.Run("click messageBox.yesButton", "wait 3");

            // Ulag's death and the exit together leave 180 gold.
            Assert.Equal(180, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void ACarriedChestSlowsItsBearerAndLetsItLeave()
        {
            var game = Play.Started("PrinceMagnusGold");
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");
            // Before the chest is carried, the Barbarian has 2 movement dice.
            Assert.Equal(2, Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().MovementDice);

            // Searching at the Barbarian's current cell picks up the chest and drops its movement
            // to 1 die.
            game.Run("click searchForTreasureButton", "wait 2", "click messageBox.closeButton");

            Assert.Equal(1, Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().MovementDice);
            game.Run("click movementButton", "wait 2");
            // StepOnto alone is enough, because the Barbarian already left the stairway in the
            // earlier attempt and has just rolled.
            Assert.Equal("Exit Dungeon?", Play.StepOnto(game, "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");
            // Carrying the chest out pays 240.
            Assert.Equal(240, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void MelarsGargoyleWakesAfterTwoDoorsAndTheTalismanOpensTheStairway()
        {
            var game = Play.Started("MelarsMaze");
            GameObject barbarian = Play.Hero(HeroType.Barbarian);
            barbarian.transform.position = new Vector3(1, 0, 9);
            // Opening door3 and then door4 wakes the Gargoyle. The statue object disappears, and a
            // Gargoyle monster stands at (3, 7).
            game.Run("click door3", "wait 2");
            barbarian.transform.position = new Vector3(6, 0, 9);
            game.Run("click door4", "wait 2");
            Assert.DoesNotContain(Engine.SceneObjects, go => go.name == "Gargoyle Statue");
            Assert.Equal(new Vector3(3, 0, 7), Object.FindObjectsOfType<EnemyActor>().Single(monster => monster.EnemyName == "Gargoyle").transform.position);

            // Without the talisman, the stairway refuses the exit.
            Assert.Equal("Exit Not Allowed", Play.BarbarianStepsOntoStairway(game));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 2");

            // All four heroes are alive here, so ending the turn passes it on, and the talisman
            // found by this search lands in the Dwarf's first slot.
            game.Run("click searchForTreasureButton", "wait 2", "click messageBox.closeButton");
            Assert.Equal("text DwarfInventorySlot0Item: Talisman of Lore", game.Line("text DwarfInventorySlot0Item"));
            // Holding the talisman opens the stairway.
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "13 7", "13 8"));
        }

        [Fact]
        public void MelarsThroneSlidesAwayFromASecretDoor()
        {
            var game = Play.Started("MelarsMaze");
            CombatTests.Reveal("Orc", new Vector3(20, 0, 17));
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(2, 0, 11);
            // Searching at (2, 11) slides the throne one cell to (3, 11) and leaves the secret
            // door at 3,9.5 shown closed.
            game.Run("click searchForTreasureButton", "wait 6");

            Assert.Equal(new Vector3(3, 0, 11), Play.Piece("throne").transform.position);
            Assert.Equal("door melarsSecretDoor 3,9.5 closed", game.Line("door melarsSecretDoor"));
        }

        [Fact]
        public void LegacyTakesTheHeroesGearUntilTheyFindItInTheCupboard()
        {
            // Play.Quest is used instead of Started. The item has to be added after the scene
            // loads but before the spell-draft clicks, which then repeat Started's steps.
            var game = Play.Quest("LegacyoftheOrcWarlord");
            game.Run("wait 1");
            Play.Hero(HeroType.Barbarian).GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("667d96f0-014b-4df2-812d-56d6d86bafb0"));
            game.Run("wait 4", "click airSpellsButton", "click waterSpellsButton", "wait 3");
            // The quest's start took that item away, so the Barbarian's first slot is empty.
            Assert.Null(game.Line("text BarbarianInventorySlot0Item"));
            // Every spell status held by the Wizard is true after the draft.
            Assert.All(Play.Hero(HeroType.Wizard).GetComponent<SpellInventory>().SpellStatuses.Values, Assert.True);

            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.BarbarianStepsOntoStairway(game));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");
            // Searching the cupboard at (2, 16) returns the Potion of Healing to the first slot,
            // and the stairway then opens.
            Play.BarbarianSearchesTreasureAt(game, new Vector3(2, 0, 16));

            Assert.Equal("text BarbarianInventorySlot0Item: Potion of Healing", game.Line("text BarbarianInventorySlot0Item"));
            Assert.Equal("Exit Dungeon?", Play.BarbarianStepsOntoStairway(game));
        }

        [Fact]
        public void WardozsChestOpensTheStairwayAndEachHeroOutIsPaid()
        {
            var game = Play.Started("TheLostWizard");
            Play.LoneBarbarian(game);
            Assert.Equal("Exit Not Allowed", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 3");

            // The Fimir is moved to (22, 16), away from the chest cell at (16, 3).
            Play.Piece("Fimir").transform.position = new Vector3(22, 0, 16);
            Play.BarbarianSearchesTreasureAt(game, new Vector3(16, 0, 3));
            // The chest adds 144 gold.
            Assert.Equal("text BarbarianGoldText: Gold: 144", game.Line("text BarbarianGoldText"));

            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(11, 0, 8);
            // This end turn starts the Barbarian's next turn, so it can roll before stepping back
            // on.
            game.Run("click endTurnButton", "wait 3");
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "10 8", "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");
            // Leaving adds 100 to the 144 from the chest, for 244.
            Assert.Equal(244, Play.Gold(HeroType.Barbarian));
        }

        [Fact]
        public void GronksLairLetsTheHeroesOutAtAnyTime()
        {
            var game = Play.Started("GronksLair");
            Play.LoneBarbarian(game);

            // With no goal met, the stairway already offers the exit.
            Assert.Equal("Exit Dungeon?", Play.StepBackOnStairway(game, "11 8", "12 8"));
            game.Run("click messageBox.yesButton", "wait 3");

            Assert.NotNull(game.Line("text missionSuccessText"));
            // Leaving pays nothing. Play.Gold gives 0 here, not the -1 it returns for a hero with
            // no gold entry.
            Assert.Equal(0, Play.Gold(HeroType.Barbarian));
        }
    }
}
