/*
 * Runs a secret-door search for the hero this component is on. The client coroutine raises isBusy,
 * sends a command and waits. The server validates the turn and records the search. It then reveals
 * each unfound secret door that has a search target in the hero's room with a clear line of sight,
 * and plays a success or failure sound on all clients. Finally it clears isBusy through an RPC,
 * which releases the waiting coroutine.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.menu.common;

using Mirror;

using UnityEngine;

namespace com.ixvoto.gameplay {
    public class SecretDoorSearcher : NetworkBehaviour {
        /// <summary>
        /// Shared between the client coroutine and RpcEndSearchForSecretDoors. The wait ends only
        /// when that RPC arrives, including when validation fails.
        /// </summary>
        private bool isBusy;   

        private void Awake() {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        }

        [Client]
        public IEnumerator SearchForSecretDoors()
        {
            isBusy = true;
            CmdServerSearchForSecretDoors();
            yield return new WaitUntil(() => !isBusy);
        }

        [Command]
        private void CmdServerSearchForSecretDoors() {
            StartCoroutine(ServerSearchForSecretDoors());
        }

        // Runs on the server.
        [Server]
        private IEnumerator ServerSearchForSecretDoors() {
            if (!CanSearchForSecretDoorsTurnValidator.CanSearchForDoors(gameObject)) {
                // Even a rejected search must end with this RPC, or the client coroutine would
                // wait forever.
                RpcEndSearchForSecretDoors();
                yield break;
            }

            SearchForSecretDoorsEventCreator.SearchForSecretDoors(gameObject);

            // Positions are rounded to grid cells before the room lookup, so (2.6, 0, 3.4) becomes
            // (3, 0, 3).
            var position = Vector3Int.RoundToInt(transform.position);
            var heroRoom = RoomManager.LocationToRoom(position);
            var anyDoorFound = false;
            var secretDoors = FindObjectsOfType<SecretDoor>();
            foreach(var secretDoor in secretDoors) {
                if(!secretDoor.IsFound) {
                    foreach(var location in secretDoor.SearchTargets) {
                        var doorPosition = Vector3Int.RoundToInt(location.position);
                        var doorRoom = RoomManager.LocationToRoom(doorPosition);
                        if(doorRoom == heroRoom) {
                            var pathIsClear = !CollisionTest.PathIntersects(position, doorPosition, CollisionTest.HERO_VISIBILITY_OBSTRUCTIONS_ARRAY);
                            if(pathIsClear) {
                                anyDoorFound = true;
                                secretDoor.ServerEnableDoor();
                            }
                        }
                    }
                }
            }

            if(anyDoorFound) {
                RpcSecretDoorSearchSuccess();
            } else {
                RpcSecretDoorSearchFailure();
            }

            // Sent after the sound RPC so clients receive the result before the search is reported
            // finished.
            RpcEndSearchForSecretDoors();
        }

        [ClientRpc]
        private void RpcEndSearchForSecretDoors() {
            isBusy = false;
        }

        [ClientRpc]
        private void RpcSecretDoorSearchSuccess() {
            soundEffectPlayer.PlayAudio(secretDoorSearchSuccessClip);
        }

        [ClientRpc]
        private void RpcSecretDoorSearchFailure() {
            soundEffectPlayer.PlayAudio(secretDoorSearchFailClip);
        }

        [SerializeField]
        private AudioClip secretDoorSearchSuccessClip;

        [SerializeField]
        private AudioClip secretDoorSearchFailClip;

        private SoundEffectPlayer soundEffectPlayer;
    }
}
