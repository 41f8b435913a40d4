/*
 * Answers two questions for enemy turns: whether AttackLogic allows a melee attack from the
 * enemy's cell, and whether the closest hero's path fits within the enemy's computed movement
 * steps.
 */
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.movement;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyController : NetworkBehaviour
    {
        // Are we standing front/left/back/right of a hero?
        public bool CanAttackAHero()
        {
            // Rounds the world position to a grid cell so the check works on integer coordinates.
            Vector3Int curPosition = Vector3Int.RoundToInt(transform.position);
            return CanAttackAHero(curPosition);
        }

        public bool CanAttackAHero(Vector3Int curPosition)
        {
            GameObject adjacentHero;
            return AttackLogic.IsAllowedEnemyMeleAttack(curPosition, out adjacentHero);
        }

        // Are we within the path limit to a hero?
        public bool HeroInAttackRange()
        {
            // Get Enemy movement steps
            int maxPathWithinReach = 0;
            var enemyMovementSteps = GetComponent<EnemyMovementSteps>();
            if (enemyMovementSteps != null)
            {
                maxPathWithinReach = enemyMovementSteps.CalculateMovementSteps();
            }

            var pathToHero = BFSearch.GetPathToClosestHero(this);
            if (pathToHero == null)
            {
                // No path to any hero means no hero is in range.
                return false;
            }

            var pathSteps = pathToHero.Length;
            return (pathSteps <= maxPathWithinReach);
        }
    }
}
