/*
 * Runs a networked hero-attacks-enemy exchange with Mirror. The owning client sends a command, and
 * the server checks the turn, records the attack, turns both actors to face each other, then waits
 * for the client to ask for the roll. The server rolls the hero's attack dice and, only if that
 * deals damage, the enemy's defense dice. It sends each set of faces to all clients and pauses
 * until the owning client reports that the display has finished. Damage above the defense is shown
 * and applied, then every client ends the sequence and clears its busy flag, which releases the
 * client coroutine.
 */
using com.ixvoto.gameplay.ui;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroAttacker : NetworkBehaviour
    {
        [SerializeField]
        private AudioClip[] damageClips;

        private AttackDisplayUI attackDisplayUI;
        private HeroStats heroStats;
        /// <summary>
        /// Not synchronized, so each client has its own copy: set by ClientAttackEnemy and cleared
        /// on every client by RpcEndAttackEnemy or RpcEndAttackHero.
        /// </summary>
        private bool isBusy;

        /// <summary>
        /// Server-side gate: ServerAttackEnemy resets it before the start RPC, CmdRollAttack sets
        /// it, and the server coroutine waits on it.
        /// </summary>
        private bool heroRollAttackRequested;

        public bool ClientDisplayInProgress { get => clientDisplayInProgress; set => clientDisplayInProgress = value; }
        public bool RollAttackRequested { get => heroRollAttackRequested; set => heroRollAttackRequested = value; }

        /// <summary>
        /// Server-side gate set before each roll or damage RPC and cleared by any of the three
        /// notify commands, so whichever command arrives releases the current wait.
        /// </summary>
        private bool clientDisplayInProgress;

        void Awake()
        {
            attackDisplayUI = FindObjectOfType<AttackDisplayUI>();
            heroStats = GetComponent<HeroStats>();
        }

        [Client]
        public IEnumerator ClientAttackEnemy(EnemyActor enemyActor)
        {
            // Set before sending the command so the wait below cannot pass before the server's end
            // RPC clears it.
            isBusy = true;
            CmdServerStartAttackEnemy(enemyActor);
            yield return new WaitUntil(() => !isBusy);
        }

        [Command]
        private void CmdServerStartAttackEnemy(EnemyActor enemyActor)
        {
            // A command handler cannot yield, so the multi-step exchange runs as a server
            // coroutine.
            StartCoroutine(ServerAttackEnemy(enemyActor));
        }


        [ClientRpc]
        private void RpcEndAttackEnemy()
        {
            FindObjectOfType<AttackDisplayUI>().EndAttackSequence();
            isBusy = false;
        }

        [ClientRpc]
        public void RpcEndAttackHero()
        {
            FindObjectOfType<AttackDisplayUI>().EndAttackSequence();
            isBusy = false;
        }

        [TargetRpc]
        public void RpcEnableDefendRoll()
        {
            attackDisplayUI.SetRollButtonState(true);
        }

        [ClientRpc]
        private void RpcStartAttackEnemy(EnemyActor enemyActor)
        {
            // hasAuthority lets the display tell whether this client owns the attacking hero.
            FindObjectOfType<AttackDisplayUI>().StartAttack(GetComponent<HeroActor>(), enemyActor, hasAuthority);
        }

        [ClientRpc]
        public void RpcStartEnemyAttack(EnemyAttacker enemyAttacker)
        {
            FindObjectOfType<AttackDisplayUI>().StartDefend(GetComponent<HeroActor>(), enemyAttacker.GetComponent<EnemyActor>());
        }

        [Server]
        private IEnumerator ServerAttackEnemy(EnemyActor enemyActor)
        {

            // A rejected attack still sends the end RPC; otherwise clients would wait on isBusy
            // forever.
            if (!CanAttackTurnValidator.CanAttack(gameObject))
            {
                RpcEndAttackEnemy();
                yield break;
            }

            HeroAttackEventCreator.AttackEnemy(gameObject, enemyActor.gameObject);

            ServerFaceEnemy(enemyActor);

            // Cleared before the start RPC so a request left over from an earlier attack cannot
            // skip the wait.
            heroRollAttackRequested = false;

            RpcStartAttackEnemy(enemyActor);
            yield return new WaitUntil(() => heroRollAttackRequested);

            CombatDiceRoll heroAttackRoll = CombatDiceRoll.Roll(heroStats.AttackDice);
            clientDisplayInProgress = true;
            // Only the display faces are sent to clients; the damage totals stay on the server.
            List<CombatDie.Faces> attacks = new();
            foreach (CombatDie attack in heroAttackRoll.Dice)
            {
                attacks.Add(attack.DisplayFace);
            }
            RpcHeroAttackRoll(attacks.ToArray());
            yield return new WaitUntil(() => !clientDisplayInProgress);

            // With zero attack damage the enemy does not roll defense and nothing is damaged.
            if (heroAttackRoll.HeroAttackDamage > 0)
            {
                int enemyDefendDice = 2; //General enemy without defense
                // Keeps the two-dice fallback when the enemy is missing or has no EnemyStats.
                if (enemyActor != null && enemyActor.GetComponent<EnemyStats>() != null)
                {
                    enemyDefendDice = enemyActor.GetComponent<EnemyStats>().DefendDice;
                }
                CombatDiceRoll enemyDefendRoll = CombatDiceRoll.Roll(enemyDefendDice);
                clientDisplayInProgress = true;
                List<CombatDie.Faces> blocks = new();
                foreach (CombatDie block in enemyDefendRoll.Dice)
                {
                    blocks.Add(block.DisplayFace);
                }
                RpcEnemyDefendRoll(blocks.ToArray());
                yield return new WaitUntil(() => !clientDisplayInProgress);
                
                // Example: attack 3 against defense 1 deals 2. Equal totals still send a damage
                // RPC for 0, and a higher defense sends no damage RPC at all.
                if (heroAttackRoll.HeroAttackDamage >= enemyDefendRoll.EnemyDefendDamage)
                {    
                    int damageAmount = heroAttackRoll.HeroAttackDamage - enemyDefendRoll.EnemyDefendDamage;
                    RpcEnemyTakeDamage(damageAmount);
                    // The damage display runs even without EnemyStats; only the health change
                    // needs the component.
                    if (enemyActor.GetComponent<EnemyStats>() != null)
                    {
                        enemyActor.GetComponent<EnemyStats>().TakeDamage(damageAmount);
                    }
                }

                enemyDefendRoll = null;
            }
            RpcEndAttackEnemy();
        }

        [ClientRpc]
        private void RpcEnemyTakeDamage(int damageAmount)
        {
            FindObjectOfType<AttackDisplayUI>().EnemyTakeDamage(damageAmount);
        }

        [ClientRpc]
        public void RpcHeroTakeDamage(int damageAmount)
        {
            FindObjectOfType<AttackDisplayUI>().HeroTakeDamage(damageAmount);
        }

        [Client]
        public void NotifyEnemyTakeDamageCompleted()
        {
            // Only the owning client reports, so the server gets one completion per display step,
            // not one from each client.
            if (!hasAuthority)
            {
                return;
            }
            CmdNotifyEnemyTakeDamageCompleted();
        }

        [Command]
        void CmdNotifyEnemyTakeDamageCompleted()
        {
            clientDisplayInProgress = false;
        }

        [ClientRpc]
        private void RpcEnemyDefendRoll(CombatDie.Faces[] enemyDefend)
        {
            FindObjectOfType<AttackDisplayUI>().EnemyRollDefend(enemyDefend);
        }

        [ClientRpc]
        public void RpcHeroDefendRoll(CombatDie.Faces[] heroDefend)
        {
            FindObjectOfType<AttackDisplayUI>().HeroRollDefend(heroDefend);
        }

        [Client]
        public void NotifyEnemyRollDefendCompleted()
        {
            // Same owner-only rule as the damage notification; this one ends the wait after the
            // enemy's defense roll display.
            if (!hasAuthority)
            {
                return;
            }
            CmdNotifyEnemyRollDefendCompleted();
        }

        [Command]
        void CmdNotifyEnemyRollDefendCompleted()
        {
            clientDisplayInProgress = false;
        }

        [Client]
        public void NotifyHeroAttackRollCompleted()
        {
            // Owner-only as well; this report ends the wait after the hero's attack roll display.
            if (!hasAuthority)
            {
                return;
            }
            CmdNotifyHeroAttackRollCompleted();
        }

        [Command]
        void CmdNotifyHeroAttackRollCompleted()
        {
            clientDisplayInProgress = false;
        }

        [ClientRpc]
        private void RpcHeroAttackRoll(CombatDie.Faces[] heroAttack)
        {
            FindObjectOfType<AttackDisplayUI>().HeroRollAttack(heroAttack);
        }

        [ClientRpc]
        public void RpcEnemyAttackRoll(CombatDie.Faces[] enemyAttack)
        {
            FindObjectOfType<AttackDisplayUI>().EnemyRollAttack(enemyAttack);
        }

        [Client]
        public void RequestedRollAttack()
        {
            // Sets the server flag that ServerAttackEnemy waits on after its start RPC; a call
            // outside that wait is cleared by the reset before the next attack's start RPC.
            CmdRollAttack();
        }

        [Command]
        void CmdRollAttack()
        {
            heroRollAttackRequested = true;
        }

        [Server]
        public void ServerFaceEnemy(EnemyActor enemyActor)
        {
            // Both turn about the world up axis, so the attacker and the enemy each face the
            // other.
            gameObject.transform.LookAt(enemyActor.transform, Vector3.up);
            enemyActor.transform.LookAt(gameObject.transform, Vector3.up);
        }
    }
}
