using Data.Estate;
using Data.Estate.Upgrades;
using Data.Stats;
using UnityEngine;
using View;
using View.UI;

namespace UI.HUD.ExerciseSelector
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Exercise Selector/Exercise Selector Panel")]
	[DisallowMultipleComponent]
	public class ExerciseSelectorPanel : SlidingPanel
	{
		/// <summary>Defines machine name.</summary>
		public string txtWorkstationName { set { genericView.SetText("WorkstationName", value); } }
		
		/// <summary>Defines select first client or visitor message.</summary>
		public string txtSelectClientMessage { set { genericView.SetText("SelectClientMessage", value); } }	
		/// <summary>Enables or Disables select first client or visitor message.</summary>
		public bool activeSelectClientMessage { set { genericView.SetActive("SelectClientMessage", value); } }

		/// <summary>Emits the exercise button of the first exercise.</summary>
		public event System.Action exercise1SelectHandler { add { exercise1.itemButton.SetButtonCallback(value); } remove { exercise1.itemButton.ResetButtonCallback(); } }
        /// <summary>Emits the exercise button of the second exercise.</summary>
        public event System.Action exercise2SelectHandler { add { exercise2.itemButton.SetButtonCallback(value); } remove { exercise2.itemButton.ResetButtonCallback(); } }
        /// <summary>Emits the exercise button of the third exercise.</summary>
        public event System.Action exercise3SelectHandler { add { exercise3.itemButton.SetButtonCallback(value); } remove { exercise3.itemButton.ResetButtonCallback(); } }
		/// <summary>Emits the station upgrade button.</summary>
		public event System.Action upgradeButtonHandler { add { upgrade.itemButton.SetButtonCallback(value); } remove { upgrade.itemButton.ResetButtonCallback(); } }
		
        /// <summary>First exercise icon.</summary>
        public ExerciseSelectorIcon exercise1 { get { return genericView.GetComponent<ExerciseSelectorIcon>("Exercise1"); } }
        /// <summary>Second exercise icon.</summary>
        public ExerciseSelectorIcon exercise2 { get { return genericView.GetComponent<ExerciseSelectorIcon>("Exercise2"); } }
        /// <summary>Third exercise icon.</summary>
        public ExerciseSelectorIcon exercise3 { get { return genericView.GetComponent<ExerciseSelectorIcon>("Exercise3"); } }
		/// <summary>Upgrade station button.</summary>
		public UpgradeEquipmentIcon upgrade { get { return genericView.GetComponent<UpgradeEquipmentIcon>("UpgradeButton"); } }

		/// <summary>Gets an exercise icon by its array index.</summary>
		/// <returns>The exerercise selector icon.</returns>
		/// <param name="index">Exercise array index.</param>
		public ExerciseSelectorIcon this[int index] { get { return GetExerciseSelectorIcon(index); } }

		/// <summary>Exercise icons collection.</summary>
		private Sprite[] exerciseSprites { get { return Core.Assets.SingletonResource<GUICollections>.instance.exerciseSpritesList != null ? Core.Assets.SingletonResource<GUICollections>.instance.exerciseSpritesList.array : null; } }

		// Use this for initialization
		private void Awake()
		{
		}

		/// <summary>
		/// Calls base.Start first so the sliding panel sets itself up before the hide buttons are
		/// wired.
		/// </summary>
		protected void Start()
		{
			base.Start();
            // Every hide button brings up the select-client message.
            exercise1.itemHideButton.SetButtonCallback(OnHideButtonClick);
            exercise2.itemHideButton.SetButtonCallback(OnHideButtonClick);
            exercise3.itemHideButton.SetButtonCallback(OnHideButtonClick);
		}

		/// <summary>Gets an exercise icon from the widget by its array index.</summary>
		/// <returns>An exercise selector icon.</returns>
		/// <param name="idx">The exercise array index.</param>
		public ExerciseSelectorIcon GetExerciseSelectorIcon(int idx)
		{
			// Only three icon slots exist; null past the end is what stops the loops in
			// UpdateIcons and SetActiveMode.
			switch (idx)
			{
				case 0: { return exercise1; }
				case 1: { return exercise2; }
				case 2: { return exercise3; }
				default: { return null; }
			}
		}

		/// <summary>Updates the widget info from an estate type.</summary>
		/// <param name="estateType">Estate type with its exercises.</param>
		public void UpdateIcons(EstateType estateType)
		{
			activeSelectClientMessage = false;
			txtWorkstationName = Data.Loc.Get(estateType.locNameId);
			ExerciseSelectorIcon icon;
			// All three slots are visited: a slot with no matching exercise, or a null one, is
			// hidden, e.g. a station with two exercises hides Exercise3.
			for (int i = 0; (icon = GetExerciseSelectorIcon(i)) != null; i++)
			{
				if (i < estateType.exercises.Length && estateType.exercises [i] != null)
				{
					if(!icon.gameObject.activeSelf)
						icon.gameObject.SetActive(true);
					UpdateIcon(icon, estateType, estateType.exercises[i], exerciseSprites);
				}
				else
				{
					icon.gameObject.SetActive(false);
				}
			}
		}
		
		public void SetActiveMode(bool value)
		{
			ExerciseSelectorIcon icon;
			for(int i = 0; (icon = GetExerciseSelectorIcon(i)) != null; i++)
			{
				icon.activeMode = value;
			}
			activeSelectClientMessage = false;
		}

		public void SetUpgradeStates (UpgradeAvailabilityState state, int currentUpgradeLevel, int nextUpgradeProfileLevel)
		{
			upgrade.SetStates (state, currentUpgradeLevel, nextUpgradeProfileLevel);
		}

		/// <summary>Updates an exercise icon from an exercise data collection.</summary>
		/// <param name="icon">Destination icon to update.</param>
		/// <param name="estateType">Estate type of the station.</param>
		/// <param name="exercise">Exercise data collection.</param>
		/// <param name="exerciseSprites">Exercise icons collection.</param>
		private static void UpdateIcon(ExerciseSelectorIcon icon, EstateType estateType, Data.Exercise exercise, Sprite[] exerciseSprites)
		{
			TextIconsLibrary textIconsLibrary = Core.Assets.SingletonResource<GUICollections>.instance.textIconsSmallLibrary;
            // An icon index out of range leaves the previous sprite in place.
            if (exerciseSprites != null && exercise.icon >= 0 && exercise.icon < exerciseSprites.Length)
            {
                icon.spriteExerciseIcon = exerciseSprites[exercise.icon];
            }
            icon.txtDuration = PrintHelper.GetShortTimeString(exercise.duration);
            // Relies on at least two sorted stats; the first is always shown, and the second only
            // if its value is above zero.
            StatValue[] sorted = exercise.stats.GetSorted();

            StatIcon icon1 = icon.statsGrid[0];
            if (!icon1.gameObject.activeSelf)
                icon1.gameObject.SetActive(true);

            icon1.spriteStatIcon = textIconsLibrary.GetStatIcon(sorted[0].statIndex);
            icon1.txtStatAmount = sorted[0].statValue.ToString();
            StatIcon icon2 = icon.statsGrid[1];

            if (sorted[1].statValue > 0)
            {
                if (!icon2.gameObject.activeSelf)
                    icon2.gameObject.SetActive(true);

                icon2.spriteStatIcon = textIconsLibrary.GetStatIcon(sorted[1].statIndex);
                icon2.txtStatAmount = sorted[1].statValue.ToString();
            }
            else
            {
                icon2.gameObject.SetActive(false);
            }
			
		}

		private void OnHideButtonClick()
		{
			activeSelectClientMessage = true;
		}
	}
}
