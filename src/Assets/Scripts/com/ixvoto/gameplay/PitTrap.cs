/*
 * Implements a searchable pit trap whose trigger and search display are split between the server
 * and the clients. Triggering on the server marks the trap as sprung, records the event, and takes
 * one point from the hero's HeroStats when that component is present. It then has every client
 * reveal the pit model and show a message box. Searching makes clients blink the model and hide it
 * again, but only until the trap has been sprung. After that the server skips the search display,
 * so the revealed pit stays shown.
 */
using System.Collections;

using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.ui;
using com.ixvoto.gameplay.turnmanagement.eventcreators;

using Mirror;

using UnityEngine;

namespace com.ixvoto.gameplay {
    public class PitTrap : SearchableTrap {
        [Server]
        public override void ServerDisplaySearched() {
            // objectTriggered is only set on the server, which is where this check runs, so
            // clients never need the flag.
            if(!objectTriggered) {
                RpcDisplaySearched();
            }
        }

        // Runs on all clients.
        [ClientRpc]
        private void RpcDisplaySearched() {
            StartCoroutine(RunDisplaySearched());
        }

        public override void ServerTriggerTrap (GameObject playerObject) {
            objectTriggered = true; // server-side only variable

            TriggerPitTrapEventCreator.Trigger(playerObject, gameObject);
            var heroStats = playerObject.GetComponent<HeroStats>();
            if(heroStats != null) {
                heroStats.TakeDamage(1);
            }

            RpcTriggerTrap(playerObject);
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject) {
            pitTrapModel.SetActive(true);
            StartCoroutine(DisplayTrapTriggeredMessageBox());
        }

        private IEnumerator DisplayTrapTriggeredMessageBox() {
            var messageBox = FindObjectOfType<MessageBoxUI>();
            var messageBoxClosed = false;
            messageBox.ShowMessage(
                "Pit Trap",
                "Falling down into a pit trap, this hero has suffered 1 point of damage.  On your next turn you may move as normal, but while you are inside the pit you roll 1 less die for attack and defense.",
                MessageBoxUI.MessageBoxType.Close,
                (MessageBoxUI.ButtonPressed answer) => {
                    messageBoxClosed = true;
                } 
            );

            // The coroutine finishes only after the player closes the box, which the callback
            // signals by setting the captured local.
            yield return new WaitUntil(() => messageBoxClosed);
        }

        private IEnumerator RunDisplaySearched() {
            pitTrapModel.SetActive(true);
            
            // Activating the model first lets GetComponentInChildren find its renderer, since
            // inactive objects are skipped by default.
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            if(meshRenderer == null) {
                yield break;
            }
            
            var originalColor = meshRenderer.material.color;

            for(var i = 0; i < blinkCount; ++i) {
                meshRenderer.material.color = (i % 2 == 0) ? originalColor : pitTrapBlinkColor;

                yield return new WaitForSeconds(blinkDelaySeconds);
            }
            
            meshRenderer.material.color = originalColor;
            
            pitTrapModel.SetActive(false);
        }

        [SerializeField]
        private GameObject pitTrapModel;

        [SerializeField]
        private Color pitTrapBlinkColor;

        [SerializeField]
        private int blinkCount = 10;

        [SerializeField]
        private float blinkDelaySeconds = 0.5f;

        [Server]
        public void CmdDestroyTrap() {
            NetworkServer.Destroy(gameObject);
        }

        private bool objectTriggered = false;
    }
}
