/*
 * Holds designer-set equip rules for an item asset: the slot it fits, the wizard-only and
 * wizard-banned flags, and a movement dice adjustment, each returned by a plain getter.
 * EquipmentSlotUI.MaxAcceptable reads the location and both wizard flags to decide whether a drop
 * is allowed.
 */
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// An item that can be equipped by a hero. 
    /// </summary>
    [CreateAssetMenu(menuName = "HeroQuest/Inventory/Equipable Item")]
    public class EquipableItem : InventoryItem
    {
        [Tooltip("Where are we allowed to put this item.")]
        [SerializeField] private EquipLocation allowedEquipLocation;
        [Tooltip ("Is the wizard's use of this item disallowed?")]
        [SerializeField] bool disallowWizardUse;
        /// <summary>
        /// When true, EquipmentSlotUI refuses the item for any hero whose HeroType is not Wizard.
        /// </summary>
        [Tooltip("Can non-wizard users use")]
        [SerializeField] bool onlyAllowWizardUse;
        [Tooltip("Movement Dice adjustment while wearing?")]
        [SerializeField] int movementDiceAdjustment;

        public EquipLocation GetAllowedEquipLocation()
        {
            return allowedEquipLocation;
        }

        public int GetMovementDiceAdjustment()
        {
            return movementDiceAdjustment;
        }

        public bool GetDisallowWizardUse()
        {
            return disallowWizardUse;
        }

        public bool GetOnlyAllowWizardUse()
        {
            return onlyAllowWizardUse;
        }
    }
}
