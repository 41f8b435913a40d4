/*
 * Queues an AttackEnemyEvent holding both attacker and enemy on the attacker's HeroTurnEvents. If
 * that component is absent, an error naming the hero is logged and no event is added.
 */
using com.ixvoto.gameplay.turnmanagement.turnevents;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement.eventcreators
{
    public static class HeroAttackEventCreator
    {
        public static void AttackEnemy(GameObject hero, GameObject enemy)
        {
            HeroTurnEvents heroTurnEvents = hero.GetComponent<HeroTurnEvents>();

            if (heroTurnEvents == null)
            {
                Debug.LogError("Null HeroTurnEvents encountered in HeroAttackEventCreator:AttackEnemy for object - " + hero.name);
                return;
            }

            heroTurnEvents.AddEvent(new AttackEnemyEvent(hero, enemy));
        }
    }
}
