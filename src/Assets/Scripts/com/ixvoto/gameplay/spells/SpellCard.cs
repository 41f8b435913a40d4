/*
 * A ScriptableObject asset that describes one spell card: its title, image, description, family,
 * allowed targets and effect. Each asset carries a string ID that is filled with a new GUID when
 * the asset is serialized while blank. A static cache maps every SpellCard asset found under
 * Resources to its ID. GetAllItems or GetFromID builds the cache on first use, and both read from
 * it afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    [CreateAssetMenu(menuName = "HeroQuest/Spells/Spell Card")]
    public class SpellCard : ScriptableObject, ISerializationCallbackReceiver
    {
        [Tooltip("Auto-generated UUID for saving/loading. Clear this field if you want to generate a new one.")]
        [SerializeField] private string itemId;

        [Tooltip("The title text to be used on the UI")]
        [SerializeField] private string titleText;

        [TextArea]
        [Tooltip("Treasure description to be displayed in UI.")]
        [SerializeField] private string description;

        [Tooltip("The UI iamge to represent spell in the display")]
        [SerializeField] private Sprite spellImage;

        [Tooltip("The family this spell belongs to")]
        [SerializeField] private SpellFamily spellFamily;
        [Tooltip("The allowed target types for this spell")]
        [SerializeField] private SpellTargets[] spellTargets;
        [Tooltip("The effects of this spell")]
        [SerializeField] private SpellEffects spellEffect;

        /// <summary>
        /// The ID of the Fear spell card, so code can fetch that card through GetFromID.
        /// </summary>
        public const string FearSpellCardId = "1ae0742a-8c99-440a-99e0-63b60c938b5c";

        /// <summary>
        /// One cache is shared by all cards. Once it is non-null it is never rebuilt, so later
        /// lookups reuse the first load.
        /// </summary>
        private static Dictionary<string, SpellCard> itemLookupCache;

        /// <summary>
        /// This is an iterator, so the cache is built on the first MoveNext rather than when the
        /// method is called. Cards come out in dictionary enumeration order.
        /// </summary>
        public static IEnumerable<SpellCard> GetAllItems()
        {
            if (itemLookupCache == null)
            {
                InitializeItemCache();
            }

            foreach (var pair in itemLookupCache)
            {
                yield return pair.Value;
            }
        }
		
        public static SpellCard GetFromID(string itemIdent)
        {
            if (itemLookupCache == null)
            {
                InitializeItemCache();
            }

            // The null check comes first because Dictionary.ContainsKey throws on a null key. An
            // unknown ID returns null rather than throwing.
            if (itemIdent == null || !itemLookupCache.ContainsKey(itemIdent))
            {
                return null;
            }
            return itemLookupCache[itemIdent];
        }

        private static void InitializeItemCache()
        {
            itemLookupCache = new Dictionary<string, SpellCard>();
            // An empty path loads every SpellCard asset from all Resources folders.
            var loadedItems = Resources.LoadAll<SpellCard>("");
            foreach (var item in loadedItems)
            {
                // On a duplicate ID the first loaded asset is kept and each later one is logged
                // and skipped.
                if (itemLookupCache.ContainsKey(item.itemId))
                {
                    Debug.LogError($"Looks like there's a duplicate SpellCard ID for objects {itemLookupCache[item.itemId]} and {item}");
                    continue;
                }

                itemLookupCache[item.itemId] = item;
            }
        }
		
        public string GetItemId()
        {
            return itemId;
        }
		
        public string GetTitleText()
        {
            return titleText;
        }

        public Sprite GetSpellImage()
        {
            return spellImage;
        }

        public string GetDescription()
        {
            return description;
        }

        public SpellFamily GetSpellFamily()
        {
            return spellFamily;
        }

        public SpellTargets[] GetSpellTargets()
        {
            return spellTargets;
        }

        public SpellEffects GetSpellEffect()
        {
            return spellEffect;
        }

        /// <summary>
        /// Nothing needs to happen after loading, but the interface requires both callbacks.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
        }

        /// <summary>
        /// This runs whenever Unity serializes the asset, so a blank ID is replaced with a fresh
        /// GUID string before the asset is saved.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // Generate and save a new UUID if this is blank.
            if (string.IsNullOrWhiteSpace(itemId))
            {
                itemId = Guid.NewGuid().ToString();
            }
        }
    }
}
