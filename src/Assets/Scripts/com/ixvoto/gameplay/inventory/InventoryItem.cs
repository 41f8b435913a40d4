/*
 * Base for item assets that carry a stable ID, a display name and an icon. Whenever an item with a
 * blank ID is serialized, the ID is filled with a new GUID. GetFromID resolves IDs by loading
 * every InventoryItem under Resources once into a static lookup shared by all callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// An item a hero can carry. Each item is an asset under Resources, found by its ID.
    /// </summary>
    public abstract class InventoryItem : ScriptableObject, ISerializationCallbackReceiver
    {
        [Tooltip("Auto-generated UUID for saving/loading. Clear this field if you want to generate a new one.")]
        [SerializeField] private string itemID;
        [Tooltip("Item name to be displayed in UI.")]
        [SerializeField] private string displayName;
        [Tooltip("The UI icon to represent this item in the inventory.")]
        [SerializeField] private Sprite icon;

        /// <summary>
        /// Built on the first GetFromID call and never refreshed, so items that appear afterwards
        /// are not found.
        /// </summary>
        private static Dictionary<string, InventoryItem> itemLookupCache;

        public static InventoryItem GetFromID(string itemID)
        {
            if (itemLookupCache == null)
            {
                itemLookupCache = new Dictionary<string, InventoryItem>();
                foreach (InventoryItem item in Resources.LoadAll<InventoryItem>(""))
                {
                    // When IDs collide, the first item loaded wins; each later one is logged and
                    // skipped.
                    if (itemLookupCache.ContainsKey(item.itemID))
                    {
                        Debug.LogError($"Looks like there's a duplicate InventoryItem ID for objects {itemLookupCache[item.itemID]} and {item}");
                        continue;
                    }
                    itemLookupCache[item.itemID] = item;
                }
            }

            // A null ID is checked first because Dictionary.ContainsKey throws on a null key.
            if (itemID == null || !itemLookupCache.ContainsKey(itemID))
            {
                return null;
            }
            return itemLookupCache[itemID];
        }

        public string GetItemID()
        {
            return itemID;
        }

        public string GetDisplayName()
        {
            return displayName;
        }

        public Sprite GetIcon()
        {
            return icon;
        }

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // Generate and save a new UUID if this is blank.
            if (string.IsNullOrWhiteSpace(itemID))
            {
                // Once the ID is set and saved it stays fixed, which lets stored equipment IDs
                // find the same item again.
                itemID = Guid.NewGuid().ToString();
            }
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
        }
    }
}
