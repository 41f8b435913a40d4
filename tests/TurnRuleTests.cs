/*
 * Calls the turn validators and event creators directly, without clicks, to check how many
 * attacks, spells and trap disarms a hero may make. Each test records actions through the event
 * creators and then asks the matching validator what is still allowed, adding items or a potion
 * effect in between to change the answer.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using UnityEngine;
using Xunit;
using static com.ixvoto.gameplay.turnmanagement.turnvalidators.CanAttackTurnValidator;

namespace Tests
{
    /// <summary>The rules of a hero's turn that the action buttons and the actions ask.</summary>
    public class TurnRuleTests
    {
        [Fact]
        public void AHeroAttacksOnceATurnTwiceWithHeroicBrewAndOrcsAgainWithOrcsBane()
        {
            var game = Play.Started();
            GameObject hero = Play.Hero(HeroType.Barbarian);
            // CanAttack comes from CanAttackTurnValidator through the static using.
            Assert.Equal(HeroAttackAllowedMode.All, CanAttack(hero));

            HeroAttackEventCreator.AttackEnemy(hero, Play.Piece("Goblin"));
            Assert.Equal(HeroAttackAllowedMode.None, CanAttack(hero));
            // An active Heroic Brew allows one more attack.
            hero.GetComponent<PotionEffectHeroicBrew>().SetPotionActive(true);
            Assert.Equal(HeroAttackAllowedMode.All, CanAttack(hero));
            HeroAttackEventCreator.AttackEnemy(hero, Play.Piece("Goblin"));
            Assert.Equal(HeroAttackAllowedMode.None, CanAttack(hero));

            GameObject dwarf = Play.Hero(HeroType.Dwarf);
            // The cast throws if the item with this ID is not an EquipableItem.
            dwarf.GetComponent<Equipment>().AddItem(EquipLocation.Weapon, (EquipableItem)InventoryItem.GetFromID("d5c6549e-aa8d-414c-bf11-fc001f3d4611"));
            game.Run("click endTurnButton", "wait 2");
            HeroAttackEventCreator.AttackEnemy(dwarf, Play.Piece("Orc"));
            // With this weapon equipped, attacking an Orc still leaves attacks on Orcs allowed,
            // and a further attack on a Goblin uses the rest up.
            Assert.Equal(HeroAttackAllowedMode.Orcs, CanAttack(dwarf));
            HeroAttackEventCreator.AttackEnemy(dwarf, Play.Piece("Goblin"));
            Assert.Equal(HeroAttackAllowedMode.None, CanAttack(dwarf));
        }

        [Fact]
        public void AHeroCastsOneSpellATurnOrTwoWithTheWandOfMagicButNoneAfterAnAttack()
        {
            Play.Started();
            GameObject wizard = Play.Hero(HeroType.Wizard);
            GameObject elf = Play.Hero(HeroType.Elf);
            Assert.True(CanCastSpellTurnValidator.CanCastSpell(wizard));

            CastSpellEventCreator.CastSpell(wizard, wizard, "any");
            CastSpellEventCreator.CastSpell(elf, elf, "any");
            // After one cast the Wizard may cast no more, until the item added next allows one
            // more.
            Assert.False(CanCastSpellTurnValidator.CanCastSpell(wizard));
            wizard.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("f04855d7-3869-4c1f-bf3b-9400423b0e34"));
            Assert.True(CanCastSpellTurnValidator.CanCastSpell(wizard));
            CastSpellEventCreator.CastSpell(wizard, wizard, "any");
            Assert.False(CanCastSpellTurnValidator.CanCastSpell(wizard));

            GameObject barbarian = Play.Hero(HeroType.Barbarian);
            HeroAttackEventCreator.AttackEnemy(barbarian, Play.Piece("Goblin"));
            // The Barbarian has attacked but cast nothing, and still may not cast.
            Assert.False(CanCastSpellTurnValidator.CanCastSpell(barbarian));
        }

        [Fact]
        public void OnlyTheDwarfOrAHeroWithTheToolkitMayDisarmTraps()
        {
            Play.Started();
            GameObject barbarian = Play.Hero(HeroType.Barbarian);
            Assert.True(CanDisarmTrapTurnValidator.CanDisarmTraps(Play.Hero(HeroType.Dwarf)));
            Assert.False(CanDisarmTrapTurnValidator.CanDisarmTraps(barbarian));

            barbarian.GetComponent<Inventory>().AddItem(InventoryItem.GetFromID("2eb12f0e-3961-41d7-a67f-416f8f38c0aa"));
            // Holding the item with this ID lets the Barbarian disarm traps.
            Assert.True(CanDisarmTrapTurnValidator.CanDisarmTraps(barbarian));
            SearchForTrapsEventCreator.SearchForTraps(barbarian);
            // Once the Barbarian has searched for traps, it may no longer disarm.
            Assert.False(CanDisarmTrapTurnValidator.CanDisarmTraps(barbarian));
        }
    }
}
