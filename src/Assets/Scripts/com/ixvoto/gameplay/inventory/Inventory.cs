/*
 * Keeps the items a hero carries as a network-synced list of item IDs. On start the server fills
 * the list from the saved game state and then changes it through AddItem and RemoveItem; clients
 * ask for changes through the two commands. Each change raises ClientInventoryUpdated, and readers
 * get items back by looking up each ID again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.common.state;
using com.ixvoto.gameplay.characters;
using Mirror;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// The items a hero carries (not those it has equipped).
    /// </summary>
    public class Inventory : NetworkBehaviour
    {
        /// <summary>
        /// Duplicate IDs are allowed, so each entry stands for one carried copy.
        /// </summary>
        private readonly SyncList<string> itemIDs = new SyncList<string>();

        public event Action ClientInventoryUpdated;

        private void OnEnable()
        {
            // Subscribed on enable and dropped on disable, so a disabled inventory raises no
            // update events.
            itemIDs.Callback += ItemsChanged;
        }

        private void OnDisable()
        {
            itemIDs.Callback -= ItemsChanged;
        }

        public override void OnStartServer()
        {
            HeroActor hero = GetComponent<HeroActor>();
            if (hero != null && PersistentGameState.HeroInventoryItems.TryGetValue(hero.HeroType, out List<string> savedItems))
            {
                foreach (string itemID in savedItems)
                {
                    AddItem(InventoryItem.GetFromID(itemID));
                }
            }
        }

        [Server]
        public void AddItem(InventoryItem item)
        {
            if (item != null)
            {
                itemIDs.Add(item.GetItemID());
            }
        }

        [Server]
        public void RemoveItem(InventoryItem item)
        {
            if (item != null)
            {
                // Removes only the first matching ID, so each call takes away one copy.
                itemIDs.Remove(item.GetItemID());
            }
        }

        [Command]
        public void CmdAddItem(string itemID)
        {
            // The client sends only an ID; if the lookup gives null, AddItem ignores it.
            AddItem(InventoryItem.GetFromID(itemID));
        }

        [Command]
        public void CmdRemoveItem(string itemID)
        {
            RemoveItem(InventoryItem.GetFromID(itemID));
        }

        public IEnumerable<InventoryItem> GetAllItems()
        {
            // Builds a fresh list in sync-list order, so an index into it matches the position of
            // its ID.
            return itemIDs.Select(InventoryItem.GetFromID).ToList();
        }

        private void ItemsChanged(SyncList<string>.Operation op, int index, string oldItem, string newItem)
        {
            ClientInventoryUpdated?.Invoke();
        }
    }
}
