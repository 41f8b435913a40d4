/*
 * Queues a RollMovementStartedEvent with no payload on the hero's HeroTurnEvents. A hero without
 * that component only produces a logged error naming it.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class RollMovementStartedEventCreator
    {
        public static void RollMovementStarted(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in RollMovementStartedEventCreator:RollMovementStarted for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new RollMovementStartedEvent());
        }
    }
}
