/*
 * Lets a client ask the server, through a Mirror command, to roll falling-rock trap damage for the
 * hero this component sits on. The server rolls three combat dice and shows the faces on every
 * client. It then applies one point of damage per Yellow1 face to the hero's HeroStats and records
 * the trap event.
 */
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.ui;

using Mirror;

using UnityEngine;

namespace com.ixvoto.gameplay {
    public class FallingRockTrapUiProxy : NetworkBehaviour {
        [Client]
        public void RequestedRollFallingRockTrapDamage(GameObject trap)
        {
            CmdRollFallingRockTrapDamage(trap);
        }

        [Command]
        private void CmdRollFallingRockTrapDamage(GameObject trap) {
            RollFallingRockTrapDamage(trap);
        }

        [Server]
        private void RollFallingRockTrapDamage(GameObject trap) {
            // For example, faces Yellow1, another face and Yellow1 give 2 damage. The faces reach
            // clients before the damage is applied.
            var diceRoll = CombatDiceRoll.Roll(3);

            var rollList = new System.Collections.Generic.List<CombatDie.Faces>();
            foreach(var combatDie in diceRoll.Dice) {
                rollList.Add(combatDie.DisplayFace);
            }

            RpcFallingRockTrapRoll(rollList.ToArray());

            var damage = 0;
            foreach(var die in rollList) {
                if(die == CombatDie.Faces.Yellow1) {
                    ++damage;
                }
            }

            GetComponent<characters.HeroStats>().TakeDamage(damage);

            TriggerFallingRockTrapEventCreator.Trigger(
                gameObject,
                trap,
                damage
            );
        }

        [ClientRpc]
        private void RpcFallingRockTrapRoll(CombatDie.Faces[] displayFaces) {
            var displayUI = FindObjectOfType<FallingBlockTrapDisplayUI>();
            displayUI.RollDiceForDamage(displayFaces);
        }
    }
}
