/*
 * Connects an optional Button on the same object to one replaceable callback. The first
 * SetButtonCallback registers a single click listener, and later calls only swap the stored
 * action, so clicks never stack handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace View.UI.Base
{
    /// <summary>
    /// A named element of a UIGenericView. Its button, if any, calls the one callback set last.
    /// </summary>
    [DisallowMultipleComponent]
    public class UIGenericViewItem : MonoBehaviour
    {
        public string alias;

        private Action buttonCallback;
        private Button boundButton;

        public void SetButtonCallback(Action callback)
        {
            BindButton();
            buttonCallback = callback;
        }

        public void ResetButtonCallback()
        {
            buttonCallback = null;
        }

        private void BindButton()
        {
            // Guards against adding the listener twice. If no Button is found, boundButton stays
            // null and the lookup is tried again on the next SetButtonCallback.
            if (boundButton != null)
                return;

            boundButton = GetComponent<Button>();
            if (boundButton != null)
                boundButton.onClick.AddListener(OnButtonClick);
        }

        private void OnButtonClick()
        {
            // After ResetButtonCallback a click does nothing.
            if (buttonCallback != null)
                buttonCallback();
        }
    }
}
