/*
 * Runs a hero's movement dice roll across the network. The owning client's coroutine sets a busy
 * flag, asks the server to roll, and waits until the server clears the flag. The server shows the
 * dice count on every client's roll display and pauses. It then rolls each die, sends the faces
 * back, raises completion events with the total and notifies roll-completed listeners before
 * releasing the client.
 */
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.ui;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroMovementDiceRoller : NetworkBehaviour
    {
        [SerializeField] float rollMovementDisplayTime = 1f;
        private HeroStats heroStats;

        /// <summary>
        /// Cleared only by RpcEndRollMovement; while true the client coroutine keeps waiting.
        /// </summary>
        bool isBusy = false;
        private void Awake()
        {
            heroStats = GetComponent<HeroStats>();
        }

        [Client]
        public IEnumerator ClientRunRollMovement()
        {
            // Set before the command is sent, since a false flag would end the wait below at once.
            isBusy = true;
            CmdServerStartRollMovement();
            yield return new WaitUntil(() => !isBusy);
        }

        [Command]
        private void CmdServerStartRollMovement()
        {
            StartCoroutine(ProcessRollMovement());
        }

        [Server]
        private IEnumerator ProcessRollMovement()
        {
            int diceCount = heroStats.MovementDice;
            RpcStartRollMovement(diceCount);
            RollMovementStartedEventCreator.RollMovementStarted(gameObject);


            // Realtime wait, so the display pause ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(rollMovementDisplayTime);

            List<int> resultList = new List<int>();

            for (int i = 0; i < diceCount; i++)
            {
                // The int overload excludes the upper bound, giving 1 to 6; with MovementDice 2
                // and faces 3 and 5, the completed event receives 8.
                resultList.Add(UnityEngine.Random.Range(1, 7));
            }

            RpcMovementRollResults(resultList.ToArray());

            RollMovementCompletedEventCreator.RollMovementCompleted(gameObject, resultList.Sum());
            foreach (IMovementRollCompletedAware rollAware in GetComponents<IMovementRollCompletedAware>())
            {
                rollAware.MovementRollCompleted(gameObject);
            }

            // Sent last, so the client resumes only after every listener has handled the roll.
            RpcEndRollMovement();
        }

        public static int GetMovementDieRoll()
        {
            return UnityEngine.Random.Range(1, 7);
        }

        /// <summary>
        /// With no connection argument, Mirror delivers this to the object's owning client, the one
        /// waiting in ClientRunRollMovement.
        /// </summary>
        [TargetRpc]
        private void RpcEndRollMovement()
        {
            isBusy = false;
        }

        [ClientRpc]
        private void RpcStartRollMovement(int diceCount)
        {
            FindObjectOfType<MovementDiceRollUI>().StartDiceRoll(diceCount);
        }

        [ClientRpc]
        private void RpcMovementRollResults(int[] diceOutcome)
        {
            FindObjectOfType<MovementDiceRollUI>().StopDiceRoll(diceOutcome);
        }

    }
}
