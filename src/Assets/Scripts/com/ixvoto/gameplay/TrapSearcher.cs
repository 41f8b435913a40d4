/*
 * Lets a hero spend a move searching for traps in its room. A client coroutine marks itself busy,
 * asks the server to search, and waits until the server's end message clears the flag. The server
 * checks the turn rules and records the search event. It then reveals each searchable trap that
 * has a search point in the same room and in unobstructed view, and lets the quest search its own
 * trapped furniture. A success or failure sound is sent to every client before the end message.
 */
using System.Collections;
using com.ixvoto.gameplay.traps;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.menu.common;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    /**
     * Script which allows an entity to spend a move to search for traps
     */
    public class TrapSearcher : NetworkBehaviour
    {
        [SerializeField]
        private AudioClip trapSearchSuccessClip;

        [SerializeField]
        private AudioClip trapSearchFailClip;

        private SoundEffectPlayer soundEffectPlayer;
        /// <summary>
        /// Set by SearchForTrap and cleared only by RpcEndSearchForTraps; while it is true the
        /// caller's coroutine stays suspended.
        /// </summary>
        private bool isBusy;

        private void Awake()
        {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
        }

        [Client]
        public IEnumerator SearchForTrap()
        {
            isBusy = true;
            CmdServerSearchForTraps();
            yield return new WaitUntil(() => !isBusy);
        }

        [Command]
        private void CmdServerSearchForTraps()
        {
            StartCoroutine(ServerSearchForTraps());
        }

        [Server]
        private IEnumerator ServerSearchForTraps()
        {
            if (!CanSearchForTrapsTurnValidator.CanSearchForTraps(this.gameObject))
            {
                // The search must be ended here even when it is refused; otherwise the client's
                // WaitUntil would never complete.
                RpcEndSearchForTraps();
                yield break;
            }

            SearchForTrapsEventCreator.SearchForTraps(this.gameObject);

            // Positions are snapped to whole grid cells before the room lookup, e.g. (2.4, 0, 3.6)
            // becomes (2, 0, 4).
            var myLocation = Vector3Int.RoundToInt(transform.position);
            var myRoom = RoomManager.LocationToRoom(myLocation);
            var searchSuccess = false;

            var searchableTraps = FindObjectsOfType<SearchableTrap>();
            foreach (var searchableTrap in searchableTraps)
            {
                var searchPoints = searchableTrap.GetSearchPoints();
                foreach (var searchPoint in searchPoints)
                {
                    var searchPointLocation = Vector3Int.RoundToInt(searchPoint.position);
                    if (RoomManager.LocationToRoom(searchPointLocation) == myRoom &&
                        !CollisionTest.PathIntersects(myLocation, searchPointLocation,
                            CollisionTest.HERO_VISIBILITY_OBSTRUCTIONS_ARRAY))
                    {
                        searchSuccess = true;
                        searchableTrap.ServerDisplaySearched();
                        // One visible point is enough. Breaking stops further display calls for
                        // the same trap, and the outer loop moves on to the next trap.
                        break;
                    }
                }
            }

            // The quest's own trapped furniture is found by the same search
            QuestBase quest = FindObjectOfType<QuestBase>();
            yield return StartCoroutine(quest.SearchForTraps(this.gameObject));
            searchSuccess = searchSuccess || quest.LastSearchForTrapsFoundTrap();

            if (searchSuccess)
            {
                RpcTrapSearchSuccess();
            }
            else
            {
                RpcTrapSearchFailure();
            }

            RpcEndSearchForTraps();
        }

        [ClientRpc]
        private void RpcEndSearchForTraps()
        {
            isBusy = false;
        }

        [ClientRpc]
        private void RpcTrapSearchSuccess()
        {
            soundEffectPlayer.PlayAudio(trapSearchSuccessClip);
        }

        [ClientRpc]
        private void RpcTrapSearchFailure()
        {
            soundEffectPlayer.PlayAudio(trapSearchFailClip);
        }
    }
}
