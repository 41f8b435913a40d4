/*
 * Queues a SearchForTreasureEvent with no payload onto the hero's HeroTurnEvents. A hero without
 * that component only gets an error logged with its name.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class SearchForTreasureEventCreator
    {
        public static void SearchForTreasure(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in SearchForTreasureEventCreator:SearchForSecretDoors for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new SearchForTreasureEvent());
        }
    }
}
