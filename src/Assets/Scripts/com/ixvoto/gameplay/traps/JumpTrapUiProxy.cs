/*
 * Runs one jump-trap roll as a wait on the server. ServerStartJumpTrap sets a flag, opens the
 * display on every client and yields until the flag clears. The owning client's roll request
 * reaches RollJumpTrap through a Command, which rolls one combat die and stores it for
 * GetLastRoll. It then shows the roll on the clients and clears the flag 2.5 seconds later.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.combat;
using com.ixvoto.gameplay.ui;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class JumpTrapUiProxy : NetworkBehaviour
    {
        /// <summary>
        /// The flag belongs to each instance, so the wait ends only when the roll runs on this same
        /// component.
        /// </summary>
        private bool serverJumpTrapInProgress;
        private CombatDie.Faces lastRoll;

        /// <summary>
        /// Meaningful after ServerStartJumpTrap finishes; before any roll it holds the enum's
        /// default value.
        /// </summary>
        public CombatDie.Faces GetLastRoll()
        {
            return lastRoll;
        }

        [Server]
        public IEnumerator ServerStartJumpTrap(GameObject hero)
        {
            serverJumpTrapInProgress = true;
            RpcStartJumpTrap(hero);
            yield return new WaitUntil(() => !serverJumpTrapInProgress);
        }

        [ClientRpc]
        private void RpcStartJumpTrap(GameObject hero)
        {
            JumpTrapDisplayUI ui = FindObjectOfType<JumpTrapDisplayUI>();
            ui.StartJumpTrap(hero);
        }

        [Client]
        public void RequestedRollJumpTrap(GameObject hero)
        {
            HeroController heroController = hero.GetComponent<HeroController>();
            if (heroController != null)
            {
                // Cancels the trap approach mode locally before the roll request is sent.
                heroController.SetTrapApproachMode(MoveToTrapMode.None);
            }

            CmdRollJumpTrap(hero);
        }

        [Command]
        private void CmdRollJumpTrap(GameObject hero)
        {
            this.RollJumpTrap(hero);
        }

        [Server]
        private void RollJumpTrap(GameObject hero)
        {
            CombatDiceRoll combatDiceRoll = CombatDiceRoll.Roll(1);
            this.lastRoll = combatDiceRoll.Dice[0].DisplayFace;
            RpcJumpTrapRoll(this.lastRoll);
            // The 2.5-second delay gives clients time to show the roll before the waiting
            // coroutine resumes; the string must match the FinishDiceRoll method name.
            Invoke("FinishDiceRoll", 2.5f);
        }

        private void FinishDiceRoll()
        {
            serverJumpTrapInProgress = false;
        }

        [ClientRpc]
        private void RpcJumpTrapRoll(CombatDie.Faces displayFace)
        {
            JumpTrapDisplayUI ui = FindObjectOfType<JumpTrapDisplayUI>();
            ui.RollDiceForJump(displayFace);
        }
    }
}
