/*
 * Decides whether a hero may roll for movement by scanning its turn events. A roll already started
 * or completed refuses it, as does a pit or falling rock trap, a lost turn, a disarm attempt or a
 * damaging spear trap.
 */
using UnityEngine;
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanRollMovementTurnValidator
    {
        public static bool CanRollMovement(GameObject hero)
        {
            // A hero without HeroTurnEvents cannot roll.
            HeroTurnEvents turnEvents = hero.GetComponent<HeroTurnEvents>();
            if(turnEvents == null)
            {
                return false;
            }
            bool canMove = true;
            foreach(turnevents.HeroTurnEvent t in turnEvents.GetEvents())
            {   
                // Attacks, searches and spells are absent from these checks, so they do not stop a
                // later roll; only one roll is allowed per turn.
                if(t.EventType == turnevents.HeroTurnEventType.RollMovementStarted
                    || t.EventType == turnevents.HeroTurnEventType.RollMovementCompleted) 
                {
                    canMove = false;
                }

                if(t.EventType == turnevents.HeroTurnEventType.TriggerPitTrap 
                    || t.EventType == turnevents.HeroTurnEventType.LoseTurn
                    || t.EventType == turnevents.HeroTurnEventType.DisarmTrapAttempt)
                {
                    canMove = false;
                }
                if (t.EventType == turnevents.HeroTurnEventType.TriggerSpearTrap)
                {
                    turnevents.TriggerSpearTrapEvent spearTrap = t as turnevents.TriggerSpearTrapEvent;
                    if (spearTrap != null && spearTrap.DamageTaken > 0)
                    {
                        canMove = false;
                    }
                }

                if (t.EventType == turnevents.HeroTurnEventType.TriggerFallingRockTrap)
                {
                    canMove = false;
                }


            }

            return canMove;
        }
    }
}
