/*
 * Checks traps in the default quest and in TheLostWizard: finding them, springing them and
 * disarming them. Tests place a hero straight onto a cell, set a trap approach mode where one is
 * needed, and move onto the trap with the movement button and cell commands. Where a die decides
 * the outcome, the expected line is chosen from a roll read back from a UI proxy or from the
 * hero's turn events.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.ui;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TrapTests
    {
        [Fact]
        public void ASearchShowsTheTrapsOfTheHerosRoomThatNoWallHides()
        {
            var game = Play.Started();
            // From 9,10 the search shows only the spear trap on 9,8; the other two traps stay off
            // screen, which Line reports as null.
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(9, 0, 10);
            game.Run("click searchForTrapsButton", "wait 2");

            Assert.Equal("trap spearTrap 9,8", game.Line("trap spearTrap"));
            Assert.Null(game.Line("trap fallingRockTrap"));
            Assert.Null(game.Line("trap pitTrap"));
        }

        [Fact]
        public void APitEndsTheMoveWoundsAndTakesADieWhileInside()
        {
            var game = Play.Started();
            Play.MovementDice(6);
            // The first move ends on 15,10, beside the pit, with the Barbarian still at full body.
            game.Run("click movementButton", "wait 2", "cell 15 10", "wait 5");
            Assert.Equal("hero Barbarian 15,10 body 8", game.Line("hero Barbarian"));

            game.Run("cell 15 11", "wait 2");

            // Stepping into the pit costs 1 body and ends movement, and inside it the hero has 2
            // attack dice and 1 defend die.
            Assert.Equal("hero Barbarian 15,11 body 7", game.Line("hero Barbarian"));
            Assert.Equal("text messageTitleText: Pit Trap", game.Line("text messageTitleText"));
            Assert.Equal("button movementButton: off", game.Line("button movementButton"));
            Assert.Equal(2, Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().AttackDice);
            Assert.Equal(1, Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().DefendDice);
        }

        [Fact]
        public void ASpearTrapWoundsOnASkull()
        {
            var game = Play.Started();
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(9, 0, 9);
            game.Run("click movementButton", "wait 2", "cell 9 8", "wait 2");
            Assert.Equal("button spearTrapDisplay.rollButton: on", game.Line("button spearTrapDisplay.rollButton"));

            game.Run("click spearTrapDisplay.rollButton", "wait 3");

            GameObject hero = Play.Hero(HeroType.Barbarian);
            // A skull appears as a TriggerSpearTrapEvent with DamageTaken 1 among the hero's turn
            // events, so health is 7 on a skull and 8 otherwise.
            bool skull = System.Linq.Enumerable.Any(hero.GetComponent<com.ixvoto.gameplay.turnmanagement.HeroTurnEvents>().GetEvents(),
                e => e is com.ixvoto.gameplay.turnmanagement.turnevents.TriggerSpearTrapEvent spear && spear.DamageTaken == 1);
            Assert.Equal(skull ? 7 : 8, hero.GetComponent<HeroStats>().Health);
            Assert.Equal("button spearTrapDisplay.closeButton: on", game.Line("button spearTrapDisplay.closeButton"));
        }

        [Fact]
        public void FallingRocksRollThreeDiceAndTheHeroMustStepOff()
        {
            var game = Play.Started();
            Play.Hero(HeroType.Barbarian).transform.position = new Vector3(13, 0, 12);
            game.Run("click movementButton", "wait 2", "cell 14 12", "wait 2", "click fallingBlockTrapDisplay.rollButton", "wait 3");

            // While the hero stands under the rocks, the end turn button stays off and 1 movement
            // remains for stepping off.
            Assert.Equal("button endTurnButton: off", game.Line("button endTurnButton"));
            Assert.Equal("text movementButtonTextRemaining: Movement Remaining: 1", game.Line("text movementButtonTextRemaining"));

            game.Run("cell 15 12", "wait 2");
            Assert.Equal("button endTurnButton: on", game.Line("button endTurnButton"));
            // Only the first 20 characters, hero Barbarian 15,12, are compared, because the body
            // left after the rock roll varies.
            Assert.Equal("hero Barbarian 15,12", game.Line("hero Barbarian").Substring(0, 20));
        }

        [Fact]
        public void AJumpLandsBeyondTheTrapUnlessItRollsASkull()
        {
            var game = Play.Started();
            Play.MovementDice(4);
            GameObject hero = Play.Hero(HeroType.Barbarian);
            hero.transform.position = new Vector3(9, 0, 9);
            // In JumpTrap mode the move onto 9,8 offers a jump roll instead of springing the trap.
            hero.GetComponent<HeroController>().SetTrapApproachMode(MoveToTrapMode.JumpTrap);
            game.Run("click movementButton", "wait 2", "cell 9 8", "wait 2");
            Assert.Equal("button jumpTrapDisplay.rollButton: on", game.Line("button jumpTrapDisplay.rollButton"));

            game.Run("click jumpTrapDisplay.rollButton", "wait 4");

            // On a skull the hero lands on the trap and faces the spear trap roll. On any other
            // face the jump succeeds, and the hero must move on to 9,7 before the end turn button
            // comes back.
            if (hero.GetComponent<JumpTrapUiProxy>().GetLastRoll() == CombatDie.Faces.Skull)
            {
                Assert.Equal("button spearTrapDisplay.rollButton: on", game.Line("button spearTrapDisplay.rollButton"));
            }
            else
            {
                Assert.Equal("text messageText: You have successfully jumped the trap.", game.Line("text messageText"));
                Assert.Equal("button endTurnButton: off", game.Line("button endTurnButton"));
                game.Run("click messageBox.closeButton", "cell 9 7", "wait 2");
                Assert.Equal("hero Barbarian 9,7 body 8", game.Line("hero Barbarian"));
                Assert.Equal("button endTurnButton: on", game.Line("button endTurnButton"));
            }
        }

        [Fact]
        public void TheDwarfDisarmsATrapUnlessItRollsABlackShield()
        {
            var game = Play.Started();
            // Ending the Barbarian's turn first makes it the Dwarf's turn.
            game.Run("click endTurnButton", "wait 2");
            GameObject dwarf = Play.Hero(HeroType.Dwarf);
            dwarf.transform.position = new Vector3(9, 0, 9);
            dwarf.GetComponent<HeroController>().SetTrapApproachMode(MoveToTrapMode.DisarmTrap);
            game.Run("click movementButton", "wait 2", "cell 9 8", "wait 2");
            Assert.Equal("text disarmTrapStatusText: The Dwarf tries to disarm the trap: any roll but a black shield succeeds.", game.Line("text disarmTrapStatusText"));

            game.Run("click disarmTrapDisplay.rollButton", "wait 4");

            bool sprung = dwarf.GetComponent<DisarmTrapUiProxy>().GetLastRoll() == CombatDie.Faces.BlackShield;
            // The SpearTrap object remains only when the disarm fails on a black shield, and in
            // that case no success message is shown.
            Assert.Equal(sprung, Object.FindObjectOfType<SpearTrap>() != null);
            Assert.Equal(sprung ? null : "text messageText: You have successfully disarmed the trap.", game.Line("text messageText"));
        }

        [Fact]
        public void AHeroWithTheToolkitDisarmsAFoundTrappedChest()
        {
            // In TheLostWizard a trap search from 6,3 finds a trapped chest.
            var game = Play.Started("TheLostWizard");
            GameObject hero = Play.Hero(HeroType.Barbarian);
            hero.transform.position = new Vector3(6, 0, 3);
            hero.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("2eb12f0e-3961-41d7-a67f-416f8f38c0aa"));
            game.Run("click searchForTrapsButton", "wait 2");
            Assert.Equal("text messageText: The treasure chest has a trap with a poison needle on it.", game.Line("text messageText"));
            game.Run("click messageBox.closeButton");
            // Four end turns bring play back to the Barbarian before DisarmRoomTrap is called.
            for (int i = 0; i < 4; i++)
            {
                game.Run("click endTurnButton", "wait 2");
            }

            hero.GetComponent<HeroController>().DisarmRoomTrap();
            game.Run("wait 1", "click disarmTrapDisplay.rollButton", "wait 4");

            bool sprung = hero.GetComponent<DisarmTrapUiProxy>().GetLastRoll() == CombatDie.Faces.Skull;
            // A skull springs the needle for 2 body, taking 8 down to 6; any other face leaves 8.
            Assert.Equal(sprung ? "hero Barbarian 6,3 body 6" : "hero Barbarian 6,3 body 8", game.Line("hero Barbarian"));
            Assert.StartsWith(sprung ? "text messageText: You have failed" : "text messageText: You have successfully disarmed", game.Line("text messageText"));
        }
    }
}
