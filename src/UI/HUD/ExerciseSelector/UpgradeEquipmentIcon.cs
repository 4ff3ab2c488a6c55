using UnityEngine;
using Data.Estate.Upgrades;
using View.UI.Base;
using View.UI.HUD;

namespace UI.HUD.ExerciseSelector
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Exercise Selector/Upgrade Equipment Icon")]
	[DisallowMultipleComponent]
    /// <summary>
    /// This component has be attached to the upgrade button that exists on the exercise selector panel.
    /// This button can be visualised in three different states - available, locked, full - depending on the user's\
    /// profile level, and the station that's being viewed. The three states are controled by three different
    /// toggles that are expected to be added to the prefab in the editor.
    /// The star indicator and the text following it change to represent the progression of the station upgrades.
    /// A call to SetStates updates the state and the stars\text indicators.
    /// </summary>
    public class UpgradeEquipmentIcon : UIGenericMonoBehaviour
	{
		/// <summary>Upgrade button.</summary>
		public UIGenericViewItem itemButton { get { return genericView.GetComponent<UIGenericViewItem>("Button"); } }

		/// <summary>Defines upgrade equipment</summary>
		protected bool activeUpgradeAvailable { set { genericView.SetActive("UpgradeAvailable", value); } }
        /// <summary>Defines upgrade equipment</summary>
		protected bool activeUpgradeLocked { set { genericView.SetActive("UpgradeLocked", value); } }
		/// <summary>Defines upgrade equipment</summary>
		protected bool activeUpgradeFull { set { genericView.SetActive("UpgradeFull", value); } }
		/// <summary>Defines upgrade station stars</summary>
		protected StarsIcon stars { get { return genericView.GetComponent<StarsIcon>("Stars"); } }
		/// <summary>Defines the required profile level text</summary>
		protected string txtLevelRequired { set { genericView.SetText("LevelRequired", value); } }
		
		private void Awake()
		{
		}
		
        /// <summary>
        /// Receives a colletion of data from the model - a state value, a user level and then based on the state hides or shows\
        /// the button, updates the level indicator, and the text that goes with it. The state shows whether its time to show\
        /// "profile needs to be upgraded to upgrade equipment" or "this equipment can not be upgraded further" or "requirements\
        /// to upgrade the station have been met, please upgrade"
        /// </summary>
        /// <param name="state"></param>
        /// <param name="currentUpgradeLevel"></param>
        /// <param name="nextUpgradeProfileLevel"></param>
        public void SetStates(UpgradeAvailabilityState state, int currentUpgradeLevel, int nextUpgradeProfileLevel)
		{
			if (state == UpgradeAvailabilityState.FeatureUnavailable)
			{
				// FeatureUnavailable hides the whole button, so stars and required level are left as they were.
				gameObject.SetActive(false);
			}
			else
			{
				if(!gameObject.activeSelf) gameObject.SetActive(true);
				// FeatureAvailable uses the same locked look as EquipmentLocked.
				activeUpgradeLocked = state == UpgradeAvailabilityState.EquipmentLocked || state == UpgradeAvailabilityState.FeatureAvailable;
				activeUpgradeAvailable = state == UpgradeAvailabilityState.EquipmentAvailable;
				activeUpgradeFull = state == UpgradeAvailabilityState.EquipmentFull;
				stars.level = currentUpgradeLevel;
				// The required level text is set in every visible state, including Full.
				txtLevelRequired = nextUpgradeProfileLevel.ToString();
			}
		}
	}
}
