/*
 * Decides whether a hero may end the turn. Triggering a falling rock trap, or making a successful
 * jump trap attempt, holds the turn open until a MovementStepCompleted event follows it in the
 * hero's turn events.
 */
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{

    public static class CanEndTurnValidator
    {
        public static bool CanEndTurn(GameObject hero)
        {
            HeroTurnEvents turnEvents = hero.GetComponent<HeroTurnEvents>();
            if(turnEvents == null)
            {
                return false;
            }
            bool inFallingRockTrap = false;
            bool canEndTurn = true;

            bool inJumpTrap = false;
            bool canEndJumpTrap = true;
            // Events are read in order, so a step completed before the trap does not count.
            // Example: [TriggerFallingRockTrap, MovementStepCompleted] allows ending, but the
            // reverse order does not.
            foreach(turnevents.HeroTurnEvent t in turnEvents.GetEvents())
            {
                if (t.EventType == turnevents.HeroTurnEventType.TriggerFallingRockTrap)
                {
                    inFallingRockTrap = true;
                    canEndTurn = false;
                }
                    
                if(inFallingRockTrap && t.EventType == turnevents.HeroTurnEventType.MovementStepCompleted)
                {
                    canEndTurn = true;
                    inFallingRockTrap = false;
                }
                
                
                // Failed jump attempts do not hold the turn open.
                if(t.EventType == turnevents.HeroTurnEventType.JumpTrapAttempt && ((turnevents.JumpTrapAttemptEvent)t).GetIsSuccessful())
                {
                    inJumpTrap = true;
                    canEndJumpTrap = false;
                    
                }

                if(inJumpTrap && t.EventType == turnevents.HeroTurnEventType.MovementStepCompleted)
                {
                    canEndJumpTrap = true;
                    inJumpTrap = false;
                }
            }
            // Both traps must be resolved before the turn can end.
            return canEndTurn && canEndJumpTrap;
        }
    }
}
