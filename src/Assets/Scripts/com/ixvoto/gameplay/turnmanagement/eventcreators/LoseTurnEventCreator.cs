/*
 * Queues a LoseTurnEvent, which takes no arguments, on the hero's HeroTurnEvents. If the hero has
 * no such component, an error is logged and nothing is queued.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class LoseTurnEventCreator
    {
        public static void LoseTurn(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in LoseTurnEventCreator:LoseTurn for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new LoseTurnEvent());
        }
    }
}
