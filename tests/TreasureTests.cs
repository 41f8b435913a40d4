/*
 * Checks searching for treasure in the default quest, in TheTrial and in TheLostWizard. Deck
 * narrows the treasure deck to a single card before a search, so the card drawn is fixed, and
 * Search presses the search button and waits. Each test then reads the outcome from the screen
 * lines.
 */
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.treasure;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TreasureTests
    {
        [Fact]
        public void EachHeroDrawsACardThatGivesGoldAnItemDamageOrALostTurn()
        {
            var game = Play.Started();
            // Each hero searches on its own turn with a different single card, covering gold, an
            // item, damage and a lost turn.
            Deck(game, "Gold");
            Search(game);
            Assert.Equal("text treasureCardHeader: Gold", game.Line("text treasureCardHeader"));
            game.Run("click treasureSearch.closeButton", "wait 1");
            Assert.Equal("text BarbarianGoldText: Gold: 25", game.Line("text BarbarianGoldText"));
            Assert.Equal("button searchForTreasureButton: off", game.Line("button searchForTreasureButton"));

            game.Run("click endTurnButton", "wait 2");
            Deck(game, "Potion of Healing");
            Search(game);
            game.Run("click treasureSearch.closeButton", "wait 1");
            Assert.Equal("text DwarfInventorySlot0Item: Potion of Healing", game.Line("text DwarfInventorySlot0Item"));

            game.Run("click endTurnButton", "wait 2");
            Deck(game, "Hazard: Hidden Dart");
            Search(game);
            game.Run("click treasureSearch.closeButton", "wait 1");
            // The Hidden Dart takes the Elf from 6 to 5 body.
            Assert.Equal("hero Elf 12,9 body 5", game.Line("hero Elf"));

            game.Run("click endTurnButton", "wait 2");
            Deck(game, "Hazard: Quicksand");
            Search(game);
            game.Run("click treasureSearch.closeButton", "wait 1");
            // Quicksand turns movement off but still lets the Wizard end the turn.
            Assert.Equal("button movementButton: off", game.Line("button movementButton"));
            Assert.Equal("button endTurnButton: on", game.Line("button endTurnButton"));
        }

        [Fact]
        public void AWanderingMonsterAppearsBesideTheHeroAndAttacks()
        {
            var game = Play.Started();
            Deck(game, "Wandering Monster");

            Search(game);
            game.Run("click treasureSearch.closeButton", "wait 7");

            // The Orc appears on 11,8, beside the Barbarian on 12,8, and the combat panel names it
            // as the attacker.
            Assert.Equal("monster Orc 11,8 body 1", game.Line("monster Orc"));
            Assert.Equal("text attackerNameText: Orc", game.Line("text attackerNameText"));
            Assert.Equal("text defenderNameText: Barbarian", game.Line("text defenderNameText"));
        }

        [Fact]
        public void AHeroSearchesARoomOnlyOnce()
        {
            var game = Play.Started();
            Deck(game, "Nothing");
            Search(game);
            game.Run("click treasureSearch.closeButton", "wait 1");
            // After four end turns it is the Barbarian's turn again, in the same room, and its
            // search button is still off.
            game.Run("click endTurnButton", "wait 2", "click endTurnButton", "wait 2", "click endTurnButton", "wait 2", "click endTurnButton", "wait 2");

            Assert.Equal("turn Barbarian", game.Line("turn"));
            Assert.Equal("button searchForTreasureButton: off", game.Line("button searchForTreasureButton"));
        }

        [Fact]
        public void ASpecialRoomGivesItsTreasureOnce()
        {
            var game = Play.Started("TheTrial");
            Deck(game, "Nothing");
            // The special room's 120 gold comes through a message box, not a treasure card.
            game.Run("click searchForTreasureButton", "wait 2");
            Assert.Equal("text BarbarianGoldText: Gold: 120", game.Line("text BarbarianGoldText"));
            game.Run("click messageBox.closeButton", "click endTurnButton", "wait 2");

            // The Dwarf's search in the same room draws the single Nothing card and gets no
            // special gold.
            Search(game);
            Assert.Equal("text treasureCardHeader: Nothing", game.Line("text treasureCardHeader"));
            game.Run("click treasureSearch.closeButton", "wait 1");
            Assert.Equal("text DwarfGoldText: Gold: 0", game.Line("text DwarfGoldText"));
        }

        [Fact]
        public void ATrappedChestHurtsItsSearcher()
        {
            var game = Play.Started("TheLostWizard");
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(6, 0, 3);
            game.Run("click searchForTreasureButton", "wait 2");

            // With no disarm, the chest's trap takes the Barbarian from 8 to 6 body.
            Assert.Equal("hero Barbarian 6,3 body 6", game.Line("hero Barbarian"));
            Assert.Equal("text messageTitleText: Special Treasure Room", game.Line("text messageTitleText"));
        }

        // Leaves only the named card in the treasure deck.
        internal static void Deck(Game game, string title)
        {
            // Single throws unless exactly one card has this title; Scene.Set writes the one-card
            // list into the quest's remainingTreasureCards field.
            Scene.Set(game.Quest, "remainingTreasureCards", new List<TreasureCard> { TreasureCard.GetAllItems().Single(card => card.GetTitleText() == title) });
        }

        private static void Search(Game game)
        {
            game.Run("click searchForTreasureButton", "wait 3");
        }
    }
}
