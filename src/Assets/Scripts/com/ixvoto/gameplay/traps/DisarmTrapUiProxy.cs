/*
 * Coordinates a networked roll to disarm a trap. The server starts the flow and waits while every
 * client's disarm UI opens. A client then asks the server to roll, and the server rolls one combat
 * die and broadcasts its face for display. 2.5 seconds later it releases the waiting coroutine.
 * The serverDisarmInProgress flag is the state shared between that waiting coroutine and the
 * delayed reset.
 */
using System.Collections;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    public class DisarmTrapUiProxy : NetworkBehaviour
    {
        private bool serverDisarmInProgress;

        /// <summary>
        /// Assigned only inside the server-side roll, so clients get the face through the RPC
        /// argument rather than this field.
        /// </summary>
        private CombatDie.Faces lastRoll;

        public CombatDie.Faces GetLastRoll()
        {
            return lastRoll;
        }

        [Server]
        public IEnumerator ServerStartDisarmTrap(GameObject hero)
        {
            serverDisarmInProgress = true;
            RpcStartDisarmTrap(hero);
            // The coroutine ends only after FinishDiceRoll clears the flag, so a caller yielding
            // on it waits until a roll has been made and shown.
            yield return new WaitUntil(() => !serverDisarmInProgress);
        }

        [ClientRpc]
        private void RpcStartDisarmTrap(GameObject hero)
        {
            FindObjectOfType<DisarmTrapDisplayUI>().StartDisarmTrap(hero);
        }

        [Client]
        public void RequestedRollDisarmTrap(GameObject hero)
        {
            CmdRollDisarmTrap(hero);
        }

        [Command]
        private void CmdRollDisarmTrap(GameObject hero)
        {
            RollDisarmTrap(hero);
        }

        [Server]
        private void RollDisarmTrap(GameObject hero)
        {
            var roll = CombatDiceRoll.Roll(1);
            lastRoll = roll.Dice[0].DisplayFace;

            // rpc: roll "animation"
            RpcDisarmTrapRoll(lastRoll);
            Invoke(nameof(FinishDiceRoll), 2.5f);
        }

        private void FinishDiceRoll()
        {
            serverDisarmInProgress = false;
        }

        [ClientRpc]
        private void RpcDisarmTrapRoll(CombatDie.Faces displayFace)
        {
            FindObjectOfType<DisarmTrapDisplayUI>().RollDiceForDisarm(displayFace);
        }
    }
}
