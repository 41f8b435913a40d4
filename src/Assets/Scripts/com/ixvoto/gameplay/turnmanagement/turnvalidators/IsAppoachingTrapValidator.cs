/*
 * Reports whether the hero is currently approaching a trap by scanning its turn events. The latest
 * ApproachingTrap event sets the location and both flags and marks the approach; a later
 * JumpTrapAttempt clears the mark.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class IsAppoachingTrapValidator
    {
        public static bool IsApproachingTrap(GameObject hero, out Vector3Int location, out bool isJumping, out bool isDisarming)
        {
            // The out values get defaults first because C# requires them to be set before any
            // return, including the early false.
            location = new Vector3Int();
            isJumping = false;
            isDisarming = false;

            HeroTurnEvents heroEvents = hero.GetComponent<HeroTurnEvents>();
            if (heroEvents == null)
            {
                return false;
            }

            bool isApproaching = false;

            foreach (HeroTurnEvent heroEvent in heroEvents.GetEvents())
            {
                if (heroEvent.EventType == HeroTurnEventType.ApproachingTrap)
                {
                    var approachingTrapEvent = heroEvent as ApproachingTrapEvent;
                    if (approachingTrapEvent != null)
                    {
                        location = approachingTrapEvent.GetPosition();
                        isJumping = approachingTrapEvent.GetIsJumping();
                        isDisarming = approachingTrapEvent.GetIsDisarming();
                        isApproaching = true;
                    }
                }

                if (heroEvent.EventType == HeroTurnEventType.JumpTrapAttempt)
                {
                    // Only the result flag is cleared; the location and the two flags keep the
                    // last approach's values. Another ApproachingTrap event after this one makes
                    // the result true again.
                    isApproaching = false;
                }
            }
            return isApproaching;
        }
    }
}
