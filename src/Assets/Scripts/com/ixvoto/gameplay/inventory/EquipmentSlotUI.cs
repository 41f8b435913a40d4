/*
 * Shows and changes one equip location of a hero's Equipment component through drag and drop.
 * SetHero binds the slot to a hero, moves the ClientEquipmentUpdated subscription to that hero and
 * redraws the icon. Drops that pass MaxAcceptable go to the hero through CmdAddItem, and drags out
 * go through CmdRemoveItem. Dragging in either direction is limited to inventory slots of the same
 * hero.
 */
using UnityEngine;
using com.ixvoto.gameplay.dragdrop;
using com.ixvoto.gameplay.characters;
using com.ixvoto.common.types;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// An equipment slot that can be dragged into and can display
    /// an item (say a weapon or shield). 
    /// </summary>
    public class EquipmentSlotUI : MonoBehaviour, IItemHolder, IDragContainer<InventoryItem>, IDragDestination<InventoryItem>, IDragSource<InventoryItem>
    {
        [SerializeField] InventoryItemIcon icon = null;
        [SerializeField] EquipLocation equipLocation = EquipLocation.Weapon;
        /// <summary>
        /// Stays null until SetHero runs; while it is null, the query and drag-check members return
        /// 0, null or false.
        /// </summary>
        Equipment currentHero = null;

        /// <summary>
        /// How many items can be dragged here?
        /// </summary>
        public int MaxAcceptable(InventoryItem item)
        {
            // Returns 1 only when every check passes: the slot is empty, the location matches, the
            // wizard flags allow this hero, and the client has authority.
            if (currentHero == null) return 0;
            HeroType heroType = currentHero.GetComponent<HeroActor>().HeroType;
            var isWizard = heroType == HeroType.Wizard;
            EquipableItem equipableItem = item as EquipableItem;
            if (equipableItem == null) return 0;
            if (equipableItem.GetAllowedEquipLocation() != equipLocation) return 0;
            if (GetItem() != null) return 0;
            if (isWizard && equipableItem.GetDisallowWizardUse()) return 0;
            if (!isWizard && equipableItem.GetOnlyAllowWizardUse()) return 0;
            if (currentHero == null) return 0;
            if (currentHero.hasAuthority == false) return 0;

            // Two-handed weapons and shields exclude each other. A two-handed weapon is refused
            // while the Shield slot holds anything. A shield is refused while the Weapon slot
            // holds a two-handed weapon.
            if (equipLocation == EquipLocation.Weapon)
            { 
                var weapon = item as WeaponItem;
                if (weapon == null) return 0;
                if (weapon.GetTwoHanded() && (currentHero.GetItemInSlot(EquipLocation.Shield) != null)) return 0;
            }
            if (equipLocation == EquipLocation.Shield)
            {
                var existingWeapon = currentHero.GetItemInSlot(EquipLocation.Weapon) as WeaponItem;
                if (existingWeapon != null)
                {
                    if (existingWeapon.GetTwoHanded()) return 0;
                }
            }
            return 1;
        }

        public void AddItems(InventoryItem item, int number)
        {
            // number is ignored and the item is sent by ID; the icon is not redrawn here but when
            // ClientEquipmentUpdated triggers RedrawUi.
            currentHero.CmdAddItem(equipLocation, item.GetItemID());
        }

        public InventoryItem GetItem()
        {
            if (currentHero == null) return null;
            return currentHero.GetItemInSlot(equipLocation);
        }

        public int GetNumber()
        {
            // The slot holds at most one item, so the count is only ever 1 or 0.
            if (GetItem() != null)
            {
                return 1;
            }
            return 0;
        }

        public void RemoveItems(int number)
        {
            // number is ignored and the whole slot is cleared; without authority over the hero
            // nothing happens.
            if (currentHero == null) return;
            if (!currentHero.hasAuthority) return;
            currentHero.CmdRemoveItem(equipLocation);
        }

        private void RedrawUi()
        {
            icon.SetItem(GetItem());
        }


        private void OnDestroy()
        {
            if (currentHero != null)
            {
                currentHero.ClientEquipmentUpdated -= RedrawUi;
            }
        }

        internal void SetHero(HeroActor hero)
        {
            // stop listening
            if (currentHero != null)
            {
                // Unsubscribing first keeps the previous hero's equipment updates from redrawing
                // this slot.
                currentHero.ClientEquipmentUpdated -= RedrawUi;
            }

            // just the equipment compoment from the hero instance.
            currentHero = hero.GetComponent<Equipment>();

            // listen if it's not null
            if (currentHero != null)
            {
                currentHero.ClientEquipmentUpdated += RedrawUi;
            }

            // Allow or disallow dragging from here if the component exists (this should
            // have been done already.
            var dragComponent = GetComponentInChildren<InventoryDragItem>(true);
            if (dragComponent != null)
            {
                // Dragging out of the slot is enabled only for a hero this client has authority
                // over.
                dragComponent.DraggingAllowed = hero.hasAuthority;
            }

            // Redraws at once so the icon shows the new hero's item before any update event
            // arrives.
            RedrawUi();
        }

        public bool AllowDragFrom(IDragSource<InventoryItem> source)
        {
            InventorySlotUI heroInventorySlot = source as InventorySlotUI;
            if (heroInventorySlot == null) return false;

            // Items may only come from an inventory slot of the hero this slot is bound to.
            if (currentHero == null) return false;

            // Wrong hero
            if (heroInventorySlot.GetHero() != currentHero.gameObject) return false;

            return true;
        }

        public bool AllowDragTo(IDragDestination<InventoryItem> destination)
        {
            // Mirrors AllowDragFrom: an equipped item can only go back to an inventory slot of the
            // same hero.
            InventorySlotUI heroInventorySlot = destination as InventorySlotUI;
            if (heroInventorySlot == null) return false;
            if (currentHero == null) return false;
            // Wrong hero
            if (heroInventorySlot.GetHero() != currentHero.gameObject) return false;

            return true;
        }
    }
}
