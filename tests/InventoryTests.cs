using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class InventoryTests
    {
        private const string Staff = "54c7cdb9-67ca-485d-b7f4-a5f59e2ae064";
        private const string Shield = "8f8ae994-7eef-4dc3-9210-12b529dae101";
        private const string PotionOfHealing = "667d96f0-014b-4df2-812d-56d6d86bafb0";
        private const string ElixirOfLife = "4c369156-1652-4f79-9cc6-577bcc12a29f";

        [Fact]
        public void AWeaponDraggedOntoTheWeaponSlotIsEquippedAndRollsItsDice()
        {
            var game = Play.Started();
            Give(HeroType.Barbarian, Staff);
            Assert.Equal("text BarbarianInventorySlot0Item: Staff", game.Line("text BarbarianInventorySlot0Item"));

            game.Run("drag BarbarianInventorySlot0 BarbarianWeaponSlot");

            Assert.Equal("text BarbarianWeaponSlotItem: Staff", game.Line("text BarbarianWeaponSlotItem"));
            Assert.Null(game.Line("text BarbarianInventorySlot0Item"));
            CombatTests.Reveal("Goblin", new Vector3(11, 0, 8));
            game.Run("click attackButton", "click Goblin", "wait 1");
            Assert.Equal("text attackerInfo.attackDiceText: Attack: 1", game.Line("text attackerInfo.attackDiceText"));

            game.Run("drag BarbarianWeaponSlot BarbarianInventorySlot0");
            Assert.Null(game.Line("text BarbarianWeaponSlotItem"));
            Assert.Equal("text BarbarianInventorySlot0Item: Staff", game.Line("text BarbarianInventorySlot0Item"));
        }

        [Fact]
        public void ATwoHandedWeaponCannotJoinAShieldNorTheWizardTakeAShield()
        {
            var game = Play.Started();
            Give(HeroType.Barbarian, Shield);
            Give(HeroType.Barbarian, Staff);
            game.Run("drag BarbarianInventorySlot0 BarbarianShieldSlot", "drag BarbarianInventorySlot0 BarbarianWeaponSlot");

            Assert.Equal("text BarbarianShieldSlotItem: Shield", game.Line("text BarbarianShieldSlotItem"));
            Assert.Null(game.Line("text BarbarianWeaponSlotItem"));
            Assert.Equal("text BarbarianInventorySlot0Item: Staff", game.Line("text BarbarianInventorySlot0Item"));

            Give(HeroType.Wizard, Shield);
            game.Run("drag WizardInventorySlot0 WizardShieldSlot");
            Assert.Null(game.Line("text WizardShieldSlotItem"));
        }

        [Fact]
        public void APotionDrunkInTheHerosOwnTurnRestoresBodyPoints()
        {
            var game = Play.Started();
            Give(HeroType.Barbarian, PotionOfHealing);
            Give(HeroType.Dwarf, PotionOfHealing);
            Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().TakeDamage(6);
            Play.Hero(HeroType.Dwarf).GetComponent<HeroStats>().TakeDamage(6);

            game.Run("drag DwarfInventorySlot0 consumeSlot", "wait 1");
            Assert.Equal("hero Dwarf 13,8 body 1", game.Line("hero Dwarf"));
            Assert.Equal("text DwarfInventorySlot0Item: Potion of Healing", game.Line("text DwarfInventorySlot0Item"));

            game.Run("drag BarbarianInventorySlot0 consumeSlot", "wait 1");
            Assert.InRange(Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>().Health, 3, 8);
            Assert.Null(game.Line("text BarbarianInventorySlot0Item"));
        }

        [Fact]
        public void TheElixirOfLifeBringsBackTheFallenHeroChosen()
        {
            var game = Play.Started();
            Play.Hero(HeroType.Dwarf).GetComponent<HeroStats>().TakeDamage(7);
            game.Run("click endTurnButton", "wait 2", "click endTurnButton", "wait 2", "click endTurnButton", "wait 2");
            Assert.Equal("turn Barbarian", game.Line("turn"));
            Assert.Null(game.Line("hero Dwarf"));

            Give(HeroType.Barbarian, ElixirOfLife);
            game.Run("drag BarbarianInventorySlot0 consumeSlot", "wait 1");
            Assert.Equal("button dwarfButton: on", game.Line("button dwarfButton"));
            Assert.Equal("button elfButton: off", game.Line("button elfButton"));

            game.Run("click dwarfButton", "wait 1");
            Assert.Equal("hero Dwarf 13,8 body 7", game.Line("hero Dwarf"));
            game.Run("click endTurnButton", "wait 2");
            Assert.Equal("turn Dwarf", game.Line("turn"));
        }

        [Fact]
        public void GoldDraggedToAnotherHeroMovesTheAmountChosenButNoMoreThanTheGiverHas()
        {
            var game = Play.Started();
            Play.Hero(HeroType.Barbarian).GetComponent<Purse>().ServerModifyCoins(30);

            game.Run("drag BarbarianGold DwarfGold");
            Assert.StartsWith("text goldTransferText: How much gold does Barbarian give Dwarf?", game.Line("text goldTransferText"));
            game.Run("slider goldAmountSlider 50", "click goldTransferConfirmButton");

            Assert.Equal("text BarbarianGoldText: Gold: 0", game.Line("text BarbarianGoldText"));
            Assert.Equal("text DwarfGoldText: Gold: 30", game.Line("text DwarfGoldText"));
        }

        private static void Give(HeroType hero, string itemID)
        {
            Play.Hero(hero).GetComponent<Inventory>().AddItem(InventoryItem.GetFromID(itemID));
        }
    }
}
