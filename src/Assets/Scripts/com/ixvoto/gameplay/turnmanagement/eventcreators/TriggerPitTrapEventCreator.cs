/*
 * Queues a TriggerPitTrapEvent holding only the trap object on the hero's HeroTurnEvents; no
 * damage value is passed here. A hero without the component only logs an error.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class TriggerPitTrapEventCreator
    {
        public static void Trigger(GameObject hero, GameObject trap)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in TriggerPitTrapEventCreator:Trigger for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new TriggerPitTrapEvent(trap));
        }
    }
}
