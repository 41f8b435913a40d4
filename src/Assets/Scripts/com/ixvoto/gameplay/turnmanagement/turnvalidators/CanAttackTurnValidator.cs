/*
 * Decides which attacks, if any, a hero may still make this turn by replaying the hero's
 * HeroTurnEvents in order and narrowing an allowed mode as it goes. Searching, casting, losing the
 * turn, a disarm attempt, some trap triggers and a damaging spear trap shut attacks off. An attack
 * also shuts them off, except that the heroic brew potion lets a second attack through and one
 * listed weapon used on an Orc leaves Orc-only attacks open.
 */
using turnevents = com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.turnvalidators
{
    public static class CanAttackTurnValidator
    {
        /// <summary>
        /// Result of CanAttack: None blocks every attack, All allows any target, and Orcs limits
        /// the hero to Orc enemies.
        /// </summary>
        public enum HeroAttackAllowedMode 
        { 
            None = 0, 
            All = 1, 
            Orcs = 2
        }

        public static HeroAttackAllowedMode CanAttack(GameObject hero)
        {
            HeroTurnEvents turnEvents = hero.GetComponent<HeroTurnEvents>();
            if(turnEvents == null)
            {
                return HeroAttackAllowedMode.None;
            }
            bool heroicBrewActive = false;
            gameplay.spells.PotionEffectHeroicBrew potion = hero.GetComponent<gameplay.spells.PotionEffectHeroicBrew>();
            if(potion != null && potion.PotionActive)
            {
                heroicBrewActive = true;
            }

            int enemyAttackCount = 0;
            HeroAttackAllowedMode allowAttackMode = HeroAttackAllowedMode.All;
            bool axeAttack = false;
            foreach(turnevents.HeroTurnEvent t in turnEvents.GetEvents())
            {
                if(t.EventType == turnevents.HeroTurnEventType.AttackEnemy)
                {
                    enemyAttackCount += 1;
                    turnevents.AttackEnemyEvent attackEvent = t as turnevents.AttackEnemyEvent;
                    if (attackEvent != null)
                    {
                        // Overwritten on every attack event, so only the latest attack decides it;
                        // it is true only when that attack used the listed weapon ID on an Orc.
                        axeAttack = attackEvent.WeaponID == "d5c6549e-aa8d-414c-bf11-fc001f3d4611" && attackEvent.EnemyType == common.types.EnemyType.Orc;
                    }
                }
                
                // Without the brew, the first attack event trips this. With the brew active, it
                // trips on every event once two or more attacks are counted, so a single attack
                // leaves the mode at All. Example: one attack on an Orc with the listed weapon and
                // no brew gives count 1 and axeAttack true, so the mode becomes Orcs.
                if((t.EventType == turnevents.HeroTurnEventType.AttackEnemy && !heroicBrewActive) || (heroicBrewActive && enemyAttackCount > 1))
                {
                    // Allow Orc attacks if it was the only enemy attacked this turn
                    if(enemyAttackCount == 1 && axeAttack)
                    {
                        allowAttackMode = HeroAttackAllowedMode.Orcs;
                    }
                    else
                    {
                        allowAttackMode = HeroAttackAllowedMode.None;
                    }
                }
                
                if(t.EventType == turnevents.HeroTurnEventType.SearchForSecretDoors
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTraps
                    || t.EventType == turnevents.HeroTurnEventType.SearchForTreasure
                    || t.EventType == turnevents.HeroTurnEventType.TriggerFallingRockTrap
                    || t.EventType == turnevents.HeroTurnEventType.TriggerPitTrap
                    || t.EventType == turnevents.HeroTurnEventType.CastSpell
                    || t.EventType == turnevents.HeroTurnEventType.LoseTurn
                    || t.EventType == turnevents.HeroTurnEventType.DisarmTrapAttempt)
                {
                    allowAttackMode = HeroAttackAllowedMode.None;
                }

                if(t.EventType == turnevents.HeroTurnEventType.TriggerSpearTrap)
                {
                    turnevents.TriggerSpearTrapEvent spearTrap = t as turnevents.TriggerSpearTrapEvent;
                    if(spearTrap != null && spearTrap.DamageTaken > 0)
                    {
                        allowAttackMode = HeroAttackAllowedMode.None;
                    }
                }
            }
            // Checked after the event loop, so SirRagnar is refused every attack whatever the
            // events say.
            if(hero.GetComponent<gameplay.characters.HeroActor>().HeroType == common.types.HeroType.SirRagnar)
            {
                allowAttackMode = HeroAttackAllowedMode.None;
            }
            return allowAttackMode;
        }
    }
}
