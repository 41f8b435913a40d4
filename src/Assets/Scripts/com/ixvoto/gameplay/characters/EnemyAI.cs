using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.movement;
using com.ixvoto.gameplay.map;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// A monster's turn: it attacks a hero beside it, or moves as far as its movement allows toward the best
    /// cell to attack a hero from (as EnemyMovementCalculator values the cells) and attacks if it gets there.
    /// Monsters that can attack at once act first, then those that can reach a hero this turn.
    /// </summary>
    public class EnemyAI : NetworkBehaviour, IEnemyAIComponent
    {
        public ActionDistance RequiredActionDistance => ActionDistance.Mele;

        public virtual float CalculateActionRating()
        {
            EnemyController controller = GetComponent<EnemyController>();
            if (controller == null)
            {
                return 0f;
            }
            if (controller.CanAttackAHero())
            {
                return 2f;
            }
            return controller.HeroInAttackRange() ? 1f : 0f;
        }

        [Server]
        public virtual IEnumerator ProcessEnemyTurn()
        {
            EnemyActor enemy = GetComponent<EnemyActor>();
            if (!AttackLogic.IsAllowedEnemyMeleAttack(Cell(), out _))
            {
                Queue<Vector3Int> path = GetMovementPath(enemy);
                if (path.Count > 0)
                {
                    yield return StartCoroutine(GetComponent<CharacterMover>().ProcessMove(path));
                }
            }

            if (AttackLogic.IsAllowedEnemyMeleAttack(Cell(), out GameObject hero))
            {
                yield return StartCoroutine(GetComponent<EnemyAttacker>().AttackHero(hero.GetComponent<HeroActor>()));
            }
        }

        private Queue<Vector3Int> GetMovementPath(EnemyActor enemy)
        {
            EnemyMovementSteps movementSteps = GetComponent<EnemyMovementSteps>();
            int maxSteps = movementSteps == null ? 0 : movementSteps.CalculateMovementSteps();
            List<EnemyMovementCalculator.EnemyMovementDestinationCell> destinations = EnemyMovementCalculator.GetPossibleMovementDestinations(enemy).ToList();
            HashSet<MapCell> oneTurnCells = new HashSet<MapCell>(destinations.Where(d => d.RequiredSteps <= maxSteps).Select(d => d.Cell));
            EnemyMovementCalculator.EnemyMovementDestinationCell best = destinations
                .OrderByDescending(d => EnemyMovementCalculator.GetCellValue(enemy, d, this, true, oneTurnCells))
                .ThenBy(d => d.RequiredSteps)
                .First();

            Vector3Int destination = new Vector3Int(best.Cell.Horizontal, 0, best.Cell.Vertical);
            List<Vector3Int> path = BFSearch.GeneratePathToPosition(new[] { Cell() }, destination, CollisionTest.ENEMY_MOVEMENT_OBSTRUCTIONS_ARRAY, new string[0])
                .Skip(1).Take(maxSteps).ToList();

            // Stop short of cells the monster may only pass through.
            while (path.Count > 0 && CollisionTest.CellContains(path[path.Count - 1], CollisionTest.ENEMY_DISALLOW_MOVEMENT_END_ARRAY))
            {
                path.RemoveAt(path.Count - 1);
            }
            return new Queue<Vector3Int>(path);
        }

        private Vector3Int Cell()
        {
            Vector3Int cell = Vector3Int.RoundToInt(transform.position);
            cell.y = 0;
            return cell;
        }
    }
}
