/*
 * Queues a DisarmFurnitureTrapsEvent, which carries no data, on the hero's HeroTurnEvents. When
 * that component is missing, an error with the hero's name is logged and the call does nothing
 * else.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class DisarmFurnitureTrapsEventCreator
    {
        public static void DisarmTrap(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in DisarmFurnitureTrapsEventCreator:DisarmTrap for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new DisarmFurnitureTrapsEvent());
        }
    }
}
