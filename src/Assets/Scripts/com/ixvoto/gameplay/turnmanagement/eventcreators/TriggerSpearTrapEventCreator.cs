/*
 * Queues a TriggerSpearTrapEvent with the trap object and damage amount onto the hero's
 * HeroTurnEvents. When that component is missing, an error naming the hero is logged instead.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class TriggerSpearTrapEventCreator
    {
        public static void Trigger(GameObject hero, GameObject trap, int damage)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in TriggerSpearTrapEventCreator:Trigger for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new TriggerSpearTrapEvent(trap, damage));
        }
    }
}
