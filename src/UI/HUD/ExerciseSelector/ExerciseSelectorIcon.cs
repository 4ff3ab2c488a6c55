using UnityEngine;
using UnityEngine.UI;
using View.UI.Base;
using View.UI.HUD;

namespace UI.HUD.ExerciseSelector
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Exercise Selector/Exercise Selector Icon")]
	[DisallowMultipleComponent]
	public class ExerciseSelectorIcon : UIGenericMonoBehaviour
	{
        /// <summary>Defines exercise icon.</summary>
		public Sprite spriteExerciseIcon { set { genericView.SetSprite("ExerciseIcon", value); } }
        /// <summary>defines level qualification icon.</summary>
        public Sprite spriteExerciseLevelIcon { set { genericView.SetSprite("ExerciseLevelIcon", value); } }
        /// <summary>Defines the exercise duration.</summary>
        public string txtDuration { set { genericView.SetText("Duration", value); } }
		/// <summary>Stat icons related with the exercise.</summary>
		public StatsGrid statsGrid { get { return genericView.GetComponent<StatsGrid>("StatsGrid"); } }
		/// <summary>Defines the exercise station stars.</summary>
		public StarsIcon stars { get { return genericView.GetComponent<StarsIcon>("Stars"); } }

		/// <summary>Button for exercising.</summary>
		public UIGenericViewItem itemButton { get { return genericView.GetComponent<UIGenericViewItem>("Button"); } }
		/// <summary>Hide button.</summary>
		public UIGenericViewItem itemHideButton { get { return genericView.GetComponent<UIGenericViewItem>("HideButton"); } }

		/// <summary>Activates or deactivates the hide button</summary>
		public bool activeHideButton { set { genericView.SetActive("HideButton", value); } }

        /// <summary>
        /// Active: the exercise button is clickable and outlined and the hide button is hidden.
        /// Inactive: the opposite, so the hide button covers the disabled exercise.
        /// </summary>
        public bool activeMode {
            set {
                itemButton.GetComponent<Button>().interactable = value;
                activeHideButton = !value;
                Outline[] outlines = itemButton.GetComponentsInChildren<Outline>();
                foreach (var outline in outlines) outline.enabled = value;
            }
        }
        // Use this for initialization
        private void Awake()
		{
		}
	}
}
