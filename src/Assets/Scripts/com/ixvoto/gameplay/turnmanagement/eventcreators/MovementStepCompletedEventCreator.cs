/*
 * Queues a MovementStepCompletedEvent on the hero's HeroTurnEvents, passing through the flag that
 * says whether remaining movement should drop. A hero lacking the component only logs an error.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class MovementStepCompletedEventCreator
    {
        public static void MovementStep(GameObject hero, bool decrementMovementRemaining)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in MovementStepCompletedEventCreator:MovementStep for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new MovementStepCompletedEvent(decrementMovementRemaining));
        }
    }
}
