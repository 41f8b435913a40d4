/*
 * Copies the four parts of PersistentGameState into one JSON object and writes it to a fixed file
 * under the application's persistent data path; loading reads them back. Loading does nothing when
 * the file is missing, and it replaces any null dictionary with an empty one so later lookups need
 * no null checks.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using com.ixvoto.common.state;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.inventory;
using UnityEngine;

namespace com.ixvoto.gameplay.saving
{
    /// <summary>
    /// Saves the persistent game state to a file and loads it back.
    /// </summary>
    public static class StorageManager
    {
        private const string SaveFileName = "savegame.json";

        /// <summary>
        /// System.Text.Json maps public properties that have getters and setters, which is why
        /// these members are properties.
        /// </summary>
        private class SavedGame
        {
            public int LastCompletedQuestIndex { get; set; }
            public Dictionary<HeroType, Dictionary<EquipLocation, string>> HeroEquipment { get; set; }
            public Dictionary<HeroType, List<string>> HeroInventoryItems { get; set; }
            public Dictionary<HeroType, int> HeroGold { get; set; }
        }

        private static string SavePath => Path.Combine(Application.persistentDataPath, SaveFileName);

        public static void SaveGameState()
        {
            SavedGame saved = new SavedGame
            {
                LastCompletedQuestIndex = PersistentGameState.LastCompletedQuestIndex,
                HeroEquipment = PersistentGameState.HeroEquipment,
                HeroInventoryItems = PersistentGameState.HeroInventoryItems,
                HeroGold = PersistentGameState.HeroGold,
            };
            // Overwrites any earlier save in full.
            File.WriteAllText(SavePath, JsonSerializer.Serialize(saved));
        }

        public static void LoadGameState()
        {
            if (!File.Exists(SavePath))
            {
                return;
            }
            // Text that is not valid JSON makes Deserialize throw before any state has been
            // assigned, so the current state is left untouched.
            SavedGame saved = JsonSerializer.Deserialize<SavedGame>(File.ReadAllText(SavePath));
            // A quest index missing from the file is read as 0.
            PersistentGameState.LastCompletedQuestIndex = saved.LastCompletedQuestIndex;
            PersistentGameState.HeroEquipment = saved.HeroEquipment ?? new Dictionary<HeroType, Dictionary<EquipLocation, string>>();
            PersistentGameState.HeroInventoryItems = saved.HeroInventoryItems ?? new Dictionary<HeroType, List<string>>();
            PersistentGameState.HeroGold = saved.HeroGold ?? new Dictionary<HeroType, int>();
        }
    }
}
