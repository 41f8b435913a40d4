/*
 * Weapon asset data: attack dice, attack type and whether both hands are needed. Equipment reads
 * GetAttackDice to replace a hero's attack dice while this weapon is equipped.
 */
using com.ixvoto.common.types;
using UnityEngine;

namespace com.ixvoto.gameplay.inventory
{
    /// <summary>
    /// A weapon: it sets the attack dice of the hero holding it.
    /// </summary>
    [CreateAssetMenu(menuName = "HeroQuest/Inventory/Weapon Item")]
    public class WeaponItem : EquipableItem
    {
        /// <summary>
        /// This count replaces the hero's attack dice rather than adding to them.
        /// </summary>
        [Tooltip("Number of attack dice rolled with this weapon.")]
        [SerializeField] private int attackDice;
        [Tooltip("How this weapon may reach an enemy.")]
        [SerializeField] private AttackTypes attackType;
        [Tooltip("Does this weapon need both hands (no shield)?")]
        [SerializeField] private bool twoHanded;

        public int GetAttackDice()
        {
            return attackDice;
        }

        public AttackTypes GetAttackType()
        {
            return attackType;
        }

        public bool GetTwoHanded()
        {
            return twoHanded;
        }
    }
}
