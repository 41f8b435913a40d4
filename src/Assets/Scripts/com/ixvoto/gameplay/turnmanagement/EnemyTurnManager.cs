using System.Collections;
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.spells;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.turnmanagement
{
    /// <summary>
    /// Handles the execution of all enemy turns on the server, including sleep and tempest checks,
    /// delegation to EnemyAI, and notifying the TurnManager when the enemy phase ends.
    /// </summary>
    public class EnemyTurnManager : NetworkBehaviour
    {
        private TurnManager turnManager;

        private void Awake()
        {
            turnManager = FindObjectOfType<TurnManager>();
            if (turnManager == null)
            {
                UnityEngine.Debug.LogError("TurnManager unable to be found in EnemyTurnManager Awake call.");
            }
        }
        /// <summary>
        /// Subscribes to the Server Turn started event if this is the server
        /// </summary>
        private void OnEnable()
        {
            // This is likely also contingent upon the combat scene running the TurnManager soon after creation
            if (NetworkManager.singleton.mode != NetworkManagerMode.ClientOnly)
            {
                TurnManager.ServerTurnStarted += HandleTurnStarted;
            }
        }

        /// <summary>
        /// Unsubscribes from the Server Turn started event if this is the server
        /// </summary>
        private void OnDisable()
        {
            // This is likely also contingent upon the combat scene running the TurnManager soon after creation
            if (NetworkManager.singleton.mode != NetworkManagerMode.ClientOnly)
            {
                TurnManager.ServerTurnStarted -= HandleTurnStarted;
            }
        }

        /// <summary>
        /// Kicks off enemy turns, or ends turn if player's turn
        /// </summary>
        /// <param name="turn"></param>
        [Server]
        private void HandleTurnStarted(TurnManager.GameTurn turn)
        {
            // Only the single enemy turn in the ring starts the enemy phase here.
            if (turn.IsPlayerTurn)
            {
                return;
            }
            // It's an enemy turn, execute the logic
            StartCoroutine(ExecuteEnemyTurn());
        }

        /// <summary>
        /// Server side handler for all enemy turns, excutes all enemies in order of best AI ratings.
        /// </summary>
        /// <returns></returns>
        [Server]
        private IEnumerator ExecuteEnemyTurn()
        {
            // Get all the active enemies
            List<EnemyActor> enemies = GetAllActiveEnemies();
            // Even with no enemies the turn still has to end, or play would stop on the enemy
            // turn.
            if (enemies == null || enemies.Count == 0)
            {
                // Let the turn that started this one finish first (a synchronous end would start the next turn inside it)
                yield return null;
                EndTurn();
                yield break;
            }

            // Process the turns of all active enemies
            yield return StartCoroutine(ProcessEnemyTurns(enemies));

            // End the turn at the end of the enemy phase
            yield return null; // a frame later, as above: the monsters may have yielded nothing
            EndTurn();
        }

        /// <summary>
        /// Finds all current enemies in the scene and excludes inactive enemies.
        /// </summary>
        /// <returns></returns>
        [Server]
        private List<EnemyActor> GetAllActiveEnemies()
        {
            List<EnemyActor> enemyActors = new List<EnemyActor>();
            // Only active objects are returned, and IsEnemyActive narrows the set further.
            EnemyActor[] allEnemyActors = FindObjectsOfType<EnemyActor>();
            foreach (EnemyActor enemyActor in allEnemyActors)
            {
                if (enemyActor.IsEnemyActive)
                {
                    enemyActors.Add(enemyActor);
                }
            }
            return enemyActors;
        }


        /// <summary>
        /// Ends the enemy turn
        /// </summary>
        [Server]
        private void EndTurn()
        {
            // TurnManager ignores this if the current turn belongs to a player.
            turnManager.EndEnemyTurn();
        }

        /// <summary>
        /// Server side processing for all enemy turns
        /// </summary>
        /// <param name="enemies"></param>
        /// <returns></returns>
        [Server]
        private IEnumerator ProcessEnemyTurns(List<EnemyActor> enemies)
        {
            // The hash set for storing enemies that lose turn(s) due to status effects
            HashSet<EnemyActor> enemiesToRemove = new HashSet<EnemyActor>();

            // First iterate through all enemies looking for those under sleep.
            foreach(EnemyActor enemyActor in enemies)
            {
                // Check if these enemies are asleep
                SpellEffectSleep sleepEffect = enemyActor.GetComponent<SpellEffectSleep>();
                if (sleepEffect != null && sleepEffect.SpellActive)
                {
                    yield return StartCoroutine(sleepEffect.AttemptBreakSleep());
                    // Every sleeping enemy adds at least 2 seconds, so three sleepers delay the
                    // phase by 6 seconds or more.
                    yield return new WaitForSeconds(2f);

                    // Check to ensure that the sleep buff wasn't dispelled or removed immediately by success
                    if (sleepEffect.SpellActive)
                    {
                        // Remove from the set being processed
                        enemiesToRemove.Add(enemyActor);
                        UnityEngine.Debug.Log("Due to sleep - " + enemyActor.EnemyName + " loses turn.");
                    }
                    sleepEffect = null;
                }
            }

            // Now iterate through all enemies looking for those under tempest
            foreach (EnemyActor enemyActor in enemies)
            {
                SpellEffectTempest tempestEffect = enemyActor.GetComponent<SpellEffectTempest>();
                if (tempestEffect != null && tempestEffect.TempestActive)
                {
                    enemiesToRemove.Add(enemyActor);
                    // Cleared as it is applied, so tempest costs exactly one enemy phase.
                    tempestEffect.SetTempestActive(false);
                    UnityEngine.Debug.Log("Due to tempest - " + enemyActor.EnemyName + " loses turn.");
                }
            }

            // Update the list to not contain those removed due to spell effects
            foreach (EnemyActor enemyActor in enemiesToRemove)
            {
                enemies.Remove(enemyActor);
            }

            // Process the remaining enemies
            while (enemies.Count > 0)
            {
                // Get the best enemy to process turn on
                EnemyActor bestEnemy = GetBestEnemyForTurn(enemies);
                if (bestEnemy != null)
                {
                    yield return StartCoroutine(RunSingleEnemyTurn(bestEnemy));
                    // Remove this enemy from the list
                    enemies.Remove(bestEnemy);
                }
                // Remove first item if invalid - typically at demise prior to executing
                if (enemies.Count > 0 && enemies[0] == null)
                {
                    enemies.RemoveAt(0);
                }
            }
        }

        ///Runs a single enemy's AI turn and waits until it finishes
        [Server]
        private IEnumerator RunSingleEnemyTurn(EnemyActor enemyActor)
        {
            if (enemyActor == null)
            {
                UnityEngine.Debug.LogError("enemyActor passed to RunSingleEnemyTurn is null");
                yield break;
            }
            // Get the EnemyAI component
            EnemyAI enemyAI = enemyActor.GetComponent<EnemyAI>();
            if (enemyAI == null)
            {
                UnityEngine.Debug.LogError($"Enemy {enemyActor.gameObject.name} has no EnemyAI component");
                yield break;
            }
            // Delegate the logic to turn to the enemy
            yield return StartCoroutine(enemyAI.ProcessEnemyTurn());
        }

        /// <summary>
        /// Determine which is the best enemy to process a turn on.
        /// </summary>
        /// <param name="enemyActors"></param>
        /// <returns></returns>
        [Server]
        private EnemyActor GetBestEnemyForTurn (List<EnemyActor> enemyActors)
        {
            EnemyActor bestEnemy = null;
            // Starting at negative infinity lets any rated AI win, even one with a negative
            // rating. Because the comparison is strict, ties keep the earlier enemy.
            float bestRating = float.NegativeInfinity;
            foreach(EnemyActor enemyActor in enemyActors)
            {
                // Skip if the current enemy is null
                if (enemyActor == null)
                    continue;
                EnemyAI enemyAI = enemyActor.GetComponent<EnemyAI>();
                if (enemyAI != null)
                {
                    // Calculate the action rating for this AI based on current conditions
                    float currentRating = enemyAI.CalculateActionRating();
                    
                    // Check if this current enemy is a better choice for turn than a prior enemy
                    if (currentRating > bestRating)
                    {
                        bestRating = currentRating;
                        bestEnemy = enemyActor;
                    }
                }
                // If enemy has no AI, it is chosen with a rating of 0 only while the best rating so far is below 0.
                else if (bestRating < -Mathf.Epsilon)
                {
                    bestRating = 0;
                    bestEnemy = enemyActor;
                }
            }
            // Return the enemy with the highest rating
            return bestEnemy;
        }
    }
}
