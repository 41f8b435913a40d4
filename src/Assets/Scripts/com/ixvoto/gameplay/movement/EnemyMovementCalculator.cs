/*
 * Ranks the cells an enemy could move to. GetPossibleMovementDestinations floods outward from the
 * enemy's cell through its four neighbours, stopping at enemy movement obstructions. It records
 * each reachable cell with its fewest step count, but a cell where enemies may not end movement is
 * recorded only if it is the start cell. There is no step limit, so the whole connected area is
 * listed. GetCellValue then adds weighted terms for each destination: how many extra turns the
 * steps cost, how many sides are blocked, and either the appeal of reaching the weakest attackable
 * hero or a penalty for cells heroes can attack. A bonus is added for cells in a given one-turn
 * set.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.map;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;

namespace com.ixvoto.gameplay.movement
{
    public static class EnemyMovementCalculator
    {
        /// <summary>
        /// These weights are added together in GetCellValue. The approach bonus of 10000 and the
        /// one-turn bonus of 2500 outweigh the 500 penalties for extra turns or for each attacking
        /// hero.
        /// </summary>
        public const float MOVEMENT_TURN_CALC_FACTOR = -500f;
        public const float DEFENSIBLE_DIRECTION_CALC_FACTOR = 2f;
        public const float ATTACKABLE_HERO_APPROACH_FACTOR = 10000f;
        public const float ATTACKABLE_FROM_HERO_FACTOR = -500f;
        public const float ONE_TURN_AWAY_FACTOR = 2500f;

        /// <summary>
        /// Pairs a reachable cell with the fewest four-way steps needed to reach it from the
        /// enemy's cell.
        /// </summary>
        public class EnemyMovementDestinationCell{
            public MapCell Cell {
                get;
                private set;
            }
            public int RequiredSteps {
                get;
                private set;
            }
            public EnemyMovementDestinationCell(MapCell cell , int requiredSteps){
                this.Cell = cell;
                this.RequiredSteps = requiredSteps;
            }
        }

        /// <summary>
        /// A queue entry in the flood: a cell and the step count along the route that queued it.
        /// </summary>
        public struct TestCell {
            public MapCell Cell;
            public int Steps;
        }

        internal static IEnumerable<EnemyMovementDestinationCell> GetPossibleMovementDestinations(EnemyActor enemy){
            var enemyCell = MapCell.of(enemy.gameObject.transform.position);
            var destinationCells = new List<EnemyMovementDestinationCell>();
            var visitedCells = new List<MapCell>();
            var cellsToBeProcessed = new List<TestCell>();
            // The flood starts at the enemy's own cell with 0 steps.
            cellsToBeProcessed.Add(new TestCell(){Cell = enemyCell , Steps = 0});
            while(cellsToBeProcessed.Count > 0){
                var testCell = cellsToBeProcessed[0].Cell;
                var currentSteps = cellsToBeProcessed[0].Steps;
                // Removing the head makes the list a first-in, first-out queue. Step counts are
                // appended in non-decreasing order, so the first time a cell is processed it has
                // its fewest steps.
                cellsToBeProcessed.RemoveAt(0);
                
                ProcessPossibleMovementDestinationsCell(testCell, currentSteps, cellsToBeProcessed, visitedCells, destinationCells);
            }
            return destinationCells;
        }

        private static void ProcessPossibleMovementDestinationsCell(MapCell testCell, int currentSteps, List<TestCell> queuedCells, List<MapCell> visitedCells, List<EnemyMovementDestinationCell> destinations)
        {
            // A cell can be queued more than once from different neighbours before it is visited.
            // Later copies stop here.
            if(visitedCells.Contains(testCell)) return;
            visitedCells.Add(testCell);
            // The start cell is always a destination. Other cells that enemies may not end on are
            // left out but still expanded, so the flood passes through them.
            if(currentSteps == 0 || !CollisionTest.CellContains(testCell, CollisionTest.ENEMY_DISALLOW_MOVEMENT_END_ARRAY))
            {
                destinations.Add(new EnemyMovementDestinationCell(testCell , currentSteps));
            }

            for (int index = 0; index < 4; index++)
            {
                MapCell possibleMove = null;
                if (index == 0)
                {
                    possibleMove = testCell.MoveRight();
                }
                if (index == 1)
                {
                    possibleMove = testCell.MoveLeft();
                }
                if (index == 2)
                {
                    possibleMove = testCell.MoveUp();
                }
                if (index == 3)
                {
                    possibleMove = testCell.MoveDown();
                }
                // Null neighbours are skipped. The visited check only trims the queue, because
                // duplicates are caught again on removal.
                if (possibleMove != null
                    && !visitedCells.Contains(possibleMove)
                    && !CollisionTest.PathIntersects(testCell, possibleMove, CollisionTest.ENEMY_MOVEMENT_OBSTRUCTIONS_ARRAY))
                {
                    queuedCells.Add(new TestCell(){Cell = possibleMove  , Steps = currentSteps + 1});
                }
            }
        }

        internal static float GetCellValue(EnemyActor enemy, EnemyMovementDestinationCell destination, IEnemyAIComponent actionComponent, bool isApproach, HashSet<MapCell> oneTurnCells )
        {
            float cellValue = 0;

            cellValue += GetMovementTurnFactor(enemy , destination.RequiredSteps);
            cellValue += GetDefensibleDirectionsFactor(enemy , destination.Cell);

            // Approach mode adds a melee or ranged term based on the action's required distance,
            // and any other distance adds nothing. Non-approach mode adds the hero-attack penalty
            // instead.
            if(isApproach && actionComponent.RequiredActionDistance == ActionDistance.Mele)
            {
                cellValue += GetMeleApproachFactor(destination.Cell);
            }
            else if(isApproach && actionComponent.RequiredActionDistance == ActionDistance.Ranged)
            {
                cellValue += GetRangedApproachFactor(destination.Cell);
            }
            if(!isApproach)
            {
                cellValue += GetAttackableFromHeroFactor(destination.Cell);
            }
            cellValue += GetOneTurnAwayCellFactor(destination.Cell , oneTurnCells);

            return cellValue;
        }

        /// <summary>
        /// A null set means no one-turn preference, so the term is 0.
        /// </summary>
        private static float GetOneTurnAwayCellFactor(MapCell cell, HashSet<MapCell> oneTurnCells)
        {
            if(oneTurnCells == null)
            {
                return 0;
            }
            if(oneTurnCells.Contains(cell))
            {
                return ONE_TURN_AWAY_FACTOR;
            }
            return 0;
        }

        private static float GetAttackableFromHeroFactor(MapCell cell)
        {
            float result = 0;
            var heroes = GameObject.FindObjectsOfType<HeroActor>();
            if(heroes == null)
            {
                return 0;
            };
            foreach(HeroActor hero in heroes) {
                if (AttackLogic.CanHeroAttackAdjacent(hero.gameObject, cell))
                {
                    // The penalty adds up for each hero. For example, two heroes able to attack
                    // the cell give -1000.
                    result = result + ATTACKABLE_FROM_HERO_FACTOR;
                }
            }

            return result;
        }

        private static float GetRangedApproachFactor(MapCell cell)
        {
            float result = 0;
            var heroes = GameObject.FindObjectsOfType<HeroActor>();
            if(heroes == null)
            {
                return 0;
            };
            // The best hero is taken, not the sum. A visible hero with 4 body points is worth
            // 10000 - 40 = 9960, so weaker heroes score higher. A hero without a body points
            // component is worth the full 10000.
            foreach(HeroActor hero in heroes) {
                float heroFactor = 0;
                if(AttackLogic.EnemyToHeroSpellCastVisible(new Vector3Int(cell.Horizontal, 0 , cell.Vertical), hero.gameObject))
                {
                    var heroBodyPointsComponent = hero.GetComponent<HeroBodyPoints>();
                    if(heroBodyPointsComponent == null){
                        heroFactor = ATTACKABLE_HERO_APPROACH_FACTOR;
                    }
                    else
                    {
                        heroFactor = ATTACKABLE_HERO_APPROACH_FACTOR - (heroBodyPointsComponent.CalculateBodyPoints() * 10);
                    }
                }
                if(heroFactor > result)
                {
                    result = heroFactor;
                }
            }
            return result;
        }

         private static float GetMeleApproachFactor(MapCell cell)
         {
            float result = 0;
            for (int index = 0; index < 4; index++)
            {
                var heroFactor = 0f;
                MapCell possibleMove = null;
                if (index == 0)
                {
                    possibleMove = cell.MoveLeft();
                }
                if (index == 1)
                {
                    possibleMove = cell.MoveRight();
                }
                if (index == 2)
                {
                    possibleMove = cell.MoveUp();
                }
                if (index == 3)
                {
                    possibleMove = cell.MoveDown();
                }
                if (possibleMove != null)
                {
                    Collider heroCollider;
                    // Only a neighbour cell holding a Hero collider counts. A direction from which
                    // this cell cannot attack that hero is skipped and adds nothing.
                    if(CollisionTest.CellContains(possibleMove, "Hero", out heroCollider))
                    {
                        var hero = heroCollider.GetComponentInParent<HeroActor>();
                        
                        if(hero == null || !AttackLogic.CanEnemyAttackHeroFrom(new Vector3Int(cell.Horizontal, 0 , cell.Vertical), hero.gameObject))
                        {
                            continue;
                        }
                        var heroBodyPointsComponent = hero.GetComponent<HeroBodyPoints>();
                        if(heroBodyPointsComponent == null){
                            heroFactor = ATTACKABLE_HERO_APPROACH_FACTOR;
                        }
                        else
                        {
                            heroFactor = ATTACKABLE_HERO_APPROACH_FACTOR - (heroBodyPointsComponent.CalculateBodyPoints() * 10);
                        }
                    }
                }
                if(heroFactor > result)
                {
                    result = heroFactor;
                }
            }
            return result;
         }

        /// <summary>
        /// Each side that is null, blocked by Wall or Furniture, or occupied by a different enemy
        /// adds 2, up to 8 for four sides. The moving enemy itself is left out because it may still
        /// stand next to the cell being scored.
        /// </summary>
        private static float GetDefensibleDirectionsFactor(EnemyActor enemy, MapCell cell)
        {
            float result = 0;
            for (int index = 0; index < 4; index++)
            {
                MapCell possibleMove = null;
                if (index == 0)
                {
                    possibleMove = cell.MoveLeft();
                }
                if (index == 1)
                {
                    possibleMove = cell.MoveRight();
                }
                if (index == 2)
                {
                    possibleMove = cell.MoveUp();
                }
                if (index == 3)
                {
                    possibleMove = cell.MoveDown();
                }
                if (possibleMove == null)
                {
                    result = result + DEFENSIBLE_DIRECTION_CALC_FACTOR;
                    continue;
                }
                if(CollisionTest.PathIntersects(cell, possibleMove, new string[] { "Wall", "Furniture" }))
                {
                    result = result + DEFENSIBLE_DIRECTION_CALC_FACTOR;
                }
                else
                {
                    Collider enemyCollider;
                    if(CollisionTest.CellContains(possibleMove, "Enemy" , out enemyCollider))
                    {
                        var movingEnemy = enemyCollider.GetComponentInParent<EnemyActor>();
                        if(movingEnemy != null && movingEnemy != enemy)
                        {
                            result = result + DEFENSIBLE_DIRECTION_CALC_FACTOR;
                        }
                    }
                }
            }

            return result;
        }

        private static float GetMovementTurnFactor(EnemyActor enemy, int requiredSteps)
        {
            // Without an EnemyMovementSteps component, the allowance defaults to 1 step.
            int maxStepsAvailable = 1;
            var movementStepsComponent = enemy.GetComponent<EnemyMovementSteps>();
            if(movementStepsComponent != null)
            {
                maxStepsAvailable = movementStepsComponent.CalculateMovementSteps();
            }
            
            // An enemy with no movement gets -100000, which outweighs every bonus.
            if(maxStepsAvailable == 0) return -100000f;

            // Integer division counts the turns needed beyond the first, truncated toward zero.
            // With an allowance of 3, steps 1 to 3 give 0, step 4 gives -500 and step 7 gives
            // -1000. With an allowance of 1, 0 steps gives -1, which adds +500.
            return (MOVEMENT_TURN_CALC_FACTOR * ((requiredSteps - 1)/maxStepsAvailable));
        }
    }
}
