using System.Collections.Generic;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.saving;

namespace com.ixvoto.common.state
{
    /// <summary>
    /// What the heroes keep between quests: their gold, equipment and items, and the last quest completed.
    /// It is read from the saved game the first time it is used.
    /// </summary>
    public static class PersistentGameState
    {
        static PersistentGameState()
        {
            StorageManager.LoadGameState();
        }

        public static int LastCompletedQuestIndex { get; set; } = -1;

        public static Dictionary<HeroType, Dictionary<EquipLocation, string>> HeroEquipment { get; set; } = new Dictionary<HeroType, Dictionary<EquipLocation, string>>();

        public static Dictionary<HeroType, List<string>> HeroInventoryItems { get; set; } = new Dictionary<HeroType, List<string>>();

        public static Dictionary<HeroType, int> HeroGold { get; set; } = new Dictionary<HeroType, int>();
    }
}
