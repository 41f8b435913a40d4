/*
 * Shows and springs a pit trap across a networked game. A search runs on the server and, unless
 * the trap has already been sprung, tells every client to briefly show and blink the pit model
 * before hiding it again. Triggering marks the trap as sprung, records a pit trap event, takes one
 * health point from the hero on the server, and has each client reveal the pit and wait for its
 * message box to be closed. Because the sprung flag is set first, later searches show nothing.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using Mirror;
using System.Collections;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    public class PitTrap : SearchableTrap
    {
        [Tooltip("Model object which will be enabled when/if this object is located during a search")]
        [SerializeField] private GameObject pitTrapModel;
        [Tooltip("Number of times to blink this object when it is located on a search")]
        [SerializeField] private int blinkCount = 10;
        [Tooltip("Amount of time in seconds between blinks if this item is located on a search")]
        [SerializeField] private float blinkDelaySeconds = 0.5f;
        [Tooltip("Color which to blink this model when this object is located during a search")]
        [SerializeField] private Color pitTrapBlinkColor;

        private const string TRAP_TRIGGER_TITLE = "Pit Trap";
        private const string TRAP_TRIGGER_BODY = "Falling down into a pit trap, this hero has suffered 1 point of damage.  On your next turn you may move as normal, but while you are inside the pit you roll 1 less die for attack and defense.";

        [Server]
        public override void ServerDisplaySearched()
        {
            // The flag is a SyncVar set in ServerTriggerTrap, so a sprung pit, which stays
            // visible, is not blinked again.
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
            pitTrapModel.SetActive(true);
            // Takes the first MeshRenderer on this object or its children, found after the model
            // is enabled.
            MeshRenderer modelMesh = GetComponentInChildren<MeshRenderer>();
            if (modelMesh == null)
            {
                // Without a renderer the coroutine ends here, before the model is hidden again.
                yield break;
            }
            Color originalColor = modelMesh.material.color;
            // Even passes show the original color and odd passes the blink color, so the default
            // 10 blinks at 0.5 s give five of each over 5 seconds.
            for (int blinkTimes = 0; blinkTimes < blinkCount; ++blinkTimes)
            {
                modelMesh.material.color = blinkTimes % 2 == 0 ? originalColor : pitTrapBlinkColor;
                yield return new WaitForSeconds(blinkDelaySeconds);
            }
            // Restores the saved color before hiding the model so the next search starts from the
            // same material color.
            modelMesh.material.color = originalColor;
            pitTrapModel.SetActive(false);
        }

        public override void ServerTriggerTrap(GameObject playerObject)
        {
            // Set before anything else so a search run during or after this call skips the blink
            // display.
            isTriggered = true;

            TriggerPitTrapEventCreator.Trigger(playerObject, this.gameObject);

            CharacterHealth healthComponent = playerObject.GetComponent<CharacterHealth>();
            if (healthComponent != null)
            {
                // AdjustHealth is a coroutine, so it is started here rather than called directly.
                StartCoroutine(healthComponent.AdjustHealth(-1));
            }
            else
            {
                Debug.LogError("Hero " + playerObject.name + " does not contain a CharacterHealth component");
            }

            RpcTriggerTrap(playerObject);
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject)
        {
            // The model is never hidden after this, so the pit stays visible on every client once
            // sprung.
            pitTrapModel.SetActive(true);

            StartCoroutine(DisplayTrapTriggeredMessageBox());
        }

        private IEnumerator DisplayTrapTriggeredMessageBox()
        {
            MessageBoxUI messageBox = FindObjectOfType<MessageBoxUI>();
            bool messageBoxClosed = false;
            messageBox.ShowMessage(TRAP_TRIGGER_TITLE, TRAP_TRIGGER_BODY, MessageBoxUI.MessageBoxType.Close, answer => messageBoxClosed = true);
            // The callback sets the flag whatever answer is given, and the coroutine ends once the
            // box is closed.
            yield return new WaitUntil(() => messageBoxClosed);
        }
    }

}
