/*
 * Queues a BreakSpellEvent, which carries no data, on the hero's HeroTurnEvents component. If the
 * hero lacks that component, an error naming the hero is logged and nothing is added.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class BreakSpellEventCreator
    {
        public static void BreakSpell(GameObject hero)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in BreakSpellEventCreator:LoseTurn for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new BreakSpellEvent());
        }
    }
}
