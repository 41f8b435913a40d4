using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.ui;

using Mirror;

using UnityEngine;

namespace com.ixvoto.gameplay {
    public class FallingRockTrapUiProxy : NetworkBehaviour {
        [Client]
        public void RequestedRollFallingRockTrapDamage(GameObject trap)
        {
            if(!NetworkClient.active) {
                Debug.LogWarning("[Client] function 'System.Void com.ixvoto.gameplay.FallingRockTrapUiProxy::RequestedRollFallingRockTrapDamage(UnityEngine.GameObject)' called when client was not active");
                return;
            }

            CmdRollFallingRockTrapDamage(trap);
        }

        [Command]
        private void CmdRollFallingRockTrapDamage(GameObject trap) {
            RollFallingRockTrapDamage(trap);
        }

        [Server]
        private void RollFallingRockTrapDamage(GameObject trap) {
            if(!NetworkServer.active) {
                Debug.LogWarning("[Server] function 'System.Void com.ixvoto.gameplay.FallingRockTrapUiProxy::RollFallingRockTrapDamage(UnityEngine.GameObject)' called when server was not active");
                return;
            }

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
