/*
 * Shows a spear trap on every client. When a search finds it, the hidden spear model appears,
 * blinks and hides again. When it is tripped, the trap and the hero's HeroActor are handed to the
 * scene's SpearTrapDisplayUI. Each server entry point only forwards to a ClientRpc, so all the
 * visual work runs on clients. Disabling deactivates every direct child, first on the server and
 * then on each client.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.ui;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    public class SpearTrap : SearchableTrap
    {
        [SerializeField]
        private GameObject spearTrapModel;

        [SerializeField]
        private Color spearTrapBlinkColor;

        [SerializeField]
        private int blinkCount = 10;

        [SerializeField]
        private float blinkDelaySeconds = .5f;

        [Server]
        public override void ServerDisplaySearched()
        {
            RpcDisplaySearched();
        }

        [ClientRpc]
        private void RpcDisplaySearched()
        {
            StartCoroutine(RunDisplaySearched());
        }

        public override void ServerTriggerTrap(GameObject playerObject)
        {
            RpcTriggerTrap(playerObject);
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject)
        {
            FindObjectOfType<SpearTrapDisplayUI>().StartTripTrap(this.gameObject, playerObject.GetComponent<HeroActor>());
        }

        /// <summary>
        /// Lasts about blinkCount × blinkDelaySeconds seconds; with 10 and 0.5 that is 5 seconds.
        /// Even steps show the original colour and odd steps the blink colour, so there are five
        /// blink flashes.
        /// </summary>
        IEnumerator RunDisplaySearched()
        {
            spearTrapModel.SetActive(true);

            // The renderer is looked up only after the model is activated, because
            // GetComponentInChildren skips inactive children by default.
            var meshRenderer = GetComponentInChildren<MeshRenderer>();
            if (meshRenderer == null)
            {
                yield break;
            }

            //Blink
            Color originalColor = meshRenderer.material.color;
            for (int i = 0; i < blinkCount; i++)
            {
                meshRenderer.material.color = (i % 2 == 0 ? originalColor : spearTrapBlinkColor);
                yield return new WaitForSeconds(blinkDelaySeconds);
            }
            meshRenderer.material.color = originalColor;

            spearTrapModel.SetActive(false);
        }

        [Server]
        public void CmdDisableTrap()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            RpcDisableTrap();
        }

        [ClientRpc]
        private void RpcDisableTrap()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }
    }
}
