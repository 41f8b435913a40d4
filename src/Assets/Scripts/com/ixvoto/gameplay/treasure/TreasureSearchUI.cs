/*
 * Shows a drawn treasure card in a timed reveal. DisplaySearch fills in the card's title, image
 * and description while the card face stays hidden. A coroutine then waits, plays the deal sound,
 * shows the card and enables closing. CloseClicked hides the panel and runs the callback handed to
 * DisplaySearch.
 */
using com.ixvoto.menu.common;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.treasure
{
    public class TreasureSearchUI : MonoBehaviour
    {
        [Tooltip("Game Object which is enabled/disabled when treasure search is active")]
        [SerializeField] private GameObject mainDisplay;

        [Tooltip("Game Object set enabled when the UI should display to the player the treasure results")]
        [SerializeField] private GameObject cardGameObject;

        [Tooltip("Delay after starting the UI view before the treasure is displayed to the user.")]
        [SerializeField] private float delayBeforeCardFlip = 2.0f;

        [Tooltip("Header Text for the treasure search which displays the TITLE of the treasure object")]
        [SerializeField] private TMP_Text cardHeader;

        [Tooltip("Image object which will bet updated with the corresponding sprite for the treasure")]
        [SerializeField] private Image cardImage;

        [Tooltip("Body text for the treasure that is/was drawn discussing the usage of this treasure")]
        [SerializeField] private TMP_Text cardBody;

        [Tooltip("Button which, when clicked, should close the UI.  Will be enabled only after UI display period")]
        [SerializeField] private Button closeButton;

        [Tooltip("Audio clip plated at the time the searched treasure is displayed")]
        [SerializeField] private AudioClip dealCard;

        public delegate void CloseUiCallback();
        private SoundEffectPlayer soundPlayer;

        /// <summary>
        /// Replaced on every DisplaySearch call, so only the most recent caller is notified on
        /// close.
        /// </summary>
        private CloseUiCallback closeCallback;

        private void Awake()
        {
            mainDisplay.SetActive(false);

            soundPlayer = FindObjectOfType<SoundEffectPlayer>();
        }

        public void DisplaySearch(TreasureCard card, CloseUiCallback closeCallback)
        {
            this.closeCallback = closeCallback;

            cardGameObject.SetActive(false);

            cardHeader.text = card.GetTitleText();
            cardImage.sprite = card.GetTreasureImage();
            cardBody.text = card.GetDescription();

            // Closing is blocked until the card has been revealed, so the callback cannot fire
            // before the player sees the result.
            closeButton.interactable = false;

            mainDisplay.SetActive(true);

            StartCoroutine(RunDisplayFlow());
        }

        private IEnumerator RunDisplayFlow()
        {
            // The first wait uses scaled time and the second uses unscaled time, so with timeScale
            // at zero the first wait never ends. With the default 2.0, the sound plays about 2 s
            // after opening and the card appears about 0.5 s after that.
            yield return new WaitForSeconds(delayBeforeCardFlip);

            soundPlayer.PlayAudio(dealCard);

            yield return new WaitForSecondsRealtime(0.5f);

            cardGameObject.SetActive(true);

            closeButton.interactable = true;
        }

        public void CloseClicked()
        {
            mainDisplay.SetActive(false);

            // The null-conditional call means a null callback just closes the panel.
            closeCallback?.Invoke();
        }
    }
}
