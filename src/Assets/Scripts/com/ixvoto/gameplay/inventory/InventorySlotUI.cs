using System.Linq;
using com.ixvoto.gameplay.dragdrop;
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// One place in a hero's inventory panel: it shows the item at its index and takes items dropped on it.
    /// </summary>
    public class InventorySlotUI : MonoBehaviour, IItemHolder, IDragContainer<InventoryItem>
    {
        [SerializeField] private InventoryItemIcon icon;

        private Inventory inventory;
        private int index;

        /// <summary>
        /// The slot shows whatever item sits at slotIndex in the hero's list, so slot order follows
        /// list order.
        /// </summary>
        internal void Setup(Inventory heroInventory, int slotIndex)
        {
            inventory = heroInventory;
            index = slotIndex;
            icon.SetItem(GetItem());
            // Only the hero's owner may drag from this slot.
            GetComponentInChildren<InventoryDragItem>(true).DraggingAllowed = inventory.hasAuthority;
        }

        public GameObject GetHero()
        {
            return inventory == null ? null : inventory.gameObject;
        }

        public InventoryItem GetItem()
        {
            // ElementAtOrDefault gives null past the end, so slots beyond the item count show as
            // empty.
            return inventory == null ? null : inventory.GetAllItems().ElementAtOrDefault(index);
        }

        public int GetNumber()
        {
            return GetItem() == null ? 0 : 1;
        }

        public void RemoveItems(int number)
        {
            inventory.CmdRemoveItem(GetItem().GetItemID());
        }

        public int MaxAcceptable(InventoryItem item)
        {
            // Any item is accepted, one at a time, but only on the owning client.
            return inventory != null && inventory.hasAuthority ? 1 : 0;
        }

        public void AddItems(InventoryItem item, int number)
        {
            inventory.CmdAddItem(item.GetItemID());
        }

        public bool AllowDragFrom(IDragSource<InventoryItem> source)
        {
            return true;
        }

        // Items move between a hero's own slots, or to its equipment and consume slots.
        public bool AllowDragTo(IDragDestination<InventoryItem> destination)
        {
            return !(destination is InventorySlotUI other) || other.GetHero() == GetHero();
        }
    }
}
