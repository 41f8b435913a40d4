/*
 * Runs an enemy's attack on a hero as a server coroutine, keeping step with what the clients
 * display. The enemy's dice are rolled and their faces sent to clients, then the server waits
 * until the hero's ClientDisplayInProgress flag is cleared. If the attack deals damage, the hero's
 * defence is rolled at once, shown only after the player asks to roll, and any shortfall is
 * applied as damage. Afterwards every IAttackCompletedAware component on the hero is notified and
 * the attack is closed on clients.
 */
using com.ixvoto.gameplay.combat;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class EnemyAttacker : NetworkBehaviour
    {
        [Server]
        public IEnumerator AttackHero(HeroActor heroActor)
        {
            var enemyStats = GetComponent<EnemyStats>();
            var heroAttacker = heroActor.GetComponent<HeroAttacker>();

            heroAttacker.ServerFaceEnemy(gameObject);
            heroAttacker.RpcStartEnemyAttack(gameObject);

            yield return new WaitForSeconds(1);

            var enemyRoll = CombatDiceRoll.Roll(enemyStats.AttackDice);
            var enemyFaces = new List<CombatDie.Faces>();
            foreach (var die in enemyRoll.Dice)
            {
                enemyFaces.Add(die.DisplayFace);
            }
            // Set before the RPC so the wait below cannot pass before the client has started
            // showing the roll.
            heroAttacker.ClientDisplayInProgress = true;
            heroAttacker.RpcEnemyAttackRoll(enemyFaces.ToArray());

            yield return new WaitUntil(() => !heroAttacker.ClientDisplayInProgress);

            CombatDiceRoll heroRoll = null;
            if (enemyRoll.EnemyAttackDamage > 0)
            {
                var heroStats = heroAttacker.GetComponent<HeroStats>();

                // The defence is rolled on the server before the player clicks; the click only
                // reveals it.
                heroRoll = CombatDiceRoll.Roll(heroStats.DefendDice);

                heroAttacker.ClientDisplayInProgress = true;
                // Cleared first so a request left over from an earlier roll cannot skip the wait.
                heroAttacker.RollAttackRequested = false;
                heroAttacker.RpcEnableDefendRoll();

                yield return new WaitUntil(() => heroAttacker.RollAttackRequested);

                var heroFaces = new List<CombatDie.Faces>();
                foreach (var die in heroRoll.Dice)
                {
                    heroFaces.Add(die.DisplayFace);
                }

                heroAttacker.RpcHeroDefendRoll(heroFaces.ToArray());
                yield return new WaitUntil(() => !heroAttacker.ClientDisplayInProgress);

                // Damage is attack minus defence: 3 against 1 deals 2; 2 against 2 deals 0 and
                // still sends RpcHeroTakeDamage; 2 against 3 deals nothing.
                if (enemyRoll.EnemyAttackDamage >= heroRoll.HeroDefendDamage)
                {
                    var damage = enemyRoll.EnemyAttackDamage - heroRoll.HeroDefendDamage;
                    heroAttacker.ClientDisplayInProgress = true;
                    heroAttacker.RpcHeroTakeDamage(damage);
                    heroStats.TakeDamage(damage);
                }

                heroRoll = null;
            }

            // Each completion-aware component on the hero is told the attack finished, with this
            // enemy as the attacker.
            foreach (IAttackCompletedAware attackAware in heroActor.GetComponents<IAttackCompletedAware>())
            {
                attackAware.AttackCompleted(heroActor.gameObject, gameObject, false);
            }

            heroAttacker.RpcEndAttackHero();
        }
    }
}
