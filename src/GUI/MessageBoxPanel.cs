/*
 * Shows one message at a time. A Show call made while a message is open is saved with its
 * arguments and replayed after a later close. Each button closes the box and runs its stored
 * callback.
 */
using System;
using System.Collections.Generic;
using GUI.Base;
using Helpers.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace GUI
{
    /// <summary>
    /// A message with one or two buttons; a message shown while another is open waits its turn.
    /// </summary>
    [GUIComponent((int)GUIManager.LayerOrder.MessageBox, "GUI/MessageBoxPanel")]
    public class MessageBoxPanel : GUIComponent<MessageBoxPanelInformer>
    {
        /// <summary>
        /// Each item replays a complete Show call, so queued messages keep their own texts and
        /// callbacks.
        /// </summary>
        private readonly Queue<Action> _waiting = new Queue<Action>();
        private Action _firstCallback;
        private Action _secondCallback;

        public MessageBoxPanel(GUIManager guiManager, GameObject view) : base(guiManager, view)
        {
            Informer.FirstButton.onClick.AddListener(() => Close(_firstCallback));
            Informer.SecondButton.onClick.AddListener(() => Close(_secondCallback));
            // The box starts hidden, so the first Show displays it instead of queueing.
            SetActive(false);
        }

        /// <summary>
        /// A button shows only with a text.
        /// </summary>
        public void Show(string message, string firstButtonText, Action firstCallback, string secondButtonText = null, Action secondCallback = null)
        {
            // The check uses the view's own active flag. While a message is visible, the request
            // waits in the queue.
            if (View.activeSelf)
            {
                _waiting.Enqueue(() => Show(message, firstButtonText, firstCallback, secondButtonText, secondCallback));
                return;
            }
            Informer.MessageText.text = message;
            Informer.FirstButton.GetComponentInChildren<Text>(true).text = firstButtonText;
            // The text is set even when it is null, but the button is then hidden by the next
            // lines.
            Informer.SecondButton.GetComponentInChildren<Text>(true).text = secondButtonText;
            Informer.FirstButton.gameObject.SetActive(!string.IsNullOrEmpty(firstButtonText));
            Informer.SecondButton.gameObject.SetActive(!string.IsNullOrEmpty(secondButtonText));
            _firstCallback = firstCallback;
            _secondCallback = secondCallback;
            SetActive(true);
        }

        private void Close(Action callback)
        {
            // Hiding before the callback lets a Show call from inside the callback display at once
            // instead of going into the queue.
            SetActive(false);
            callback.SafeInvoke();
            // The callback may have shown a message itself; the waiting ones follow it.
            if (!View.activeSelf && _waiting.Count > 0)
            {
                // Only one waiting message is started. The rest follow one per close.
                _waiting.Dequeue()();
            }
        }

        public override void OnDispose()
        {
            Informer.FirstButton.onClick.RemoveAllListeners();
            Informer.SecondButton.onClick.RemoveAllListeners();
        }
    }
}
