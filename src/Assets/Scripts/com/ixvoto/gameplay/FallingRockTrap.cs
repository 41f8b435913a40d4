/*
 * Drives a searchable falling-rock trap over the network. Searching makes every client blink the
 * rock model and then hide it again. Triggering tells each client to start the trip display for
 * the hero and to swap the rock collider for a wall. The server applies the same wall swap itself,
 * so host and remote peers end in the same collider state. CmdDestroyTrap removes the networked
 * trap from all peers.
 */
using System.Collections;

using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.ui;

using Mirror;

using UnityEngine;

namespace com.ixvoto.gameplay {
    public class FallingRockTrap : SearchableTrap {
        [Server]
        public override void ServerDisplaySearched() {
            RpcDisplaySearched();
        }

        // Runs on all clients.
        [ClientRpc]
        private void RpcDisplaySearched() {
            StartCoroutine(RunDisplaySearched());
        }

        public override void ServerTriggerTrap (GameObject playerObject) {
            // The wall swap runs here on the server and again in RpcTriggerTrap on each client,
            // because a ClientRpc does not run on a dedicated server.
            RpcTriggerTrap(playerObject);
            EnableWallDisplay();
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject) {
            var displayUI = FindObjectOfType<FallingBlockTrapDisplayUI>();
            displayUI.StartTripTrap(
                gameObject,
                playerObject.GetComponent<HeroActor>()
            );

            EnableWallDisplay();
        }

        private void EnableWallDisplay() {
            fallingRockTrapModel.SetActive(true);
            fallingRockCollider.SetActive(false);
            wallCollider.SetActive(true);
        }

        private IEnumerator RunDisplaySearched() {
            // The model is activated before the renderer lookup because GetComponentInChildren
            // skips inactive objects by default.
            fallingRockTrapModel.SetActive(true);
            
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            if(meshRenderer == null) {
                yield break;
            }
            
            var originalColor = meshRenderer.material.color;

            // Even steps show the original color and odd steps the blink color. With the defaults,
            // 10 steps of 0.5 seconds give five blinks over five seconds.
            for(var i = 0; i < blinkCount; ++i) {
                meshRenderer.material.color = (i % 2 == 0) ? originalColor : fallingRockTrapBlinkColor;

                yield return new WaitForSeconds(blinkDelaySeconds);
            }
            
            meshRenderer.material.color = originalColor;
            
            fallingRockTrapModel.SetActive(false);
        }

        [Server]
        public void CmdDestroyTrap() {
            NetworkServer.Destroy(gameObject);
        }

        [SerializeField]
        private GameObject fallingRockTrapModel;

        [SerializeField]
        private Color fallingRockTrapBlinkColor;

        [SerializeField]
        private GameObject fallingRockCollider;

        [SerializeField]
        private GameObject wallCollider;

        [SerializeField]
        private int blinkCount = 10;

        [SerializeField]
        private float blinkDelaySeconds = 0.5f;
    }
}
