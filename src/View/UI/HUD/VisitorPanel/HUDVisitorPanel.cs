/*
 * Shows the quest of the selected visitor character in a HUD panel: the visitor's name, up to
 * three objective icons, an estimated reward and a compact summary of the current objective. Init
 * subscribes to the facade's character and equipment selection events. Selecting a character fills
 * the panel, or hides it when that character has no visitor quest. Equipment changes only
 * recompute the reward estimate. The show/hide button switches between the full panel and the
 * compact panel with a canvas fade, and Fold/UnFold press that same button, so code and user
 * clicks share one state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace View.UI.HUD.VisitorPanel
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Visitor Panel/Visitor Panel")]
	[DisallowMultipleComponent]
	public class HUDVisitorPanel : Base.UIGenericMonoBehaviour
	{
		/// <summary>
		/// Invoked by the kick button; the panel takes no other action itself, so the subscriber
		/// decides what kicking does.
		/// </summary>
		public Action OnKickRequest;
		public Action OnClaimRequest;

		/// <summary>
		/// Copied into each task icon in Awake, so changes made after Awake do not reach the icons.
		/// </summary>
		public Color enabledColor;
		public Color emptyColor;

		/// <summary>
		/// Looked up through genericView on every access, not cached.
		/// </summary>
		protected QuestRewardView questRewardView { get { return genericView.GetComponent<QuestRewardView>("reward"); } }

		private Button btnKickField;
		public Button btnKick { get { return btnKickField; } private set { btnKickField = value; } }

		private Presentation.Base.BasePresentationFacade parentFacade;

		private Text txtClientName;
		private ButtonShowHide btnShowHide;
		private GameObject panel;
		private CanvasGroup canvasGroup;
		/// <summary>
		/// Three fixed slots; OnCharacterSelected fills those below objectivesCount and marks the
		/// rest empty, so objectives past the third are not shown.
		/// </summary>
		private HUDVisitorPanelIcon[] tasks = new HUDVisitorPanelIcon[3];
		private Button btnClaim;

		private GameObject hiddenPanel;
		private Image hiddenIcon;
		private Text hiddenText;
		private Image hiddenTier;
		private GameObject hiddenDone;

		/// <summary>
		/// Set only when Fold collapsed the panel itself, so UnFold reopens only in that case and
		/// leaves a panel the user collapsed alone.
		/// </summary>
		private bool wasFolded = false;

		private GameObject kickConfirm;

		/// <summary>
		/// Resolves every child by name, including item2, item3 and portraitHolder declared further
		/// down; a missing child makes the chained lookup throw here.
		/// </summary>
		private void Awake()
		{
			panel = transform.FindChild("Panel").gameObject;
			canvasGroup = panel.GetComponent<CanvasGroup>();
			txtClientName = panel.transform.FindChild("TxtVisitorName").GetComponent<Text>();
			btnShowHide = transform.FindChild("BtnShowHide").GetComponent<ButtonShowHide>();


			tasks[0] = genericView.GetComponent<HUDVisitorPanelIcon>("Task1");
			tasks[1] = genericView.GetComponent<HUDVisitorPanelIcon>("Task2");
			tasks[2] = genericView.GetComponent<HUDVisitorPanelIcon>("Task3");
			foreach (var t in tasks) 
			{
				t.enabledColor = enabledColor;
				t.emptyColor = emptyColor;
			}

			btnKick = panel.transform.FindChild("BtnKick").GetComponent<Button>();
			btnKick.onClick.AddListener(OnKickClick);

			btnClaim = panel.transform.FindChild("BtnClaim").GetComponent<Button>();
			btnClaim.onClick.AddListener(OnClaimClick);

			hiddenPanel = transform.FindChild("clientPanelHidden").gameObject;
			hiddenIcon = hiddenPanel.transform.FindChild("TaskIcon").GetComponent<Image>();
			hiddenText = hiddenPanel.transform.FindChild("TaskCount").GetComponent<Text>();
			hiddenTier = hiddenPanel.transform.FindChild("ImgTier").GetComponent<Image>();
			hiddenDone = hiddenPanel.transform.FindChild("Done").gameObject;
			item2 = hiddenPanel.transform.Find("Item2").gameObject;
			item3 = hiddenPanel.transform.Find("Item3").gameObject;

			// The kick confirmation is a child of the kick button and is hidden again whenever a
			// visitor with a quest is shown.
			kickConfirm = panel.transform.FindChild("BtnKick").Find("Confirm").gameObject;

			portraitHolder = panel.transform.FindChild("PortraitHolder");
		}

		private void Start()
		{
			_tierIcons = Core.Assets.SingletonResource<GUICollections>.instance.exerciseLevelSpritesList;

			btnShowHide.btn.onClick.AddListener(OnShowHide);
			// The whole panel stays inactive until a visitor with a quest is selected, and starts
			// in the expanded state.
			gameObject.SetActive(false);
			bool expanded = true;
			panel.SetActive(expanded);
			hiddenPanel.SetActive(!expanded);
			btnShowHide.show = expanded;
		}

		/// <summary>
		/// Removes the four handlers added in Init so the facade stops calling into the destroyed
		/// component.
		/// </summary>
		private void OnDestroy()
		{
			if (parentFacade != null)
			{
				parentFacade.characterInteractionProvider.onCharacterSelected -= OnCharacterSelected;
				parentFacade.characterInteractionProvider.onCharacterDeselected -= OnCharacterDeselected;
				parentFacade.equipmentInteractionProvider.onEquipmentSelected -= OnEquipmentSelected;
				parentFacade.equipmentInteractionProvider.onEquipmentDeselected -= OnEquipmentDeselected;
				parentFacade = null;
			}
		}

		/// <summary>
		/// A null facade leaves the panel unsubscribed and parentFacade unset, and the selection
		/// handlers read parentFacade without a check. Each call with a facade adds one
		/// subscription per event, while OnDestroy removes one per event from the last facade
		/// stored.
		/// </summary>
		public void Init(Presentation.Base.BasePresentationFacade parentFacade)
		{
			if (parentFacade != null)
			{
				this.parentFacade = parentFacade;
				parentFacade.characterInteractionProvider.onCharacterSelected += OnCharacterSelected;
				parentFacade.characterInteractionProvider.onCharacterDeselected += OnCharacterDeselected;

				parentFacade.equipmentInteractionProvider.onEquipmentSelected += OnEquipmentSelected;
				parentFacade.equipmentInteractionProvider.onEquipmentDeselected += OnEquipmentDeselected;
			}
		}

		private void OnKickClick()
		{
			if (OnKickRequest != null) OnKickRequest();
		}

		private void OnClaimClick()
		{
			if (OnClaimRequest != null) OnClaimRequest();
			// The panel hides itself after notifying, even when no listener is attached.
			gameObject.SetActive(false);
		}

		private void OnShowHide()
		{
			// The compact panel's active state is the toggle state. Expanding calls
			// SetHidden(false) first so the panel is active while it fades from alpha 0 to 1 over
			// 0.2 s; the portrait returns only after the fade.
			if (hiddenPanel.activeSelf)
			{
				SetHidden(false);
				LeanTween.alphaCanvas(canvasGroup, 1.0f, 0.2f).setOnComplete(
				() => 
				{
					if (portraitObject != null) 
						portraitObject.SetActive(true);
				});

			}
			else
			{
				// Collapsing hides the portrait at once, fades to 0, and swaps to the compact
				// panel only on completion, so the full panel stays visible during the fade-out.
				if (portraitObject != null) 
					portraitObject.SetActive(false);

				LeanTween.alphaCanvas(canvasGroup, 0.0f, 0.2f).setOnComplete(
				()=>
				{
					SetHidden(true);
				});
			}
		}

		/// <summary>
		/// The compact panel appears only when curObj exists; with curObj null, hiding leaves both
		/// panels inactive.
		/// </summary>
		public void SetHidden(bool value)
		{
			panel.SetActive(!value);
			if (curObj != null)
				hiddenPanel.SetActive(value);
			else
				hiddenPanel.SetActive(false);
		}

		public void Fold()
		{
			if (!hiddenPanel.activeSelf)
			{
				// Going through onClick runs the same fade path as a user click.
				btnShowHide.btn.onClick.Invoke();
				wasFolded = true;
			}
		}

		public void UnFold()
		{
			if (wasFolded)
			{
				btnShowHide.btn.onClick.Invoke();
				wasFolded = false;
			}
		}

		Logic.Quests.Visitor.VisitorQuestObjectiveLogic curObj = null;

		/// <summary>
		/// Assistants and their clients return before anything changes, so the panel keeps its
		/// previous contents. For other characters with no visitor quest the panel is deactivated,
		/// but the portrait, fold state and kick button below are still updated.
		/// </summary>
		public void OnCharacterSelected(Data.Person.Info.IPersonInfo personInfo)
		{
			if (personInfo is Logic.Persons.PersonAssistant)
				return;
            if (personInfo is Logic.Persons.PersonAssistantClient)
                return;
			
			var questLogic = parentFacade.questsInteractionProvider.GetVisitorQuest(personInfo.id);
			if (questLogic != null)
			{
				gameObject.SetActive(true);

				txtClientName.text = personInfo.name;

				btnClaim.gameObject.SetActive(questLogic.completed);

				// With two objectives, slots 0 and 1 are filled and slot 2 is marked empty.
				for (int i = 0; i < 3; ++i)
				{
					if (i < questLogic.objectivesCount)
					{
						var obj = questLogic.objectives[i];

						tasks[i].empty = false;
						// Tier resets to zero so a non-exercise objective never keeps the tier of the
						// previous visitor.
						tasks[i].tier = 0;
						// Exercise objectives show the exercise's icon and tier. Other objectives
						// show a state sprite picked by their exercise type.
						if (obj.type == Data.Quests.Visitor.VisitorQuestType.Exercise)
						{
							tasks[i].exerciseSprite = Core.Assets.SingletonResource<GUICollections>.instance.exerciseSpritesList.array[obj.exercise.icon];
							tasks[i].tier = obj.exercise.tier;
						}
						else
						{
							tasks[i].exerciseSprite = Core.Assets.SingletonResource<GUICollections>.instance.stateSpritesList.array[
									GUICollections.GetIconIdxForExerciseType(questLogic.objectives[i].exerciseType)];
						}
						tasks[i].txtCount = obj.progress;
						tasks[i].done = obj.completed;
					}
					else
						tasks[i].empty = true;
				}

				UpdateQuestRewards(questLogic);

                // With no current objective, a completed quest falls back to its last completed
                // objective. An unfinished quest leaves curObj null, so the compact summary keeps
                // its old contents and SetHidden will not show it.
                curObj = questLogic.currentObjective;
				if (curObj == null)
				{
                    if (questLogic.completed)
                    {
                        curObj = questLogic.lastCompletedObjective;
                    }
				}
				if (curObj != null)
				{
                    if (curObj.type == Data.Quests.Visitor.VisitorQuestType.Exercise)
					{
						hiddenIcon.sprite = Core.Assets.SingletonResource<GUICollections>.instance.exerciseSpritesList.array[curObj.exercise.icon];

						hiddenTier.gameObject.SetActive(true);
						hiddenTier.sprite = _tierIcons.array[curObj.exercise.tier];
					}
					else
					{
						hiddenTier.gameObject.SetActive(false);
						hiddenIcon.sprite = Core.Assets.SingletonResource<GUICollections>.instance.stateSpritesList.array[
							GUICollections.GetIconIdxForExerciseType(curObj.exerciseType)];
					}

					hiddenDone.SetActive(curObj.completed);
					// A completed objective shows the done marker instead of a progress text.
					hiddenText.text = (!curObj.completed) ? curObj.progress : string.Empty;
				}

				// With one objective neither extra marker shows; with three both do.
				item2.SetActive((questLogic.objectives.Count > 1));
				item3.SetActive((questLogic.objectives.Count > 2));

				kickConfirm.SetActive(false);
			}
			else
			{
				gameObject.SetActive(false);
			}

			// The previous portrait is deactivated and released before the provider is asked for
			// this character's portrait. SetParent(..., false) keeps the portrait's local layout
			// inside the holder.
			if (portraitHolder != null)
			{
				if (portraitObject != null)
				{
					portraitObject.SetActive(false);
					portraitObject = null;
				}

				Bounds portraitBounds;
				GameObject newPortraitObj = parentFacade.characterInteractionProvider.GetPortraitForCharacter(personInfo.id, out portraitBounds);
				if (newPortraitObj != null)
				{
					newPortraitObj.transform.SetParent(portraitHolder, false);
					newPortraitObj.SetActive(true);
					portraitObject = newPortraitObj;
				}
			}


			// Selecting a different character reopens a panel that Fold collapsed; reselecting the
			// same character keeps it folded.
			if (personInfo.id != wasId)
				UnFold();
			wasId = personInfo.id;

			var actor = parentFacade.characterInteractionProvider.GetCharacterActor(personInfo.id);
			// Kick is offered only while the character is idle.
			btnKick.gameObject.SetActive(actor.personInfo.state == Data.Person.PersonState.Idle);
		}

		private GameObject portraitObject;
		private Transform portraitHolder;
		private int wasId = -1;
		private GameObject item2;
		private GameObject item3;

		public void OnCharacterDeselected(Data.Person.Info.IPersonInfo personInfo)
		{
			if (portraitObject != null)
			{
				portraitObject.SetActive(false);
				portraitObject = null;
			}
			gameObject.SetActive(false);
			// Resetting to the invalid id makes the next selection count as a new character, so it
			// triggers UnFold.
			wasId = Data.Person.PersonData.InvalidId;
		}

		/// <summary>
		/// Only the reward estimate follows equipment selection, and only while a character with a
		/// visitor quest is selected.
		/// </summary>
		private void OnEquipmentSelected(int id, Data.Estate.Info.IEquipmentInfo equipmentInfo)
		{
			if (parentFacade.characterInteractionProvider.selectedCharacterId != Data.Person.PersonData.InvalidId)
			{
				var questLogic = parentFacade.questsInteractionProvider.GetVisitorQuest(parentFacade.characterInteractionProvider.selectedCharacterId);
				if (questLogic != null)
				{
					UpdateQuestRewards(questLogic);
				}
			}
		}

		private void OnEquipmentDeselected(int id)
		{
			if (parentFacade.characterInteractionProvider.selectedCharacterId != Data.Person.PersonData.InvalidId)
			{
				var questLogic = parentFacade.questsInteractionProvider.GetVisitorQuest(parentFacade.characterInteractionProvider.selectedCharacterId);
				if (questLogic != null)
				{
					UpdateQuestRewards(questLogic);
				}
			}
		}

		CustomAssets.Lists.SpritesList _tierIcons;

		/// <summary>
		/// Passes the selected equipment's info to CalculateEstimatedRewards, or null when nothing
		/// is selected or its actor is missing, and shows the result.
		/// </summary>
		private void UpdateQuestRewards(Logic.Quests.Visitor.VisitorQuestLogic visitorQuest)
		{
			Data.Estate.Info.IEquipmentInfo equipment = null;
			if (parentFacade.equipmentInteractionProvider.selectedEquipmentId != Data.Estate.EquipmentData.InvalidId)
			{
				var equipmentActor = parentFacade.equipmentInteractionProvider.GetEquipmentActor(parentFacade.equipmentInteractionProvider.selectedEquipmentId);
				if (equipmentActor != null)
					equipment = equipmentActor.equipmentInfo;
			}
			questRewardView.SetRewards(visitorQuest.CalculateEstimatedRewards(equipment));
		}
	}

	[AddComponentMenu("Kingdom/View/UI/HUD/Visitor Panel/Visitor Panel Icon")]
	[DisallowMultipleComponent]
	public class HUDVisitorPanelIcon : HUDGenericCharacterPanelIcon
	{

	}
}
