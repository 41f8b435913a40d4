/*
 * Queues a SearchForTrapsEvent with no payload onto the hero's HeroTurnEvents. If that component
 * is missing, the call logs an error naming the hero and returns.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class SearchForTrapsEventCreator
    {
        public static void SearchForTraps(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in SearchForTrapsEventCreator:SearchForSecretDoors for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new SearchForTrapsEvent());
        }
    }
}
