/*
 * Decides whether a hero may search for secret doors. The turn events must show no attack, search,
 * spell, trap trigger, lost turn, disarm attempt or damaging spear trap. The hero must not share a
 * room or hallway with an enemy according to RoomManager, and SirRagnar is always refused.
 */
using UnityEngine;
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanSearchForSecretDoorsTurnValidator
    {
        public static bool CanSearchForDoors(GameObject hero)
        {
            HeroTurnEvents turnEvents = hero.GetComponent<HeroTurnEvents>();
            if(turnEvents == null)
            {
                return false;
            }
            bool allowDoorSearch = true;

            foreach(turnevents.HeroTurnEvent t in turnEvents.GetEvents())
            {
                // Any search type counts, so one search of any kind ends door searching for this
                // turn.
                if(t.EventType == turnevents.HeroTurnEventType.AttackEnemy
                    || t.EventType == turnevents.HeroTurnEventType.SearchForSecretDoors
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTraps
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTreasure
                    || t.EventType == turnevents.HeroTurnEventType.TriggerFallingRockTrap
                    || t.EventType == turnevents.HeroTurnEventType.TriggerPitTrap
                    || t.EventType == turnevents.HeroTurnEventType.CastSpell
                    || t.EventType == turnevents.HeroTurnEventType.LoseTurn 
                    || t.EventType == turnevents.HeroTurnEventType.DisarmTrapAttempt)
                {
                    allowDoorSearch = false;
                }
                if (t.EventType == turnevents.HeroTurnEventType.TriggerSpearTrap)
                {
                    turnevents.TriggerSpearTrapEvent spearTrap = t as turnevents.TriggerSpearTrapEvent;
                    if (spearTrap != null && spearTrap.DamageTaken > 0)
                    {
                        allowDoorSearch = false;
                    }
                }
            }
            // The room query runs only when the event checks passed, skipping the lookup once the
            // answer is already no.
            if (allowDoorSearch)
            {
                allowDoorSearch = !RoomManager.SharesRoomOrHallwayWithEnemy(hero);

            }
            // Applied last, overriding both the event and room checks.
            if (hero.GetComponent<gameplay.characters.HeroActor>().HeroType == common.types.HeroType.SirRagnar)
            {
                allowDoorSearch = false;
            }
            return allowDoorSearch;
        }
    }
}
