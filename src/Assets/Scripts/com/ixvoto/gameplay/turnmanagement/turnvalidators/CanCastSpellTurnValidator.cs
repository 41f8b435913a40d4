/*
 * Decides whether a hero may cast a spell now by replaying the hero's turn events. A second cast
 * always ends casting for the turn. A first cast ends it unless the hero holds one listed
 * inventory item. Any attack, search, trap trigger, lost turn, disarm attempt or damaging spear
 * trap also refuses casting.
 */
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanCastSpellTurnValidator
    {
        public static bool CanCastSpell(GameObject hero)
        {
            HeroTurnEvents turnEvents = hero.GetComponent<HeroTurnEvents>();
            // A hero without HeroTurnEvents can never cast.
            if(turnEvents == null)
            {
                return false;
            }
            // Counts CastSpell events seen so far; at 2 or more, casting is refused regardless of
            // inventory.
            int spellsCast = 0;
            bool allowSpellCast = true;

            foreach(turnevents.HeroTurnEvent t in turnEvents.GetEvents())
            {
                if(t.EventType == turnevents.HeroTurnEventType.CastSpell)
                {
                    spellsCast += 1;
                    if(spellsCast >= 2)
                    {
                        allowSpellCast = false;
                    }

                    else
                    {
                        // After exactly one cast, casting stays allowed only if the hero's
                        // Inventory holds an item with the listed ID, and a hero with no Inventory
                        // is refused. Example: events [CastSpell] with that item give true, while
                        // [CastSpell, CastSpell] give false.
                        allowSpellCast = false;

                        // Check if it's the hero that can cast 2 spells
                        gameplay.inventory.Inventory inv = hero.GetComponent<gameplay.inventory.Inventory>();
                        if (inv != null)
                        {
                            foreach (gameplay.inventory.InventoryItem item in inv.GetAllItems())
                            {
                                if (item.GetItemID() == "f04855d7-3869-4c1f-bf3b-9400423b0e34")
                                {
                                    allowSpellCast = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Unlike the attack check, AttackEnemy is in this list, so any attack this turn
                // ends casting.
                if(t.EventType == turnevents.HeroTurnEventType.AttackEnemy
                    || t.EventType == turnevents.HeroTurnEventType.SearchForSecretDoors
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTraps
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTreasure
                    || t.EventType == turnevents.HeroTurnEventType.TriggerFallingRockTrap
                    || t.EventType == turnevents.HeroTurnEventType.TriggerPitTrap
                    || t.EventType == turnevents.HeroTurnEventType.LoseTurn
                    || t.EventType == turnevents.HeroTurnEventType.DisarmTrapAttempt)
                {
                    allowSpellCast = false;
                }
                if (t.EventType == turnevents.HeroTurnEventType.TriggerSpearTrap)
                {
                    turnevents.TriggerSpearTrapEvent spearTrap = t as turnevents.TriggerSpearTrapEvent;
                    if (spearTrap != null && spearTrap.DamageTaken > 0)
                    {
                        allowSpellCast = false;
                    }
                }
            }
            // Applied last, so SirRagnar can never cast.
            if (hero.GetComponent<gameplay.characters.HeroActor>().HeroType == common.types.HeroType.SirRagnar)
            {
                allowSpellCast = false;
            }
            return allowSpellCast;
        }
    }
}
