/*
 * Decides whether a hero may attempt to disarm a trap. The hero's turn events must show no attack,
 * search, spell, trap trigger, lost turn, earlier disarm attempt or damaging spear trap. The hero
 * must also be a Dwarf or carry the toolkit item resolved once by the static constructor.
 */
using System.Linq;
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanDisarmTrapTurnValidator 
    {
        /// <summary>
        /// Looked up by ID once, the first time the class is used, and reused by every call to
        /// compare against the hero's items.
        /// </summary>
        private static gameplay.inventory.InventoryItem toolkitInvItem;

        static CanDisarmTrapTurnValidator()
        {
            toolkitInvItem = gameplay.inventory.InventoryItem.GetFromID("2eb12f0e-3961-41d7-a67f-416f8f38c0aa");
        }

        public static bool CanDisarmTraps(GameObject hero)
        {
            HeroTurnEvents turnEvents = hero.GetComponent<HeroTurnEvents>();
            if (turnEvents == null)
            {
                return false;
            }
            bool allowDisarmAttempt = true;

            // DisarmTrapAttempt is in the list, so at most one disarm attempt is allowed per turn.
            foreach (turnevents.HeroTurnEvent t in turnEvents.GetEvents())
            {
                if (t.EventType == turnevents.HeroTurnEventType.AttackEnemy
                    || t.EventType == turnevents.HeroTurnEventType.SearchForSecretDoors
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTraps
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTreasure
                    || t.EventType == turnevents.HeroTurnEventType.TriggerFallingRockTrap
                    || t.EventType == turnevents.HeroTurnEventType.TriggerPitTrap
                    || t.EventType == turnevents.HeroTurnEventType.CastSpell
                    || t.EventType == turnevents.HeroTurnEventType.LoseTurn
                    || t.EventType == turnevents.HeroTurnEventType.DisarmTrapAttempt)
                {
                    allowDisarmAttempt = false;
                }
                if (t.EventType == turnevents.HeroTurnEventType.TriggerSpearTrap)
                {
                    turnevents.TriggerSpearTrapEvent spearTrap = t as turnevents.TriggerSpearTrapEvent;
                    if (spearTrap != null && spearTrap.DamageTaken > 0)
                    {
                        allowDisarmAttempt = false;
                    }
                }
            }
            // Applied after the event loop, so SirRagnar is refused whatever the events say.
            if (hero.GetComponent<gameplay.characters.HeroActor>().HeroType == common.types.HeroType.SirRagnar)
            {
                allowDisarmAttempt = false;
            }

            gameplay.inventory.Inventory heroInv = hero.GetComponent<gameplay.inventory.Inventory>();
            gameplay.characters.HeroActor heroActor = hero.GetComponent<gameplay.characters.HeroActor>();

            // Without an Inventory or HeroActor the attempt is refused; otherwise a non-Dwarf is
            // refused unless GetAllItems contains the toolkit item. Example: a Dwarf with an empty
            // inventory passes this step, while any other hero passes only while holding the
            // toolkit.
            if(heroInv == null || heroActor == null)
            {
                allowDisarmAttempt = false;
            }

            // only allow dwarves or heroes with toolkit to disarm
            else if(heroActor.HeroType != common.types.HeroType.Dwarf && !heroInv.GetAllItems().Contains(toolkitInvItem))
            {
                allowDisarmAttempt = false;
            }
            
            return allowDisarmAttempt;
        }
    }
}
