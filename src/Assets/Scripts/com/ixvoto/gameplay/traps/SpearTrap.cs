/*
 * Spear trap that searches can reveal and that, when sprung, hands over to the spear trap dice
 * panel on every client. A search on the server has every client blink the spear model unless the
 * trap is already sprung. Triggering sets the synced sprung flag and opens SpearTrapDisplayUI,
 * which later asks for the trap to be disabled. Disabling turns off all direct child objects, once
 * on the server and again on each client.
 */
using Mirror;
using System.Collections;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    public class SpearTrap : SearchableTrap
    {
        [Tooltip("Model object which will be enabled when/if this object is located during a search")]
        [SerializeField] private GameObject spearTrapModel;
        [Tooltip("Number of times to blink this object when it is located on a search")]
        [SerializeField] private int blinkCount = 10;
        [Tooltip("Amount of time in seconds between blinks if this item is located on a search")]
        [SerializeField] private float blinkDelaySeconds = 0.5f;
        [Tooltip("Color which to blink this model when this object is located during a search")]
        [SerializeField] private Color spearTrapBlinkColor;

        [Server]
        public override void ServerDisplaySearched()
        {
            // Skips the display once the trap has been sprung, since isTriggered is synced to
            // clients.
            if (isTriggered)
            {
                return;
            }
            RpcDisplaySearched();
        }

        [ClientRpc]
        private void RpcDisplaySearched()
        {
            StartCoroutine(RunDisplaySearched());
        }

        [Client]
        private IEnumerator RunDisplaySearched()
        {
            spearTrapModel.SetActive(true);
            MeshRenderer modelMesh = GetComponentInChildren<MeshRenderer>();
            if (modelMesh == null)
            {
                yield break;
            }
            Color originalColor = modelMesh.material.color;
            // Even passes keep the original color and odd passes use the blink color; the defaults
            // give ten steps of 0.5 s.
            for (int blinkTimes = 0; blinkTimes < blinkCount; ++blinkTimes)
            {
                modelMesh.material.color = blinkTimes % 2 == 0 ? originalColor : spearTrapBlinkColor;
                yield return new WaitForSeconds(blinkDelaySeconds);
            }
            // The color is put back before the model is hidden so later searches blink from the
            // same base.
            modelMesh.material.color = originalColor;
            spearTrapModel.SetActive(false);
        }

        [Server]
        public override void ServerTriggerTrap(GameObject playerObject)
        {
            isTriggered = true;
            RpcTriggerTrap(playerObject);
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject)
        {
            // Runs on each client, so every player sees the panel; only the hero's owner gets the
            // roll button.
            FindObjectOfType<SpearTrapDisplayUI>().StartTripTrap(base.gameObject, playerObject);
        }

        [Server]
        public void ServerDisableTrap()
        {
            // Iterating a Transform visits only its direct children, so deeper objects stay as set
            // by their parents.
            foreach (Transform transform in this.transform)
            {
                transform.gameObject.SetActive(false);
            }

            // Done on the server and then mirrored on clients so the hidden state matches on both
            // sides.
            RpcDisableTrap();
        }

        [ClientRpc]
        private void RpcDisableTrap()
        {
            foreach (Transform transform in this.transform)
            {
                transform.gameObject.SetActive(false);
            }
        }
    }
}
