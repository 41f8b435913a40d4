using System.Collections;
using System.Collections.Generic;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.spells;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.ui;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.combat
{
    /// <summary>
    /// The server drives the attack sequence and pauses after each roll until the owning client
    /// reports that the display has finished.
    /// </summary>
    public class HeroAttacker : NetworkBehaviour
    {
        [SerializeField] private AudioClip[] damageClips;
        private AttackDisplayUI attackDisplayUI;
        private HeroAttackDice heroAttackDice;
        private bool clientAttackingEnemy;
        private bool heroRollAttackRequested;
        private bool clientDisplayInProgress;

        public bool ClientDisplayInProgress
        {
            get => clientDisplayInProgress;
            set => clientDisplayInProgress = value;
        }

        public bool RollAttackRequested
        {
            get => heroRollAttackRequested;
            set => heroRollAttackRequested = value;
        }

        private void Awake()
        {
            attackDisplayUI = FindObjectOfType<AttackDisplayUI>();
            heroAttackDice = GetComponent<HeroAttackDice>();
        }

        //function called only on client by Local character controlled Hero object
        [Client]
        public IEnumerator ClientAttackEnemy(GameObject enemy)
        {
            clientAttackingEnemy = true;
            CmdServerStartAttackEnemy(enemy);
            // Cleared only when RpcEndAttackEnemy or RpcEndAttackHero reaches this client.
            yield return new WaitUntil(() => !clientAttackingEnemy);
        }

        //function called only on server (StartCoroutine)
        [Command]
        private void CmdServerStartAttackEnemy(GameObject enemy)
        {
            StartCoroutine(ServerAttackEnemy(enemy));
        }

        //RPC message sent from server to all clients to end the attack sequence
        [ClientRpc]
        private void RpcEndAttackEnemy()
        {
            FindObjectOfType<AttackDisplayUI>().EndAttackSequence();
            clientAttackingEnemy = false;
        }

        //function called only on server
        [Server]
        private IEnumerator ServerAttackEnemy(GameObject enemy)
        {
            // The turn rule is checked again on the server, because the client's selection check
            // may be out of date by now.
            CanAttackTurnValidator.HeroAttackAllowedMode attackType = CanAttackTurnValidator.CanAttack(gameObject);
            if (attackType == CanAttackTurnValidator.HeroAttackAllowedMode.None)
            {
                RpcEndAttackEnemy();
                yield break;
            }

            HeroAttackEventCreator.AttackEnemy(gameObject, enemy);

            yield return StartCoroutine(RunServerAttackEnemyWorker(enemy));
        }

        //RPC message sent from server to all clients to end the attack sequence (all clients)
        [ClientRpc]
        public void RpcEndAttackHero()
        {
            FindObjectOfType<AttackDisplayUI>().EndAttackSequence();
            clientAttackingEnemy = false;
        }

        //TargetRPC message sent from server to client to enable defend roll button (hero client only)
        [TargetRpc]
        public void RpcEnableDefendRoll()
        {
            attackDisplayUI.SetRollButtonState(true);
        }

        //RPC message sent from server to all client to start attack sequence (all clients)
        [ClientRpc]
        private void RpcStartAttackEnemy(GameObject enemy)
        {
            FindObjectOfType<AttackDisplayUI>().StartAttack(GetComponent<HeroActor>(), enemy.GetComponent<EnemyActor>(), hasAuthority);
        }

        [ClientRpc]
        public void RpcStartEnemyAttack(GameObject enemyAttacker)
        {
            FindObjectOfType<AttackDisplayUI>().StartDefend(GetComponent<HeroActor>(), enemyAttacker.GetComponent<EnemyActor>());
        }


        /// <summary>
        /// When attackDice is given, the weapon is not read, so the attack is never treated as
        /// thrown. A given defendDice replaces the enemy's own count.
        /// </summary>
        [Server]
        public IEnumerator RunServerAttackEnemyWorker(GameObject enemy, int? attackDice = null,
            int? defendDice = null)
        {
            ServerFaceEnemy(enemy);

            var attackType = AttackTypes.Adjacent;
            if (attackDice == null)
            {
                var equipment = GetComponent<Equipment>();
                if (equipment != null)
                {
                    if (equipment.GetItemInSlot(EquipLocation.Weapon) is WeaponItem weapon)
                    {
                        attackType = weapon.GetAttackType();
                    }
                }
            }

            var isThrowingWeapon = false;
            // A throwing weapon counts as thrown only when the target is not a side neighbour.
            // This is decided before the hero moves to face the enemy.
            if (attackType == AttackTypes.AdjacentOrThrown && !AttackLogic.CanHeroAttackAdjacent(gameObject, enemy))
            {
                isThrowingWeapon = true;
            }

            // Reset before the RPC so a request left over from an earlier attack cannot skip the
            // wait.
            heroRollAttackRequested = false;
            RpcStartAttackEnemy(enemy);
            yield return new WaitUntil(() => heroRollAttackRequested);

            if (attackDice == null)
            {
                // A hero without HeroAttackDice rolls zero dice.
                attackDice = heroAttackDice == null ? 0 : heroAttackDice.CalculateAttackDice(enemy, out _, out _);
            }

            var heroRolledAttack = CombatDiceRoll.Roll(attackDice ?? 0);
            // Raised before the RPC so the client's completion command always finds it set.
            clientDisplayInProgress = true;
            var heroFaces = new List<CombatDie.Faces>();
            foreach (var combatDie in heroRolledAttack.Dice)
            {
                heroFaces.Add(combatDie.DisplayFace);
            }

            RpcHeroAttackRoll(heroFaces.ToArray());
            yield return new WaitUntil(() => !clientDisplayInProgress);

            // The enemy rolls defence only if the attack scored damage.
            if (heroRolledAttack.HeroAttackDamage > 0)
            {
                // An enemy without EnemyDefendDice defends with 2 dice.
                var enemyDefendDice = 2;
                if (enemy != null && enemy.GetComponent<EnemyDefendDice>() != null)
                {
                    enemyDefendDice = enemy.GetComponent<EnemyDefendDice>().CalculateDefendDice(gameObject);
                }

                var sleepSpell = enemy.GetComponent<SpellEffectSleep>();
                if (sleepSpell != null && sleepSpell.SpellActive)
                {
                    // A sleeping enemy rolls no defence, unless defendDice overrides it below.
                    enemyDefendDice = 0;
                }
                var enemyRoll = CombatDiceRoll.Roll(defendDice ?? enemyDefendDice);
                clientDisplayInProgress = true;
                var enemyFaces = new List<CombatDie.Faces>();
                foreach (var combatDie in enemyRoll.Dice)
                {
                    enemyFaces.Add(combatDie.DisplayFace);
                }

                RpcEnemyDefendRoll(enemyFaces.ToArray());
                yield return new WaitUntil(() => !clientDisplayInProgress);

                // Damage is attack minus defence. For example, 3 attack against 1 defence deals 2.
                // When the numbers are equal, 0 damage is still sent to clients. A larger defence
                // deals nothing.
                if (heroRolledAttack.HeroAttackDamage >= enemyRoll.EnemyDefendDamage)
                {
                    var damageToEnemy = heroRolledAttack.HeroAttackDamage - enemyRoll.EnemyDefendDamage;
                    RpcEnemyTakeDamage(damageToEnemy);
                    var health = enemy.GetComponent<CharacterHealth>();
                    if (health != null)
                    {
                        // Waits for the health change to finish before checking for a kill.
                        yield return health.AdjustHealth(-damageToEnemy);
                        if (health.Health <= 0)
                        {
                            var quest = FindObjectOfType<QuestBase>();
                            if(quest!=null){
                                quest.HeroKilledEnemy(gameObject, enemy);
                            }
                        }
                    }
                }
            }

            // Notified whether or not the attack hit.
            NotifyAttackAwareObjects(enemy);

            //If it is a throwing weapon - remove from hero
            if(isThrowingWeapon)
            {
                var inventoryEquipment = GetComponent<Equipment>();
                if(inventoryEquipment!=null){
                    inventoryEquipment.RemoveItem(EquipLocation.Weapon);
                }
            }

            RpcEndAttackEnemy();
        }

        [Server]
        private void NotifyAttackAwareObjects(GameObject enemy)
        {
            var attackAwaredHeroObjects = GetComponents<IAttackCompletedAware>();
            foreach (var attackAware in attackAwaredHeroObjects)
            {
                attackAware.AttackCompleted(gameObject, enemy, true);
            }

            if (enemy != null)
            {
                var attackAwareEnemyObjects = enemy.GetComponents<IAttackCompletedAware>();
                foreach (var attackAware in attackAwareEnemyObjects)
                {
                    attackAware.AttackCompleted(gameObject, enemy, true);
                }
            }
        }

        //RPC message sent from server to all clients indicating enemy should animate taking damage and swap sprite
        [ClientRpc]
        private void RpcEnemyTakeDamage(int damageAmount)
        {
            FindObjectOfType<AttackDisplayUI>().EnemyTakeDamage(damageAmount);
        }

        //RPC messag sent from server to clients to animate hero takeing damage and swap sprite
        [ClientRpc]
        public void RpcHeroTakeDamage(int damageAmount)
        {
            FindObjectOfType<AttackDisplayUI>().HeroTakeDamage(damageAmount);
        }

        //Command from client to server that the enemy has completed animating taking damage
        [Client]
        public void NotifyEnemyTakeDamageCompleted()
        {
            // Only the owning client reports, so each display step clears the server's wait once.
            if (!hasAuthority)
            {
                return;
            }

            CmdNotifyEnemyTakeDamageCompleted();
        }

        /// <summary>
        /// These three completion commands all clear the same flag. The server only learns that the
        /// current display step has ended.
        /// </summary>
        [Command]
        private void CmdNotifyEnemyTakeDamageCompleted()
        {
            clientDisplayInProgress = false;
        }

        //RPC message sent from server to clients indicating enemy rolle to defend and to display
        [ClientRpc]
        private void RpcEnemyDefendRoll(CombatDie.Faces[] enemyDefend)
        {
            FindObjectOfType<AttackDisplayUI>().EnemyRollDefend(enemyDefend);
        }

        //RPC messag esent from server to client indicating hero rolled defend and to display
        [ClientRpc]
        public void RpcHeroDefendRoll(CombatDie.Faces[] heroDefend)
        {
            FindObjectOfType<AttackDisplayUI>().HeroRollDefend(heroDefend);
        }

        //Command from client to server indicating enemy defend display completed
        [Client]
        public void NotifyEnemyRollDefendCompleted()
        {
            if (!hasAuthority)
            {
                return;
            }

            CmdNotifyEnemyRollDefendCompleted();
        }

        [Command]
        private void CmdNotifyEnemyRollDefendCompleted()
        {
            clientDisplayInProgress = false;
        }

        //Command from client to server indicating hero attack display completed
        [Client]
        public void NotifyHeroAttackRollCompleted()
        {
            if (!hasAuthority)
            {
                return;
            }

            CmdNotifyHeroAttackRollCompleted();
        }

        [Command]
        private void CmdNotifyHeroAttackRollCompleted()
        {
            clientDisplayInProgress = false;
        }

        //RPC message sent from server to client indicating hero rolled to attack and to display
        [ClientRpc]
        private void RpcHeroAttackRoll(CombatDie.Faces[] heroAttack)
        {
            FindObjectOfType<AttackDisplayUI>().HeroRollAttack(heroAttack);
        }

        //RPC message sent from server to client that enemy rolled to attack and to display
        [ClientRpc]
        public void RpcEnemyAttackRoll(CombatDie.Faces[] enemyAttack)
        {
            FindObjectOfType<AttackDisplayUI>().EnemyRollAttack(enemyAttack);
        }

        //Command sent from client to server indicating they should attack
        [Client]
        public void RequestedRollAttack()
        {
            CmdRollAttack();
        }

        [Command]
        private void CmdRollAttack()
        {
            // Releases the wait in RunServerAttackEnemyWorker.
            heroRollAttackRequested = true;
        }

        //Point the attacker and attacked game objects at each other
        [Server]
        public void ServerFaceEnemy(GameObject enemy)
        {
            // Attacker and target are turned to face each other.
            gameObject.transform.LookAt(enemy.transform, Vector3.up);
            enemy.transform.LookAt(gameObject.transform, Vector3.up);
        }
    }
}
