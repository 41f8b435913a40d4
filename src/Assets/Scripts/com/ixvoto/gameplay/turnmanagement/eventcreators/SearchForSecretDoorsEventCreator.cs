/*
 * Queues a SearchForSecretDoorsEvent with no payload on the hero's HeroTurnEvents. When the
 * component is missing, an error naming the hero is logged and nothing else happens.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class SearchForSecretDoorsEventCreator
    {
        public static void SearchForSecretDoors(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in SearchForSecretDoorsEventCreator:SearchForSecretDoors for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new SearchForSecretDoorsEvent());
        }
    }
}
