/*
 * Lets a client ask the server to search for secret doors and wait for the answer.
 * SearchForSecretDoors sets a busy flag, sends the command and yields until the server's targeted
 * reply clears it. The server checks the turn rules and scans every unfound SecretDoor for a
 * search point in the hero's room with an unobstructed path. It reveals matches, plays a success
 * or failure sound on all clients and then releases the waiting client.
 */
using System.Collections;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.menu.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.doors
{

    public class SecretDoorSearcher : NetworkBehaviour
    {

        [Tooltip("The audio clip to play when successfully searching for a hidden door.")]
        [SerializeField] AudioClip secretDoorSearchSuccessClip;
        [Tooltip("The audio clip to play when failed searching for a hidden door.")]
        [SerializeField] AudioClip secretDoorSearchFailClip;

        private bool clientIsSearchingForDoors = false;
        private SoundEffectPlayer soundEffectPlayer;

        private void Awake()
        {
            this.soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        }

        [Client]
        public IEnumerator SearchForSecretDoors()
        {
            clientIsSearchingForDoors = true;
            CmdServerSearchForSecretDoors();
            // Callers can yield on this coroutine to block until the server has finished,
            // including when the search is refused.
            yield return new WaitUntil(() => !clientIsSearchingForDoors);
        }

        [Command]
        private void CmdServerSearchForSecretDoors()
        {
            StartCoroutine(ServerSearchForSecretDoors());
        }

        [Server]
        private IEnumerator ServerSearchForSecretDoors()
        {
            if (!CanSearchForSecretDoorsTurnValidator.CanSearchForDoors(gameObject))
            {
                // A refused search still releases the client, but plays no sound.
                RpcEndSearchForSecretDoors();
                yield break;
            }

            SearchForSecretDoorsEventCreator.SearchForSecretDoors(gameObject);

            // Positions are rounded to grid cells, so a hero at (2.4, 0, 3.6) is tested from (2,
            // 0, 4).
            Vector3Int currentPosition = Vector3Int.RoundToInt(transform.position);
            int startingRoom = RoomManager.LocationToRoom(currentPosition);
            bool found = false;

            SecretDoor[] doors = FindObjectsOfType<SecretDoor>();
            foreach (SecretDoor door in doors)
            {
                if (door.IsFound)
                    continue;

                foreach (Transform target in door.SearchTargets)
                {
                    Vector3Int doorPosition = Vector3Int.RoundToInt(target.position);
                    int endingRoom = RoomManager.LocationToRoom(doorPosition);
                    if (startingRoom == endingRoom && !CollisionTest.PathIntersects(currentPosition, doorPosition, CollisionTest.HERO_VISIBILITY_OBSTRUCTIONS_ARRAY))
                    {
                        found = true;
                        door.ServerEnableDoor();
                        // Only the inner loop ends, so one search can reveal several doors.
                        break;
                    }
                }
            }

            RpcSecretDoorSearchCompleted(found);
            RpcEndSearchForSecretDoors();
        }

        [ClientRpc]
        private void RpcSecretDoorSearchCompleted(bool foundDoor)
        {
            if (foundDoor)
            {
                soundEffectPlayer.PlayAudio(secretDoorSearchSuccessClip);
            }
            else
            {
                soundEffectPlayer.PlayAudio(secretDoorSearchFailClip);
            }
        }

        [TargetRpc]
        private void RpcEndSearchForSecretDoors()
        {
            // Sent only to the owning client, whose SearchForSecretDoors is waiting on this flag.
            clientIsSearchingForDoors = false;
        }
    }
}
