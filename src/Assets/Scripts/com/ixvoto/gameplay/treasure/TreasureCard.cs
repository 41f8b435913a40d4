/*
 * Defines treasure card assets and a static registry that finds them by string id. The first call
 * to GetAllItems or GetFromID loads every TreasureCard found under Resources folders into a shared
 * dictionary keyed by itemId. It keeps that dictionary afterwards, and nothing here rebuilds it.
 * An asset gets a random GUID as its id when it is serialized with a blank id, so saved assets
 * carry a key. The remaining members only expose the inspector values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.treasure
{
    [CreateAssetMenu(menuName="HeroQuest/Treasure/Treasure Card")]
    public class TreasureCard : ScriptableObject, ISerializationCallbackReceiver
    {
        [Tooltip("Auto-generated UUID for saving/loading. Clear this field if you want to generate a new one.")]
        [SerializeField] private string itemId;

        [Tooltip("Should this treasure be returned to the deck after drawing")]
        [SerializeField] private bool returnToDeck = true;

        [Tooltip("The title text to be used on the UI")]
        [SerializeField] private string titleText;

        [Tooltip("Treasure description to be displayed in UI.")]
        [SerializeField] [TextArea] private string description;

        [Tooltip("The UI iamge to represent treasure in the display")]
        [SerializeField] private Sprite treasureImage;

        [Tooltip("Quantity of this card in the standard deck")]
        [SerializeField] private int cardQuantity = 1;

        [Tooltip("Amount of gold to grant for this draw")]
        [SerializeField] private int goldGranted;

        [Tooltip("Amount of damage to receive for this draw")]
        [SerializeField] private int damageReceive;

        [Tooltip("Should the character lose his turn after drawing this card")]
        [SerializeField] private bool loseTurn;

        [Tooltip("Item to grant this character upon draw")]
        [SerializeField] private string inventoryItemId;

        [Tooltip("Wandering Monster logic trigger")]
        [SerializeField] private bool isWanderingMonster;

        /// <summary>
        /// Null until first use; holds only the first card seen for each id.
        /// </summary>
        private static Dictionary<string, TreasureCard> treasureLookupCache;

        public static IEnumerable<TreasureCard> GetAllItems()
        {
            if (treasureLookupCache == null)
            {
                InitializeTreasureLookup();
            }

            // The method is an iterator, so the cache is built when the caller starts iterating,
            // not when GetAllItems is called.
            foreach (KeyValuePair<string, TreasureCard> kvp in treasureLookupCache)
            {
                yield return kvp.Value;
            }
        }

        public static TreasureCard GetFromID(string itemIdent)
        {
            if (treasureLookupCache == null)
            {
                InitializeTreasureLookup();
            }

            // A null id is checked first because Dictionary.ContainsKey throws on a null key.
            // Unknown ids also return null rather than throwing.
            if (itemIdent == null || !treasureLookupCache.ContainsKey(itemIdent))
            {
                return null;
            }

            return treasureLookupCache[itemIdent];
        }

        private static void InitializeTreasureLookup()
        {
            treasureLookupCache = new Dictionary<string, TreasureCard>();

            // An empty path loads assets of this type from every Resources folder in the build.
            TreasureCard[] treasureCards = Resources.LoadAll<TreasureCard>("");

            foreach (TreasureCard card in treasureCards)
            {
                // When two cards share an id, the earlier card stays registered and the later one
                // is only logged, so lookups for that id return the first card loaded.
                if (treasureLookupCache.ContainsKey(card.itemId))
                {
                    Debug.LogError(string.Format("Looks like there's a duplicate TrasureCard ID for objects {0} and {1}", treasureLookupCache[card.itemId], card));
                }
                else
                {
                    treasureLookupCache[card.itemId] = card;
                }
            }
        }

        public string GetDescription()
        {
            return description;
        }
        public Sprite GetTreasureImage()
        {
            return treasureImage;
        }

        public string GetTitleText()
        {
            return titleText;
        }

        public string GetItemId()
        {
            return itemId;
        }

        public bool GetReturnToDeck()
        {
            return returnToDeck;
        }

        public int GetGoldGranted()
        {
            return goldGranted;
        }

        public int GetDamageReceive()
        {
            return damageReceive;
        }

        public string GetInventoryItemId()
        {
            return inventoryItemId;
        }

        public bool GetIsWanderingMonster()
        {
            return isWanderingMonster;
        }

        public bool GetLoseTurn()
        {
            return loseTurn;
        }

        public int GetCardQuantity()
        {
            return cardQuantity;
        }

        /// <summary>
        /// Runs before Unity writes the asset. A null, empty or whitespace id is replaced by a
        /// fresh GUID string, and an existing id is kept so saved references stay valid. Clearing
        /// the field in the inspector therefore yields a new id the next time the asset is
        /// serialized.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            if (string.IsNullOrWhiteSpace(itemId))
            {
                itemId = Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// Nothing needs restoring after load; the empty body only completes the interface.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
        }
    }
}
