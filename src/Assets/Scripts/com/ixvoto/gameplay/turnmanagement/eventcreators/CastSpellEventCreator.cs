/*
 * Queues a CastSpellEvent with the target and spell id onto the caster's HeroTurnEvents; the
 * caster itself is not stored in the event. A hero without the component only logs an error.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class CastSpellEventCreator
    {
        public static void CastSpell(GameObject hero, GameObject target, string spellId)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in CastSpellEventCreator:AttackEnemy for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new CastSpellEvent(target, spellId));
        }
    }
}
