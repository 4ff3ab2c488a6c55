/*
 * Shows a detail panel for a selected assistant, with its name, a state-specific section, action
 * buttons and a portrait. Init subscribes to the character provider's select and deselect events.
 * Selecting an assistant records its id, redraws the panel and shows it, and deselecting that id
 * hides the panel and its portrait. A static assistant-state event redraws the panel only while it
 * is visible and shows the same assistant. UpdateView picks the child under stateDetailsRoot whose
 * name matches the state. It then fills that state's own fields, such as the running workout, up
 * to three open quest objectives, or collected coins.
 */
using UnityEngine;
using Logic.Quests.Visitor;
using View.UI.Base;
using Presentation.Providers;
using System;
using System.Linq;
using View.UI.HUD.VisitorPanel;

namespace View.UI.HUD.AssistantPanel
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/View/UI/HUD/Assistant Panel")]
    public class HUDAssistantPanel : UIGenericMonoBehaviour
    {
        public delegate void OnShowAssistantDetails(int assistantId);
        /// <summary>
        /// Raised by either button with the id of the shown assistant.
        /// </summary>
        public event OnShowAssistantDetails onShowAssistantDetails;

        /// <summary>
        /// Prefab used to build each row of the objectives list shown in the WorkoutIdle state.
        /// </summary>
        public GameObject assistantPanelObjectivePrefab;
        private ICharacterInteractionProvider characterInteractionProvider;
        private IAssistantsInteractionProvider assistantsInteractionProvider;
        private int selectedPersonId;
		private AssistantDetailsObjectiveList workoutIdleObjectivesList;

        private Transform portraitHolder;
        private GameObject portraitObject;

        // Use this for initialization
        private void Awake()
        {
			// Both buttons call ShowDetails; UpdateView shows assignBtn only when the assistant is
			// Idle and detailsBtn only when it is not.
			genericView.SetButtonCallback("detailsBtn", ShowDetails);
			genericView.SetButtonCallback("assignBtn", ShowDetails);
			// The objectives list is created once here and reused for every redraw.
			workoutIdleObjectivesList = UIViewSubListFactory<AssistantDetailsObjectiveList, AssistantDetailsObjectiveItem>.CreateUiList(genericView.GetTransform("workcoutIdleObjectivesListRoot"), assistantPanelObjectivePrefab);
            gameObject.SetActive(false);

            // Redraws when the selected assistant's state changes while the panel shows.
            Core.EventSystem.StaticEvent<Logic.Persons.Events.AssistantChangeStateEvent.Delegate, Data.Person.PersonAssistantData>.Event += OnAssistantChangeState;

            portraitHolder = genericView.GetTransform("portraitHolder");
        }
        
        private void OnDestroy()
        {
            // The event is static, so it must be removed here or it would keep calling into this
            // destroyed panel.
            Core.EventSystem.StaticEvent<Logic.Persons.Events.AssistantChangeStateEvent.Delegate, Data.Person.PersonAssistantData>.Event -= OnAssistantChangeState;

            if (characterInteractionProvider != null)
            {
                characterInteractionProvider.onCharacterSelected -= OnCharacterSelected;
                characterInteractionProvider.onCharacterDeselected -= OnCharacterDeselected;
                characterInteractionProvider = null;
            }
            assistantsInteractionProvider = null;
        }
        
        /// <summary>
        /// Listeners get the id first; afterwards the assistant is deselected through the provider.
        /// </summary>
        private void ShowDetails() 
        {
            if (onShowAssistantDetails != null) 
            {
                onShowAssistantDetails(selectedPersonId);
            }

            characterInteractionProvider.DeselectCharacter(selectedPersonId);
        }
        
        public void Init(ICharacterInteractionProvider characterInteractionProvider, IAssistantsInteractionProvider assistantsInteractionProvider) 
        {
            // With no character provider nothing is stored or subscribed, so the panel never
            // reacts to selection.
            if(characterInteractionProvider == null)
                return;
            
            this.characterInteractionProvider = characterInteractionProvider;
            this.assistantsInteractionProvider = assistantsInteractionProvider;
            characterInteractionProvider.onCharacterSelected += OnCharacterSelected;
            characterInteractionProvider.onCharacterDeselected += OnCharacterDeselected;
        }

        private void OnCharacterSelected(Data.Person.Info.IPersonInfo personInfo)
        {
            // Persons without assistant data are ignored, and the panel keeps its current state.
            Data.Person.PersonAssistantData assistantInfo = assistantsInteractionProvider.GetAssistantData(personInfo.id);
            if(assistantInfo == null)
                return;
            
            selectedPersonId = personInfo.id;
            // The view is filled before the panel is activated, so it never shows stale content.
            UpdateView(assistantInfo);
            gameObject.SetActive(true);
        }
        
        private void OnCharacterDeselected(Data.Person.Info.IPersonInfo personInfo)
        {
            // A deselect for any other person leaves the panel as it is.
            if(personInfo.id != selectedPersonId)
                return;
            
            gameObject.SetActive(false);

            // The portrait is only hidden, and the reference is kept; the next UpdateView hides it
            // again and drops it.
            if (portraitObject != null)
                portraitObject.SetActive(false);
        }
        
        private void OnAssistantChangeState(Data.Person.PersonAssistantData assistantInfo)
        {
            // Changes for other assistants, or changes while the panel is hidden, are ignored
            // until the next selection redraws it.
            if (assistantInfo.id == selectedPersonId && gameObject.activeSelf)
                UpdateView(assistantInfo);
        }

        private void UpdateView(Data.Person.PersonAssistantData assistantInfo)
        {
            genericView.SetText("assistantName", assistantInfo.name);

            // All state sections are hidden, and then only the child whose name is the state's
            // enum name is shown; for example, state Work shows the child named "Work".
            genericView.SetActiveChildren("stateDetailsRoot", false);
			genericView.GetTransform("stateDetailsRoot").FindChild(assistantInfo.assistantState.ToString()).gameObject.SetActive(true);

            genericView.SetActive("detailsBtn", assistantInfo.assistantState != Data.Person.AssistantState.Idle);
            genericView.SetActive("assignBtn", assistantInfo.assistantState == Data.Person.AssistantState.Idle);
            // In WorkMax the details button gets a collect label; in every other state it gets the
            // details label.
            genericView.SetText("detailBtnText", assistantInfo.assistantState == Data.Person.AssistantState.WorkMax ? "idCollect" : "assistantPanelDetailsButton");

            //Portrait stuff
            if (portraitHolder != null)
            {
                if (portraitObject != null)
                {
                    portraitObject.SetActive(false);
                    portraitObject = null;
                }

                Bounds bounds;
                GameObject portrait = characterInteractionProvider.GetPortraitForCharacter(assistantInfo.id, out bounds);

                if (portrait != null)
                {
                    portrait.transform.SetParent(portraitHolder, false);
                    portrait.SetActive(true);
                    portraitObject = portrait;
                }
            }

			VisitorQuestLogic levelUpQuest = assistantInfo.levelUpQuest;
			switch(assistantInfo.assistantState)
			{
                case Data.Person.AssistantState.Idle:
                    genericView.SetText("assistantStateDescription", Data.Loc.Get("assistantPanelDescriptionIdle"));
                    break;
                case Data.Person.AssistantState.Workout:
					genericView.SetText("assistantStateDescription", Data.Loc.Get("assistantPanelDescriptionTrain"));

                    HUDAssistantPanelIcon workoutTaskIcon = genericView.GetComponent<HUDAssistantPanelIcon>("workoutTaskIcon");
                    workoutTaskIcon.done = false;
                    // The exercise's icon value is used directly as an index into the exercise
                    // sprite array.
                    workoutTaskIcon.exerciseSprite = Core.Assets.SingletonResource<GUICollections>.instance.exerciseSpritesList.array[assistantInfo.workoutExercise.icon];
                    workoutTaskIcon.tier = assistantInfo.workoutExercise.tier;
                    workoutTaskIcon.txtCount = string.Empty;
                    // Remaining time is the end time minus the current UTC time, so it reflects
                    // the moment of this redraw.
                    workoutTaskIcon.txtTaskTime = PrintHelper.GetTimeString(assistantInfo.exerciseEndTime - DateTime.UtcNow);
					break;
                case Data.Person.AssistantState.WorkoutIdle:
					genericView.SetText("assistantStateDescription", Data.Loc.Get("assistantPanelDescriptionTrain"));
					// Takes the first three uncompleted objectives in quest order; fewer are shown
					// when fewer remain.
					System.Collections.Generic.List<Data.Quests.Visitor.VisitorQuestObjectiveData> objectives = levelUpQuest.objectives.Where(i => !i.completed).Take(3).Select(o => o.GetData()).ToList();
					SetObjectivesToList(workoutIdleObjectivesList, objectives);
					break;
                case Data.Person.AssistantState.WorkoutSentenced:
					genericView.SetText("assistantStateDescription", Data.Loc.Get("assistantPanelDescriptionTrain"));
                    break;
                case Data.Person.AssistantState.Work:
					genericView.SetText("assistantStateDescription", Data.Loc.Get("assistantPanelDescriptionWork"));
					// Work and WorkMax write the same coin amount into two different labels, one
					// for each state's section.
					genericView.SetText("assistentCoinsReward", assistantsInteractionProvider.GetColletcedCoinsReward(assistantInfo.id).ToString());
					break;
                case Data.Person.AssistantState.WorkMax:
					genericView.SetText("assistantStateDescription", Data.Loc.Get("assistantPanelDescriptionWork"));
					genericView.SetText("assistentCoinsRewardMax", assistantsInteractionProvider.GetColletcedCoinsReward(assistantInfo.id).ToString());
					break;
                default:
                    // Any state not listed above gets this fixed text.
                    genericView.SetText("assistantStateDescription", "Wrong assistant state");
                    break;
			}
        }

		private void SetObjectivesToList(AssistantDetailsObjectiveList objectivesList, System.Collections.Generic.List<Data.Quests.Visitor.VisitorQuestObjectiveData> objectives)
		{
			// The list is resized to the objective count first, so the indexer below has one row
			// for each objective.
			objectivesList.UpdateItemsCount(objectives.Count());
			for (int i = 0; i < objectives.Count; i++)
			{
				AssistantDetailsObjectiveItem assistantDetailsObjectiveItem = objectivesList[i];
				Data.Quests.Visitor.VisitorQuestObjectiveData visitorQuestObjectiveData = objectives[i];
				if (visitorQuestObjectiveData.exercise != null)
				{
					// Objectives tied to a specific exercise show its sprite and tier.
					assistantDetailsObjectiveItem.exerciseIcon = Core.Assets.SingletonResource<GUICollections>.instance.exerciseSpritesList.array[visitorQuestObjectiveData.exercise.icon];
					assistantDetailsObjectiveItem.tier = visitorQuestObjectiveData.exercise.tier;
				}
				else
				{
					// Objectives with only an exercise type show a type icon and tier -1 instead.
					assistantDetailsObjectiveItem.exerciseIcon = Core.Assets.SingletonResource<GUICollections>.instance.stateSpritesList.array[GUICollections.GetIconIdxForExerciseType(visitorQuestObjectiveData.exerciseType)];
					assistantDetailsObjectiveItem.tier = -1;
				}
				// An objective counts as done when its iterations reach the goal; for example, 3
				// of 3 is marked completed with a blank count, while 2 of 3 shows "2/3".
				if (visitorQuestObjectiveData.iterationsDone >= visitorQuestObjectiveData.iterationsGoal)
				{
					assistantDetailsObjectiveItem.isCompleted = true;
					assistantDetailsObjectiveItem.countTxt = "";
				}
				else
				{
					assistantDetailsObjectiveItem.isCompleted = false;
					assistantDetailsObjectiveItem.countTxt = string.Format("{0}/{1}", visitorQuestObjectiveData.iterationsDone, visitorQuestObjectiveData.iterationsGoal);
				}
			}
		}
    }
}
