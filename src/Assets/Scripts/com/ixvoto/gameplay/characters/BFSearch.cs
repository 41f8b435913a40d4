/*
 * Breadth-first search over board cells in the x–z plane, shared by three entry points. Search
 * records each reached cell's predecessor and step count. GeneratePathToPosition rebuilds one path
 * from the predecessors. CollectReachableTiles filters the reached cells by their end rule.
 * GetPathToClosestHero scans the reached cells nearest first. Every step costs one, so a recorded
 * step count is the shortest distance, and the first qualifying cell in step order is a nearest
 * one.
 */
using System.Collections.Generic;
using System.Linq;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.map;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// Breadth-first searches over the board's cells. A step goes to a side neighbour; it is blocked by the
    /// disallowPass layers between the cells or in the next cell. A cell holding a disallowThrough layer may be
    /// ended on but not passed through (the start cells excepted).
    /// </summary>
    public static class BFSearch
    {
        /// <summary>
        /// The order of this table breaks ties between equal-length paths: +z, then -z, +x and -x.
        /// </summary>
        private static readonly Vector3Int[] Steps =
        {
            new Vector3Int(0, 0, 1),
            new Vector3Int(0, 0, -1),
            new Vector3Int(1, 0, 0),
            new Vector3Int(-1, 0, 0),
        };

        /// <summary>
        /// There is no step limit here. The path starts with a start cell, and an unreachable
        /// destination gives an empty queue.
        /// </summary>
        public static Queue<Vector3Int> GeneratePathToPosition(Vector3Int[] startPositions, Vector3Int destination, string[] disallowPass, string[] disallowThrough)
        {
            Dictionary<Vector3Int, Vector3Int?> cameFrom = Search(startPositions, int.MaxValue, disallowPass, disallowThrough, out _);
            return new Queue<Vector3Int>(PathTo(cameFrom, destination));
        }

        /// <summary>
        /// Start cells count as reached with 0 steps, so they are returned unless they hold a
        /// disallowEnd layer. With allowedSteps 2, cells up to two steps away are included.
        /// </summary>
        public static Vector3Int[] CollectReachableTiles(Vector3Int[] startPositions, int allowedSteps, string[] disallowPass, string[] disallowEnd, string[] disallowThrough)
        {
            Search(startPositions, allowedSteps, disallowPass, disallowThrough, out Dictionary<Vector3Int, int> steps);
            return steps.Keys.Where(cell => !CollisionTest.CellContains(cell, disallowEnd)).ToArray();
        }

        /// <summary>
        /// The steps (start excluded) that take the enemy to the nearest cell it can attack a hero from, or null when there is none.
        /// </summary>
        public static Vector3Int[] GetPathToClosestHero(EnemyController enemy)
        {
            Vector3Int start = Vector3Int.RoundToInt(enemy.transform.position);
            GameObject[] heroes = Object.FindObjectsOfType<HeroActor>().Select(hero => hero.gameObject).ToArray();
            // No pass-through layers are given, so any reached cell is expanded. The end rule is
            // checked per cell below instead.
            Dictionary<Vector3Int, Vector3Int?> cameFrom = Search(new[] { start }, int.MaxValue, CollisionTest.ENEMY_MOVEMENT_OBSTRUCTIONS_ARRAY, new string[0], out Dictionary<Vector3Int, int> steps);
            foreach (Vector3Int cell in steps.OrderBy(step => step.Value).Select(step => step.Key))
            {
                // The start always counts as an end, because the enemy already stands there.
                bool canEnd = cell == start || !CollisionTest.CellContains(cell, CollisionTest.ENEMY_DISALLOW_MOVEMENT_END_ARRAY);
                if (canEnd && heroes.Any(hero => AttackLogic.CanEnemyAttackHeroFrom(cell, hero)))
                {
                    // Skip(1) drops the start. If the start itself qualifies, the result is an
                    // empty array, not null.
                    return PathTo(cameFrom, cell).Skip(1).ToArray();
                }
            }
            return null;
        }

        private static Dictionary<Vector3Int, Vector3Int?> Search(Vector3Int[] startPositions, int maxSteps, string[] disallowPass, string[] disallowThrough, out Dictionary<Vector3Int, int> steps)
        {
            Dictionary<Vector3Int, Vector3Int?> cameFrom = new Dictionary<Vector3Int, Vector3Int?>();
            steps = new Dictionary<Vector3Int, int>();
            Queue<Vector3Int> open = new Queue<Vector3Int>();
            foreach (Vector3Int start in startPositions)
            {
                // Duplicate start cells are queued once.
                if (!steps.ContainsKey(start))
                {
                    cameFrom[start] = null;
                    steps[start] = 0;
                    open.Enqueue(start);
                }
            }
            while (open.Count > 0)
            {
                Vector3Int cell = open.Dequeue();
                // A cell at maxSteps is recorded but not expanded. For example, with maxSteps 3 a
                // cell 3 steps away appears, but its neighbours do not. A cell holding a
                // disallowThrough layer is reached but not expanded, unless it is a start cell.
                if (steps[cell] >= maxSteps || (steps[cell] > 0 && CollisionTest.CellContains(cell, disallowThrough)))
                {
                    continue;
                }
                foreach (Vector3Int step in Steps)
                {
                    Vector3Int next = cell + step;
                    // The first visit wins, which keeps the shortest step count. A step is blocked
                    // by a disallowPass layer on the edge between the cells or inside the next
                    // cell.
                    if (steps.ContainsKey(next) || !MapCell.IsOnBoard(next.x, next.z)
                        || CollisionTest.PathIntersects(cell, next, disallowPass) || CollisionTest.CellContains(next, disallowPass))
                    {
                        continue;
                    }
                    cameFrom[next] = cell;
                    steps[next] = steps[cell] + 1;
                    open.Enqueue(next);
                }
            }
            return cameFrom;
        }

        private static List<Vector3Int> PathTo(Dictionary<Vector3Int, Vector3Int?> cameFrom, Vector3Int destination)
        {
            List<Vector3Int> path = new List<Vector3Int>();
            if (!cameFrom.ContainsKey(destination))
            {
                return path;
            }
            // The walk goes back through the predecessors until it reaches a start's null entry.
            // Inserting at the front yields the path in start-to-destination order.
            for (Vector3Int? cell = destination; cell.HasValue; cell = cameFrom[cell.Value])
            {
                path.Insert(0, cell.Value);
            }
            return path;
        }
    }
}
