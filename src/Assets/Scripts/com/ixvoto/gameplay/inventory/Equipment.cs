/*
 * Keeps a hero's equipped item IDs per slot in a synced dictionary that is written only on the
 * server. At server start it is filled from the saved equipment of the hero's type. Clients change
 * it through commands that resolve each ID back to an item asset, and every change raises
 * ClientEquipmentUpdated. As a dice modifier it acts only in the equipment phase: the weapon slot
 * replaces the attack dice, and all equipped items add their movement adjustments.
 */
using System;
using System.Collections.Generic;
using com.ixvoto.common.state;
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// The items a hero has equipped, one per location. A weapon sets the hero's attack dice, and each
    /// item may change the hero's movement dice.
    /// </summary>
    public class Equipment : NetworkBehaviour, IHeroAttackDiceModifier, IHeroMovementDiceModifier
    {
        /// <summary>
        /// Holds item IDs rather than assets so the dictionary can be synced; readers turn them
        /// back into items with InventoryItem.GetFromID.
        /// </summary>
        private readonly SyncDictionary<EquipLocation, string> equippedItems = new SyncDictionary<EquipLocation, string>();

        public event Action ClientEquipmentUpdated;

        private void OnEnable()
        {
            // The subscription follows the component's enabled state, so a disabled component
            // raises no update events.
            equippedItems.Callback += EquipmentChanged;
        }

        private void OnDisable()
        {
            equippedItems.Callback -= EquipmentChanged;
        }

        public override void OnStartServer()
        {
            HeroActor hero = GetComponent<HeroActor>();
            // A hero with no saved equipment, or a GameObject without a HeroActor, starts with an
            // empty dictionary.
            if (hero != null && PersistentGameState.HeroEquipment.TryGetValue(hero.HeroType, out Dictionary<EquipLocation, string> savedItems))
            {
                foreach (KeyValuePair<EquipLocation, string> item in savedItems)
                {
                    equippedItems[item.Key] = item.Value;
                }
            }
        }

        public EquipableItem GetItemInSlot(EquipLocation equipLocation)
        {
            if (!equippedItems.TryGetValue(equipLocation, out string itemID))
            {
                return null;
            }
            // An ID that no longer matches an equipable asset gives null, the same result as an
            // empty slot.
            return InventoryItem.GetFromID(itemID) as EquipableItem;
        }

        public Dictionary<EquipLocation, EquipableItem> GetAllItems()
        {
            Dictionary<EquipLocation, EquipableItem> items = new Dictionary<EquipLocation, EquipableItem>();
            foreach (KeyValuePair<EquipLocation, string> item in equippedItems)
            {
                // An ID that does not resolve still gets an entry, with a null value, so callers
                // must check for null as GetModifiedMovementDice does.
                items[item.Key] = InventoryItem.GetFromID(item.Value) as EquipableItem;
            }
            return items;
        }

        [Server]
        public void AddItem(EquipLocation slot, EquipableItem item)
        {
            equippedItems[slot] = item.GetItemID();
        }

        [Server]
        public void RemoveItem(EquipLocation slot)
        {
            equippedItems.Remove(slot);
        }

        [Command]
        public void CmdAddItem(EquipLocation slot, string itemID)
        {
            // A client-sent ID that is unknown, or that belongs to an item that is not equipable,
            // is ignored.
            if (InventoryItem.GetFromID(itemID) is EquipableItem item)
            {
                AddItem(slot, item);
            }
        }

        [Command]
        public void CmdRemoveItem(EquipLocation slot)
        {
            RemoveItem(slot);
        }

        private void EquipmentChanged(SyncDictionary<EquipLocation, string>.Operation op, EquipLocation slot, string itemID)
        {
            ClientEquipmentUpdated?.Invoke();
        }

        public int GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = false;
            isDebuffed = false;
            // Replaces the dice rather than adding to them: a 3-dice weapon gives 3 whatever
            // currentDice was, and with no weapon currentDice passes through unchanged. Neither
            // buff nor debuff is ever reported.
            if (updatePhase == HeroAttackDice.ATTACK_DICE_MODIFIER_PHASE_EQUIPMENT && GetItemInSlot(EquipLocation.Weapon) is WeaponItem weapon)
            {
                return weapon.GetAttackDice();
            }
            return currentDice;
        }

        public int GetModifiedMovementDice(int updatePhase, int currentDice, GameObject hero)
        {
            if (updatePhase != HeroMovementDice.MOVEMENT_DICE_MODIFIER_PHASE_EQUIPMENT)
            {
                return currentDice;
            }
            foreach (EquipableItem item in GetAllItems().Values)
            {
                // Adjustments add up across slots: a base of 2 with items giving +1 and -1 stays
                // at 2.
                currentDice += item == null ? 0 : item.GetMovementDiceAdjustment();
            }
            return currentDice;
        }
    }
}
