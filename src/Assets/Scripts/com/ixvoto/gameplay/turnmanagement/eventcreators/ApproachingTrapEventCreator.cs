/*
 * Queues an ApproachingTrapEvent, carrying the trap cell and the jump and disarm flags, onto the
 * hero's HeroTurnEvents. A hero without that component only logs an error, and nothing is queued.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class ApproachingTrapEventCreator
    {
        public static void ApproachTrap(GameObject hero, Vector3Int pos, bool isJumping, bool isDisarming)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in ApproachingTrapEventCreator:ApproachTrap for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new ApproachingTrapEvent(pos, isJumping, isDisarming));
        }
    }
}
