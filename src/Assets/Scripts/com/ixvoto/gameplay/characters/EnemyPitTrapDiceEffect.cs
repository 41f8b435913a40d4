/*
 * Lowers an enemy's attack and defend dice by one while the enemy stands on a pit trap that has
 * been triggered. It acts only in the add/subtract phase of both dice calculations.
 */
using com.ixvoto.gameplay.traps;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyPitTrapDiceEffect : NetworkBehaviour, IEnemyAttackDiceModifier, IEnemyDefendDiceModifier
    {
        public int GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy)
        {
            // Not the phase to update
            if (updatePhase != EnemyAttackDice.ATTACK_DICE_MODIFIER_PHASE_ADDSUB)
            {
                return currentDice;
            }

            // Never reduces below one die: a count of 0 or 1 is returned as is, while 2 becomes 1.
            if (currentDice < 2)
            {
                return currentDice;
            }

            // Only the enemy's position matters here; the hero argument is not read.
            if (enemy == null)
            {
                return currentDice;
            }

            if (!IsOnPitTrap(enemy))
            {
                return currentDice;
            }

            return currentDice - 1;
        }

        public int GetModifiedDefendDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy)
        {
            // Not the phase to update
            if (updatePhase != EnemyDefendDice.DEFEND_DICE_MODIFIER_PHASE_ADDSUB)
            {
                return currentDice;
            }

            if (currentDice < 2)
            {
                return currentDice;
            }

            if (enemy == null)
            {
                return currentDice;
            }

            if (!IsOnPitTrap(enemy))
            {
                return currentDice;
            }

            return currentDice - 1;
        }

        /// <summary>
        /// Rounds the enemy's position to a grid cell and asks CollisionTest for a collider there
        /// matching "Pit Trap". It then looks up PitTrap on that collider or its parents and
        /// reports whether it is triggered; any missing piece yields false.
        /// </summary>
        private bool IsOnPitTrap(GameObject enemy)
        {
            Collider trapCollider;
            if (!CollisionTest.CellContains(Vector3Int.RoundToInt(enemy.transform.position), "Pit Trap", out trapCollider))
            {
                return false;
            }

            PitTrap pitTrap = trapCollider.GetComponentInParent<PitTrap>();
            if (pitTrap == null)
            {
                return false;
            }
            return pitTrap.GetIsTriggered();
        }
    }
}
