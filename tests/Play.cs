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
