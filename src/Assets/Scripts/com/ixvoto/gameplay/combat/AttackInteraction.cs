/*
 * Makes an object clickable as an attack target for the hero whose turn it is.
 * ValidateSelectionAllowed finds the current player turn's hero through the TurnManager and
 * requires that this client has authority over its HeroController. It then applies the turn's
 * attack mode, an orc-only restriction and an optional weapon requirement, before the final
 * AttackLogic check. That validation caches the hero and controller in fields, which
 * ProcessClicked uses to issue the attack, so a click is expected to follow a successful
 * validation.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay.action;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.ui;
using Mirror;
using UnityEngine;
using static com.ixvoto.gameplay.turnmanagement.turnvalidators.CanAttackTurnValidator;

namespace com.ixvoto.gameplay.combat
{
    public class AttackInteraction : RaycastSelectable
    {
        /// <summary>
        /// When set, the hero must have a weapon with one fixed item ID equipped for this target to
        /// be selectable.
        /// </summary>
        [SerializeField]
        private bool spiritBladeAttackOnly;

        /// <summary>
        /// Filled in by ValidateSelectionAllowed and read later by ProcessClicked.
        /// </summary>
        private GameObject currentHero;
        private HeroController heroController;

        protected override bool ValidateSelectionAllowed()
        {
            currentHero = GetCurrentTurnHero();
            if (currentHero == null)
            {
                return false;
            }
            heroController = currentHero.GetComponent<HeroController>();
            // hasAuthority is Mirror's ownership flag, so only the client that owns the hero can
            // select targets for it.
            if (heroController == null || !heroController.hasAuthority)
            {
                return false;
            }
            HeroAttackAllowedMode attackMode = CanAttackTurnValidator.CanAttack(currentHero);
            if (attackMode == HeroAttackAllowedMode.None)
            {
                return false;
            }
            // Orcs mode accepts only targets under an EnemyActor of type Orc; any other allowed
            // mode skips this check.
            if (attackMode == HeroAttackAllowedMode.Orcs)
            {
                // Ensure the thing we are clicking on is an orc
                EnemyActor enemy = GetComponentInParent<EnemyActor>();
                if (enemy == null)
                {
                    return false;
                }
                if (enemy.EnemyType != EnemyType.Orc)
                {
                    return false;
                }
            }
            if (spiritBladeAttackOnly)
            {
                Equipment equipment = currentHero.GetComponent<Equipment>();
                if (equipment == null)
                {
                    return false;
                }
                WeaponItem weapon = equipment.GetItemInSlot(EquipLocation.Weapon) as WeaponItem;
                // The as-cast gives null for an empty slot or a non-weapon item, so both fail here
                // as well.
                if (weapon == null || weapon.GetItemID() != "57439fd6-e7c0-4790-b0e7-9b7e53d6293e")
                {
                    return false;
                }
            }

            // Checked last: AttackLogic must allow this hero to attack this target, the hero must
            // not be busy, and attack must be selected.
            return AttackLogic.CanHeroAttack(currentHero, gameObject) && !heroController.Busy && heroController.AttackSelected;
        }

        protected override void ProcessClicked()
        {
            heroController.AttackEnemy(gameObject);
        }

        private GameObject GetCurrentTurnHero()
        {
            // Searches the scene on every validation and returns null when there is no TurnManager
            // or the turn is not a player's turn.
            TurnManager turnManager = FindObjectOfType<TurnManager>();
            if (turnManager == null)
            {
                return null;
            }
            TurnManager.GameTurn turn = turnManager.CurrentTurn;
            if (!turn.IsPlayerTurn)
            {
                return null;
            }
            return turn.HeroGameObject;
        }
    }
}
