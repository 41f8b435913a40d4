/*
 * Casts spells through a hero's HeroController and checks their effects in the game's screen lines
 * and in component state. The Cast helper arms the caster with the spell card found by title,
 * casts it at a target object and lets the game run. Used then reads whether the caster's
 * SpellInventory marks that spell as spent. Where a die roll decides the outcome, a test reads the
 * roll text or the spell component first and picks the expected line from it.
 */
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.movement;
using com.ixvoto.gameplay.spells;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SpellTests
    {
        [Fact]
        public void HealingSpellsGiveBackUpToFourBodyPoints()
        {
            var game = Play.Started();
            GameObject barbarian = Play.Hero(HeroType.Barbarian);
            // The Barbarian starts at body 8, so 5 damage leaves 3.
            barbarian.GetComponent<HeroStats>().TakeDamage(5);

            Cast(game, HeroType.Wizard, "Heal Body", barbarian);
            Assert.Equal("text spellTargetName: Barbarian", game.Line("text spellTargetName"));
            // Heal Body takes the Barbarian from 3 to 7.
            Assert.Equal("hero Barbarian 12,8 body 7", game.Line("hero Barbarian"));
            Cast(game, HeroType.Elf, "Water of Healing", barbarian);
            // Another 4 would give 11, but the body stops at 8, the Barbarian's starting value.
            Assert.Equal("hero Barbarian 12,8 body 8", game.Line("hero Barbarian"));

            Assert.True(Used(HeroType.Wizard, "Heal Body"));
            Assert.True(Used(HeroType.Elf, "Water of Healing"));
            Assert.False(Used(HeroType.Elf, "Sleep"));
        }

        [Fact]
        public void AMonsterAsleepOrInATempestLosesItsTurn()
        {
            var game = Play.Started();
            Transform goblin = CombatTests.Reveal("Goblin", new Vector3(15, 0, 11));
            Transform orc = CombatTests.Reveal("Orc", new Vector3(10, 0, 11));

            // The 3-second wait covers the break-spell roll, whose result text must agree with
            // whether SpellActive is still set.
            Cast(game, HeroType.Elf, "Sleep", goblin.gameObject, 3);
            bool asleep = goblin.GetComponent<SpellEffectSleep>().SpellActive;
            Assert.EndsWith(asleep ? "Spell NOT Broken" : "Spell Broken", game.Line("text breakSpell.rollResultsText"));
            Cast(game, HeroType.Wizard, "Tempest", orc.gameObject);
            Assert.True(orc.GetComponent<SpellEffectTempest>().TempestActive);

            // Four end turns pass the four heroes and reach the monsters' turn, and the later wait
            // lets that turn play out.
            for (int i = 0; i < 4; i++)
            {
                game.Run("click endTurnButton", "wait 1");
            }
            game.Run("wait 6");

            // The Orc is still on 10,11 at full body, so it lost its turn, and its Tempest is
            // cleared afterwards. The Goblin is checked only if it stayed asleep, since an awake
            // Goblin may have moved.
            Assert.Equal("monster Orc 10,11 body 1", game.Line("monster Orc"));
            Assert.False(orc.GetComponent<SpellEffectTempest>().TempestActive);
            if (goblin.GetComponent<SpellEffectSleep>().SpellActive)
            {
                Assert.Equal("monster Goblin 15,11 body 1", game.Line("monster Goblin"));
            }
        }

        [Fact]
        public void FireSpellsWoundAMonsterUnlessItRollsFivesOrSixes()
        {
            var game = Play.Started();
            Transform fimir = CombatTests.Reveal("Fimir", new Vector3(15, 0, 11));

            Cast(game, HeroType.Wizard, "Ball of Flame", fimir.gameObject, 6);
            string result = game.Line("text spellAttack.rollResultsText");
            // The third space-separated word of the roll text holds the damage. The Fimir has body
            // 2, so damage 1 expects body 1, while damage 2 or more expects the Fimir gone, which
            // Line reports as null.
            int damage = result.EndsWith("No Damage") ? 0 : int.Parse(result.Split(' ')[2]);
            Assert.Equal(damage >= 2 ? null : $"monster Fimir 15,11 body {2 - damage}", game.Line("monster Fimir"));
            Assert.True(Used(HeroType.Wizard, "Ball of Flame"));

            Transform orc = CombatTests.Reveal("Orc", new Vector3(10, 0, 11));
            Cast(game, HeroType.Wizard, "Fire of Wrath", orc.gameObject, 6);
            // The Orc has body 1, so a result ending in 1 Damage removes it.
            bool wounded = game.Line("text spellAttack.rollResultsText").EndsWith("1 Damage");
            Assert.Equal(wounded ? null : "monster Orc 10,11 body 1", game.Line("monster Orc"));
        }

        [Fact]
        public void CourageRockSkinAndSwiftWindAddDiceWhereTheGameRollsThem()
        {
            var game = Play.Started();
            CombatTests.Reveal("Goblin", new Vector3(15, 0, 11));
            HeroStats barbarian = Play.Hero(HeroType.Barbarian).GetComponent<HeroStats>();
            HeroStats dwarf = Play.Hero(HeroType.Dwarf).GetComponent<HeroStats>();
            HeroStats elf = Play.Hero(HeroType.Elf).GetComponent<HeroStats>();

            Cast(game, HeroType.Wizard, "Courage", barbarian.gameObject);
            Cast(game, HeroType.Wizard, "Rock Skin", dwarf.gameObject);
            Cast(game, HeroType.Wizard, "Swift Wind", elf.gameObject);
            // The three spells raise these counts to 5 attack, 3 defend and 4 movement dice.
            Assert.Equal(5, barbarian.AttackDice);
            Assert.Equal(3, dwarf.DefendDice);
            Assert.Equal(4, elf.MovementDice);

            // Taking damage ends the Rock Skin bonus, so the Dwarf falls back to 2 defend dice.
            dwarf.TakeDamage(1);
            game.Run("wait 1");
            Assert.Equal(2, dwarf.DefendDice);
            // Two end turns reach the Elf, whose movement roll uses up Swift Wind and leaves her 2
            // movement dice.
            game.Run("click endTurnButton", "wait 2", "click endTurnButton", "wait 2", "click movementButton", "wait 2");
            Assert.Equal(2, elf.MovementDice);
        }

        [Fact]
        public void VeilOfMistPassesMonstersAndPassThroughRockPassesWalls()
        {
            var game = Play.Started();
            CombatTests.Reveal("Goblin", new Vector3(11, 0, 8));
            HeroMovement barbarian = Play.Hero(HeroType.Barbarian).GetComponent<HeroMovement>();
            // The Goblin on 11,8 stands between the Barbarian and 10,8, so the path has to go
            // around it in 4 cells.
            Assert.Equal(4, barbarian.GetPathToCell(new Vector3Int(10, 0, 8)).Count);

            Cast(game, HeroType.Elf, "Veil of Mist", barbarian.gameObject);
            game.Run("click movementButton", "wait 2");
            // Under Veil of Mist the path runs straight through the Goblin's cell in 3 cells.
            Assert.Equal(new[] { new Vector3Int(12, 0, 8), new Vector3Int(11, 0, 8), new Vector3Int(10, 0, 8) }, barbarian.GetPathToCell(new Vector3Int(10, 0, 8)));

            game.Run("click endTurnButton", "wait 2");
            HeroMovement dwarf = Play.Hero(HeroType.Dwarf).GetComponent<HeroMovement>();
            // The empty path means 13,6 is out of reach until Pass Through Rock lets the Dwarf's
            // path cross walls.
            Assert.Empty(dwarf.GetPathToCell(new Vector3Int(13, 0, 6)));
            Cast(game, HeroType.Wizard, "Pass Through Rock", dwarf.gameObject);
            game.Run("click movementButton", "wait 2");
            Assert.Equal(3, dwarf.GetPathToCell(new Vector3Int(13, 0, 6)).Count);
        }

        [Fact]
        public void TheGenieOpensAnyDoor()
        {
            var game = Play.Started();
            Cast(game, HeroType.Wizard, "Genie", MovementTests.Piece("door0").gameObject);

            Assert.Equal("text spellCastCard.headerText: Genie", game.Line("text spellCastCard.headerText"));
            Assert.Equal("door door0 0.5,4 open", game.Line("door door0"));
            Assert.True(Used(HeroType.Wizard, "Genie"));
        }

        [Fact]
        public void AHeroUnderASpellMeetsItAtItsTurnStartAndMayBreakIt()
        {
            var game = Play.Started();
            // The effects are switched on directly, so no casts are needed, and the checks follow
            // the turn order Dwarf, Elf, Wizard.
            Play.Hero(HeroType.Dwarf).GetComponent<HeroSpellEffectSleep>().SetSpellActive(true);
            Play.Hero(HeroType.Elf).GetComponent<HeroSpellEffectFear>().SetSpellActive(true);
            Play.Hero(HeroType.Wizard).GetComponent<HeroSpellEffectTempest>().SetSpellActive(true);

            game.Run("click endTurnButton", "wait 1");
            Assert.Equal("text breakSpell.messageText: Roll to break sleep spell", game.Line("text breakSpell.messageText"));
            game.Run("wait 5");
            bool sleepBroken = !Play.Hero(HeroType.Dwarf).GetComponent<HeroSpellEffectSleep>().SpellActive;
            // If the Dwarf breaks the sleep, the turn stays with it; otherwise play moves on to
            // the Elf.
            Assert.Equal(sleepBroken ? "turn Dwarf" : "turn Elf", game.Line("turn"));

            // A Dwarf that woke must close its roll panel and end its turn before the Elf's fear
            // roll comes up.
            game.Run(sleepBroken ? new[] { "click breakSpell.closeButton", "click endTurnButton", "wait 6" } : new[] { "wait 3" });
            Assert.Equal("text breakSpell.messageText: Roll to break fear spell", game.Line("text breakSpell.messageText"));
            bool fearBroken = game.Line("text breakSpell.rollResultsText").EndsWith(": Spell Broken");
            // Fear leaves the Elf 1 attack die; breaking it restores 2.
            Assert.Equal(fearBroken ? 2 : 1, Play.Hero(HeroType.Elf).GetComponent<HeroStats>().AttackDice);

            game.Run("click endTurnButton", "wait 3");
            Assert.NotEqual("turn Wizard", game.Line("turn"));
            Assert.False(Play.Hero(HeroType.Wizard).GetComponent<HeroSpellEffectTempest>().SpellActive);
        }

        /// <summary>
        /// Single throws unless exactly one spell card has the title, so a mistyped name fails at
        /// once. The seconds argument gives spells with rolls a longer wait.
        /// </summary>
        private static void Cast(Game game, HeroType caster, string spell, GameObject target, float seconds = 2)
        {
            HeroController controller = Play.Hero(caster).GetComponent<HeroController>();
            controller.SetCastSpellActive(true, SpellCard.GetAllItems().Single(card => card.GetTitleText() == spell), null);
            controller.CastSpellOnObject(target);
            game.Run($"wait {seconds}");
        }

        /// <summary>
        /// Single throws if the caster holds no spell with this title; the value is true once that
        /// spell has been spent.
        /// </summary>
        private static bool Used(HeroType caster, string spell)
        {
            return Play.Hero(caster).GetComponent<SpellInventory>().SpellStatuses.Single(s => s.Key.GetTitleText() == spell).Value;
        }
    }
}
