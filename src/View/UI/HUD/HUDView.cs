using System;
using UnityEngine;

namespace View.UI.HUD
{
    /// <summary>
    /// The HUD panels of selected characters and equipment, and the time quests button that is
    /// shown while its activity getter says the feature can be used.
    /// </summary>
    [DisallowMultipleComponent]
    public class HUDView : MonoBehaviour
    {
        public AssistantPanel.HUDAssistantPanel assistantPanel;
        public AssistantPanel.HUDAssistantClientPanel assistantClientPanel;
        public VisitorPanel.HUDVisitorPanel visitorPanel;
        public global::UI.HUD.ExerciseSelector.ExerciseSelectorPanel exerciseSelector;
        public GameObject timeQuestsButton;
        /// <summary>The selected juicer's order, where a dragged juice is dropped.</summary>
        public JuiceDropHandler juiceDrop;

        private Func<bool> timeQuestsActivityGetter;

        public void SetTimeQuestsActivityGetter(Func<bool> getter)
        {
            timeQuestsActivityGetter = getter;
            UpdateTimeQuestsButton();
        }

        private void Update()
        {
            UpdateTimeQuestsButton();
        }

        private void UpdateTimeQuestsButton()
        {
            if (timeQuestsButton == null || timeQuestsActivityGetter == null)
                return;

            bool active = timeQuestsActivityGetter();
            if (timeQuestsButton.activeSelf != active)
                timeQuestsButton.SetActive(active);
        }
    }
}
