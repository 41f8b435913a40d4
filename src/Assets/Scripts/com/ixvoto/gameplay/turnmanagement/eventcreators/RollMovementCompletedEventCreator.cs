/*
 * Queues a RollMovementCompletedEvent carrying the rolled movement amount onto the hero's
 * HeroTurnEvents; the amount is passed on unchecked. Without that component, an error is logged
 * instead.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class RollMovementCompletedEventCreator
    {
        public static void RollMovementCompleted(GameObject hero, int rollAmount)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in RollMovementCompletedEventCreator:RollMovementCompleted for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new RollMovementCompletedEvent(rollAmount));
        }
    }
}
