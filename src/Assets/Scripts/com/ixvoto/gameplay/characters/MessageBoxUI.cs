/*
 * Shows messages one at a time in a single panel. ShowMessage queues each message and displays it
 * at once only when nothing is on screen. A button press hides the panel, runs the answered
 * message's callback, and then shows the next queued message unless the callback already showed
 * one. A null shownMessage is what marks the box as free.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// A message for the player, closed with one button or answered yes or no. Messages that come while one
    /// is shown wait their turn.
    /// </summary>
    public class MessageBoxUI : MonoBehaviour
    {
        public enum MessageBoxType
        {
            Close,
            YesNo,
        }

        public enum ButtonPressed
        {
            yesButton,
            noButton,
            closeButton,
        }

        private class Message
        {
            public string Title;
            public string Text;
            public MessageBoxType Type;
            public Action<ButtonPressed> Callback;
        }

        [SerializeField] private GameObject messageBoxPanel;
        [SerializeField] private TMP_Text titleText;
        [SerializeField] private TMP_Text messageText;
        [SerializeField] private Button yesButton;
        [SerializeField] private Button noButton;
        [SerializeField] private Button closeButton;

        private readonly Queue<Message> pendingMessages = new Queue<Message>();
        /// <summary>
        /// Null while nothing is displayed; ShowMessage checks this to decide between showing at
        /// once and leaving the message queued.
        /// </summary>
        private Message shownMessage;

        private void Awake()
        {
            // Keeps the panel hidden until the first message arrives.
            messageBoxPanel.SetActive(false);
        }

        public void ShowMessage(string title, string message, MessageBoxType type, Action<ButtonPressed> callback)
        {
            pendingMessages.Enqueue(new Message { Title = title, Text = message, Type = type, Callback = callback });
            if (shownMessage == null)
            {
                ShowNextMessage();
            }
        }

        public void YesClicked()
        {
            Answer(ButtonPressed.yesButton);
        }

        public void NoClicked()
        {
            Answer(ButtonPressed.noButton);
        }

        public void CloseClicked()
        {
            Answer(ButtonPressed.closeButton);
        }

        private void ShowNextMessage()
        {
            // Only reached with a non-empty queue; Dequeue would throw on an empty one.
            shownMessage = pendingMessages.Dequeue();
            titleText.text = shownMessage.Title;
            messageText.text = shownMessage.Text;
            // YesNo shows the yes and no buttons and hides close; Close shows only the close
            // button.
            yesButton.gameObject.SetActive(shownMessage.Type == MessageBoxType.YesNo);
            noButton.gameObject.SetActive(shownMessage.Type == MessageBoxType.YesNo);
            closeButton.gameObject.SetActive(shownMessage.Type == MessageBoxType.Close);
            messageBoxPanel.SetActive(true);
        }

        private void Answer(ButtonPressed answer)
        {
            Message answered = shownMessage;
            // Cleared before the callback runs, so a ShowMessage call made from inside the
            // callback displays its message at once instead of only queueing it.
            shownMessage = null;
            messageBoxPanel.SetActive(false);
            answered?.Callback?.Invoke(answer);
            // If the callback showed a message, shownMessage is set again and the queue is left as
            // it is; otherwise the next waiting message is shown.
            if (shownMessage == null && pendingMessages.Count > 0)
            {
                ShowNextMessage();
            }
        }
    }
}
