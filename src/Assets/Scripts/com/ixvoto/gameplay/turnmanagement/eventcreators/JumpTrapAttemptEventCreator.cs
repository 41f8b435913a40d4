/*
 * Queues a JumpTrapAttemptEvent, with the trap cell and the jump outcome, onto the hero's
 * HeroTurnEvents. Without that component, only an error naming the hero is logged.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class JumpTrapAttemptEventCreator
    {
        public static void AttemptJumpTrap(GameObject hero, Vector3Int pos, bool isSuccessful)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in JumpTrapAttemptEventCreator:AttemptJumpTrap for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new JumpTrapAttemptEvent(pos, isSuccessful));
        }
    }
}
