using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// An item used up when a hero consumes it (potions and the like).
    /// </summary>
    [CreateAssetMenu(menuName = "HeroQuest/Inventory/Consumable Item")]
    public class ConsumableItem : InventoryItem
    {
        [Tooltip("Type of item.")]
        [SerializeField] private ConsumableItemType itemType;

        public ConsumableItemType GetItemType()
        {
            return itemType;
        }
    }
}
