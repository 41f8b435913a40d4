/*
 * Item asset whose only extra data is a designer-set GenericItemType, returned by GetItemType.
 */
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    [CreateAssetMenu(menuName = "HeroQuest/Inventory/Generic Item")]
    public class GenericItem : InventoryItem
    {
        [Tooltip("Type of item.")]
        [SerializeField] GenericItemType itemType;

        public GenericItemType GetItemType()
        {
            return itemType;
        }
    }
}
