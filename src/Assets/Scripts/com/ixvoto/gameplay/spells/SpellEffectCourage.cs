using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Adds 2 attack dice while active. It ends when the hero completes an attack, or when no
    /// active enemy shares the hero's room or can see the hero.
    /// </summary>
    public class SpellEffectCourage : NetworkBehaviour, IHeroAttackDiceModifier, IAttackCompletedAware
    {
        [SyncVar]
        bool spellActive;

        public bool SpellActive { get => spellActive;
        }

        [Server]
        public void SetSpellActive(bool state)
        {
            spellActive = state;
            // Resetting the timer gives a new activation a full second before its first check.
            timeSinceLastActiveCheck = 0.0f;
        }

        float timeSinceLastActiveCheck;

        /// <summary>
        /// ServerCallback limits Update to the server; on clients it does nothing.
        /// </summary>
        [ServerCallback]
        void Update()
        {
            if (!SpellActive)
            {
                return;
            }

            // Check about once a second whether the courage effect should end.
            timeSinceLastActiveCheck += Time.deltaTime;
            if (timeSinceLastActiveCheck > 1.0f)
            {
                timeSinceLastActiveCheck = 0f;
                CheckForCourageDestroy();
            }
        }

        private void CheckForCourageDestroy()
        {
            try
            {
                Vector3Int heroLoc = Vector3Int.RoundToInt(gameObject.transform.position);
                int heroRoom = RoomManager.LocationToRoom(heroLoc);

                EnemyActor[] enemies = FindObjectsOfType<EnemyActor>();
                foreach (var enemy in enemies)
                {
                    if (enemy.IsEnemyActive)
                    {
                        // An active enemy in the same room as the hero keeps courage active.
                        int enemyRoom = RoomManager.LocationToRoom(Vector3Int.RoundToInt(enemy.gameObject.transform.position));
                        // A negative room means a location outside any room, so a hero and an
                        // enemy both outside rooms do not count as sharing one.
                        if (enemyRoom >= 0 && enemyRoom == heroRoom)
                        {
                            return;
                        }
                    }
                }

                // Check if enemy can "see" the courage target hero.   If so, then don't reset the spell since
                // this is needed.

                foreach (var enemy in enemies)
                {
                    if (enemy.IsEnemyActive)
                    {
                        EnemyActor enemyActor = enemy.GetComponent<EnemyActor>();
                        if (enemyActor == null)
                        {
                            continue;
                        }


                        Vector3Int enemyLoc = Vector3Int.RoundToInt(enemy.transform.position);
                        // The enemy sees the hero if nothing blocks the path, or if the first hit
                        // belongs to that same enemy.
                        if (!CollisionTest.PathIntersects(
                            heroLoc,
                            enemyLoc,
                            CollisionTest.HERO_SPELL_CAST_OBSTRUCTIONS_ARRAY,
                            out RaycastHit hit))
                        {
                            // Nothing in the way, so the actor can see courage target.
                            return;
                        }

                        if (hit.transform.gameObject.GetComponentInParent<EnemyActor>() == enemyActor)
                        {
                            // Actor can see courage target.
                            return;
                        }
                    }
                }

                // Set spell off.
                SetSpellActive(false);

                UnityEngine.Debug.Log("Lost enemy visibility, removing courage effect from " + gameObject.name);
            }
            catch {
                // Probably a disconnected or destroyed hero?
            }
        }

        void IAttackCompletedAware.AttackCompleted(GameObject hero, GameObject enemy, bool heroIsAttacker)
        {
            // Only the hero's own attack ends courage; being attacked does not.
            if (heroIsAttacker)
            {
                // Once the hero completes their attack move, remove the spell protections.
                spellActive = false;
            }
        }

        int IHeroAttackDiceModifier.GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = false;
            isDebuffed = false;

            if (!spellActive)
            {
                return currentDice;
            }

            // The summing up the dice, add +2 to dice
            if (updatePhase == HeroAttackDice.ATTACK_DICE_MODIFIER_PHASE_ADDSUB)
            {
                isBuffed = true;
                return currentDice + 2;
            }

            // Else no mod to dice.
            return currentDice;
        }
    }
}
