/*
 * Highlights this enemy while the cursor's raycast is on it during the local player's turn, and on
 * a left click asks the hero's controller to attack it. Each call to HandleRaycast runs
 * ProcessEnemySelection, which checks the turn, authority, the attack turn validator, attack logic
 * and the controller's busy and attack-selected flags, then either attacks or tints the mesh. A
 * call that succeeds stores the current frame number. LateUpdate compares that number with the
 * current frame and removes the tint once a frame passes with no successful call.
 */
using com.ixvoto.gameplay.crosshair;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class AttackInteraction : NetworkBehaviour, IRaycastable
    {
        [SerializeField]
        private Color highlightColor;

        private Color defaultColor;
        /// <summary>
        /// Guards SelectEnemy so a second call cannot copy highlightColor into defaultColor, and
        /// lets UnselectEnemy skip when nothing was tinted.
        /// </summary>
        private bool enemyIsSelected = false;

        private bool inSelection = false;
        /// <summary>
        /// Frame number of the last successful ProcessEnemySelection; compared with Time.frameCount
        /// in LateUpdate.
        /// </summary>
        private int selectionTick;

        private void LateUpdate()
        {
            if (!inSelection)
            {
                return;
            }

            // No successful selection happened earlier in this frame, so the cursor has left the
            // enemy or a check failed; drop the tint and stop checking.
            if (Time.frameCount != selectionTick)
            {
                UnselectEnemy();
                inSelection = false;
            }
        }


        /// <summary>
        /// Returns true only when this enemy took the hover or click; a disabled component reports
        /// false and leaves the selection to expire in LateUpdate.
        /// </summary>
        public bool HandleRaycast()
        {
            if (!enabled)
            {
                return false;
            }

            return ProcessEnemySelection();
        }

        [Client]
        private bool ProcessEnemySelection()
        {
            var currentTurnHero = GetCurrentTurnHero();
            if (currentTurnHero == null)
            {
                // Not players turn;
                return false;
            }

            var currentTurnHeroController = currentTurnHero.GetComponent<HeroController>();
            // Only the client that owns the current hero may highlight or attack; other clients
            // see no change.
            if (currentTurnHeroController == null || !currentTurnHeroController.hasAuthority)
            {
                return false;
            }

            if (!CanAttackTurnValidator.CanAttack(currentTurnHero))
            {
                return false;
            }

            var currentTurnHeroActor = currentTurnHero.GetComponentInParent<HeroActor>();
            var enemyActor = GetComponent<EnemyActor>();
            var canAttack = AttackLogic.CanHeroAttack(currentTurnHeroActor, enemyActor);
            // The hero must be in range by AttackLogic, idle, and in attack mode before a hover or
            // click does anything.
            if (!canAttack || currentTurnHeroController.Busy || !currentTurnHeroController.AttackSelected)
            {
                return false;
            }

            // A click attacks without tinting; inSelection is still set below, and the later
            // UnselectEnemy call does nothing because enemyIsSelected stayed false.
            if (Input.GetMouseButtonDown(0))
            {
                currentTurnHeroController.AttackEnemy(enemyActor);
            }
            else
            {
                SelectEnemy();
            }

            inSelection = true;
            selectionTick = Time.frameCount;

            return true;
        }

        private GameObject GetCurrentTurnHero()
        {
            var turnManager = FindObjectOfType<TurnManager>();
            if (turnManager == null)
            {
                return null;
            }

            var currentTurn = turnManager.CurrentTurn;
            // On an enemy turn there is no hero to act for, so null is returned and selection
            // fails.
            if (!currentTurn.IsPlayerTurn)
            {
                return null;
            }

            return currentTurn.HeroGameObject;
        }

        [Client]
        private void UnselectEnemy()
        {
            if (!enemyIsSelected)
            {
                return;
            }

            var meshRenderer = GetMeshRenderer();
            if (meshRenderer == null)
            {
                return;
            }

            enemyIsSelected = false;
            // Restores the colour captured by SelectEnemy.
            meshRenderer.material.color = defaultColor;
        }

        [Client]
        private void SelectEnemy()
        {
            if (enemyIsSelected)
            {
                return;
            }

            var meshRenderer = GetMeshRenderer();
            if (meshRenderer == null)
            {
                return;
            }

            enemyIsSelected = true;
            // The original colour is saved before it is overwritten so UnselectEnemy can put it
            // back.
            defaultColor = meshRenderer.material.color;
            meshRenderer.material.color = highlightColor;
        }

        [Client]
        private MeshRenderer GetMeshRenderer()
        {
            return GetComponentInChildren<MeshRenderer>();
        }
    }
}
