/*
 * Queues a DisarmTrapAttemptEvent, with the trap cell and whether the attempt succeeded, onto the
 * hero's HeroTurnEvents. A hero missing that component only gets an error logged.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class DisarmTrapAttemptEventCreator
    {
        public static void AttemptDisarmTrap(GameObject hero, Vector3Int pos, bool isSuccessful)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in DisarmTrapAttemptEventCreator:AttemptDisarmTrap for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new DisarmTrapAttemptEvent(pos, isSuccessful));
        }
    }
}
