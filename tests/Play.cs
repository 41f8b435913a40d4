using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ixvoto.common.state;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the example's quest scenes for the tests, with no saved game left from an earlier test.
    /// </summary>
    internal static class Play
    {
        public static Game Quest(string questName = "TheMaze")
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "savegame.json"));
            PersistentGameState.LastCompletedQuestIndex = -1;
            PersistentGameState.HeroGold = new Dictionary<HeroType, int>();
            PersistentGameState.HeroEquipment = new Dictionary<HeroType, Dictionary<EquipLocation, string>>();
            PersistentGameState.HeroInventoryItems = new Dictionary<HeroType, List<string>>();
            UnityEngine.Random.InitState(1);
            return Game.StartQuest(questName);
        }

        public static GameObject Hero(HeroType heroType)
        {
            return Object.FindObjectsOfType<HeroActor>().Single(hero => hero.HeroType == heroType).gameObject;
        }

        /// <summary>Gives every hero this many movement dice, so that a test's moves are always within reach.</summary>
        public static void MovementDice(int dice)
        {
            foreach (HeroMovementDice movementDice in Object.FindObjectsOfType<HeroMovementDice>())
            {
                Scene.Set(movementDice, "defaultMovementPoints", dice);
            }
        }

        /// <summary>A quest whose spell draft is done (the Wizard took Air, Earth and Fire, the Elf Water) and whose first turn has begun.</summary>
        public static Game Started(string questName = "TheMaze")
        {
            Game game = Quest(questName);
            game.Run("wait 5", "click airSpellsButton", "click waterSpellsButton", "wait 3");
            return game;
        }

        public static GameObject Piece(string name)
        {
            return Engine.SceneObjects.First(go => go.name == name);
        }

        /// <summary>The Dwarf, the Elf and the Wizard fall; the Barbarian plays on alone (its next turn has begun).</summary>
        public static void LoneBarbarian(Game game)
        {
            foreach (HeroType hero in new[] { HeroType.Dwarf, HeroType.Elf, HeroType.Wizard })
            {
                Hero(hero).GetComponent<HeroStats>().TakeDamage(10);
            }
            game.Run("click endTurnButton", "wait 3");
        }

        /// <summary>The hero strikes the monster down with eight attack dice it cannot defend against.</summary>
        public static void Kill(Game game, HeroType heroType, string monster)
        {
            GameObject enemy = Piece(monster);
            enemy.GetComponent<CharacterHealth>().ServerSetHealthInstant(1);
            com.ixvoto.gameplay.combat.HeroAttacker attacker = Hero(heroType).GetComponent<com.ixvoto.gameplay.combat.HeroAttacker>();
            attacker.StartCoroutine(attacker.RunServerAttackEnemyWorker(enemy, 8, 0));
            game.Run("wait 1", "click attackDisplay.rollButton", "wait 12", "click attackDisplay.closeButton");
        }

        /// <summary>The hero rolls, steps off the stairway and back on; returns the title of the message it gets.</summary>
        public static string StepBackOnStairway(Game game, string off, string back)
        {
            game.Run("click movementButton", "wait 2", $"cell {off}", "wait 2");
            return StepOnto(game, back);
        }

        /// <summary>The Barbarian, placed beside the stairway, rolls and steps onto it; returns the title of the message it gets.</summary>
        public static string BarbarianStepsOntoStairway(Game game)
        {
            Hero(HeroType.Barbarian).transform.position = new Vector3(11, 0, 8);
            game.Run("click movementButton", "wait 2");
            return StepOnto(game, "12 8");
        }

        /// <summary>The Barbarian, placed on the cell, searches for treasure and closes the message it gets.</summary>
        public static void BarbarianSearchesTreasureAt(Game game, Vector3 cell)
        {
            Hero(HeroType.Barbarian).transform.position = cell;
            game.Run("click searchForTreasureButton", "wait 2", "click messageBox.closeButton");
        }

        /// <summary>The hero (who has rolled, and left the stairway before) steps onto a cell; returns the title of the message it gets.</summary>
        public static string StepOnto(Game game, string cell)
        {
            game.Run($"cell {cell}", "wait 1");
            string title = game.Line("text messageTitleText");
            return title == null ? null : title.Substring("text messageTitleText: ".Length);
        }

        public static int Gold(HeroType hero)
        {
            return PersistentGameState.HeroGold.TryGetValue(hero, out int gold) ? gold : -1;
        }

        public static string Run(this Game game, params string[] commands)
        {
            return string.Concat(commands.Select(game.Execute));
        }

        public static string[] Screen(this Game game)
        {
            return game.Execute("screen").Split('\n');
        }

        public static string Line(this Game game, string start)
        {
            return game.Screen().FirstOrDefault(line => line.StartsWith(start));
        }
    }
}
