/*
 * Decides whether a hero may search for traps in three stages: it scans the hero's recorded turn
 * events, then asks RoomManager whether an enemy shares the hero's room or hallway, and finally
 * checks the hero type. A blocking event, a spear trap that dealt damage, an enemy nearby, or the
 * SirRagnar hero type each make the result false.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanSearchForTrapsTurnValidator
    {
        public static bool CanSearchForTraps(GameObject hero)
        {
            HeroTurnEvents heroEvents = hero.GetComponent<HeroTurnEvents>();
            if (heroEvents == null)
            {
                return false;
            }

            bool canSearch = true;

	        // Once canSearch is false, nothing in the loop sets it back, so one blocking event
	        // anywhere in the list is enough.
	        foreach (HeroTurnEvent heroEvent in heroEvents.GetEvents())
	        {
	            if (heroEvent.EventType == HeroTurnEventType.AttackEnemy ||
	                heroEvent.EventType == HeroTurnEventType.SearchForSecretDoors ||
	                heroEvent.EventType == HeroTurnEventType.SearchForTraps ||
	                heroEvent.EventType == HeroTurnEventType.SearchForTreasure ||
	                heroEvent.EventType == HeroTurnEventType.TriggerFallingRockTrap ||
	                heroEvent.EventType == HeroTurnEventType.TriggerPitTrap ||
                    heroEvent.EventType == HeroTurnEventType.CastSpell ||
                    heroEvent.EventType == HeroTurnEventType.LoseTurn ||
                    heroEvent.EventType == HeroTurnEventType.DisarmTrapAttempt)
	            {
	                canSearch = false;
	            }

                // A spear trap blocks only if it did damage; with DamageTaken of 0 the search is
                // still allowed.
                if (heroEvent.EventType == HeroTurnEventType.TriggerSpearTrap)
                {
                    var spearTrapEvent = heroEvent as TriggerSpearTrapEvent;
                    if (spearTrapEvent != null)
                    {
                        if (spearTrapEvent.DamageTaken > 0)
                        {
                            canSearch = false;
                        }
                    }
                }
	        }

	        // The room query runs only when no event has blocked the search.
	        if (canSearch)
	        {
                canSearch = !RoomManager.SharesRoomOrHallwayWithEnemy(hero);
	        }

            // This check comes last and ignores earlier results, so this hero type is always
            // refused.
            if (hero.GetComponent<HeroActor>().HeroType == com.ixvoto.common.types.HeroType.SirRagnar)
            {
                canSearch = false;
            }

            return canSearch;
        }
    }
}
