/*
 * Works out a hero's movement for the turn by replaying its turn events in order, and checks a
 * requested path against that budget. GetMovementStepsRemaining returns the count.
 * IsPathWithinMovement receives that count as stepsRemaining and walks the path cell by cell,
 * starting from the hero's rounded position.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class GetMovementRemainingTurnValidator
    {
        public static int GetMovementStepsRemaining(GameObject hero)
        {
            HeroTurnEvents heroEvents = hero.GetComponent<HeroTurnEvents>();
            if (heroEvents == null)
            {
                return 0;
            }

            // Stays 0 until a roll result is seen, so a hero that has not rolled has no movement.
            int movementRemaining = 0;

            // Each event adjusts the running value, so order matters. Example: a roll of 5, then
            // two steps that decrement and one that does not, gives 3; a pit trap after them gives
            // 0. Nothing clamps the value, so more decrementing steps than the roll allowed leave
            // it below 0.
            foreach (HeroTurnEvent heroEvent in heroEvents.GetEvents())
            {
                if (heroEvent.EventType == HeroTurnEventType.RollMovementCompleted)
                {
                    var rollMoveEvent = heroEvent as RollMovementCompletedEvent;
                    if (rollMoveEvent != null)
                    {
                        movementRemaining = rollMoveEvent.MovementAmount;
                    }
                }

                if (heroEvent.EventType == HeroTurnEventType.MovementStepCompleted)
                {
                    var moveEvent = heroEvent as MovementStepCompletedEvent;
                    if (moveEvent != null)
                    {
                        movementRemaining -= moveEvent.DecrementMovement ? 1 : 0;
                    }
                }

                if (heroEvent.EventType == HeroTurnEventType.TriggerPitTrap ||
                    heroEvent.EventType == HeroTurnEventType.LoseTurn ||
                    heroEvent.EventType == HeroTurnEventType.DisarmTrapAttempt)
                {
                    movementRemaining = 0;
                }

                if (heroEvent.EventType == HeroTurnEventType.TriggerSpearTrap)
                {
                    var spearTrapEvent = heroEvent as TriggerSpearTrapEvent;
                    if (spearTrapEvent != null)
                    {
                        if (spearTrapEvent.DamageTaken > 0)
                        {
                            movementRemaining = 0;
                        }
                    }
                }

                // Sets movement to exactly 1 whatever came before; later steps can still reduce
                // it.
                if (heroEvent.EventType == HeroTurnEventType.TriggerFallingRockTrap)
                {
                    movementRemaining = 1;
                }

                // Any of these actions ends movement from this point, unless a later roll or
                // falling rock event sets it again.
                if (heroEvent.EventType == HeroTurnEventType.AttackEnemy ||
                    heroEvent.EventType == HeroTurnEventType.SearchForSecretDoors ||
                    heroEvent.EventType == HeroTurnEventType.SearchForTraps ||
                    heroEvent.EventType == HeroTurnEventType.SearchForTreasure ||
                    heroEvent.EventType == HeroTurnEventType.CastSpell)
                {
                    movementRemaining = 0;
                }
            }

            return movementRemaining;
        }

        /// <summary>
        /// Whether a path sent for the hero goes by side steps from its cell (a move between stairway cells is free)
        /// and takes no more steps than it has remaining.
        /// </summary>
        public static bool IsPathWithinMovement(GameObject hero, Vector3Int[] path, int stepsRemaining)
        {
            // Only x and z are compared in the steps below; y plays no part.
            Vector3Int from = Vector3Int.RoundToInt(hero.transform.position);
            foreach (Vector3Int to in path)
            {
                int dx = Mathf.Abs(to.x - from.x);
                int dz = Mathf.Abs(to.z - from.z);
                // Diagonal moves count as free here, as long as both cells contain a stairway.
                bool freeStep = dx <= 1 && dz <= 1 && CollisionTest.CellContains(from, "Stairway") && CollisionTest.CellContains(to, "Stairway");
                // Any other move must be exactly one cell along x or z, and only then spends a
                // step, since the decrement runs after the distance check. Example: with 2 steps,
                // a path of three side steps fails on the third, when the count drops to -1. An
                // empty path passes.
                if (!freeStep && (dx + dz != 1 || --stepsRemaining < 0))
                {
                    return false;
                }
                from = to;
            }
            return true;
        }
    }
}
