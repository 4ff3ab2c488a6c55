/*
 * Drives the assistant details window opened from the HUD's assistant panel. Awake hooks up the
 * HUD event and the window's buttons. ShowDetails picks the assistant, clears the client count,
 * shows the window and fills it through UpdateView, which also redraws the state-specific panel
 * via UpdateDetailsPanel. Each button handler asks the bound AssistantDetailsLogic to act on the
 * current assistant and refreshes the window when the call succeeds. The handlers rely on
 * ShowDetails having set assistant first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Analytics;
using Data;
using Data.Assistants;
using Data.Person;
using Data.Quests.Visitor;
using Logic.Assistants.Facade;
using Presentation.Base;
using UnityEngine;
using View.UI.Base;

namespace Presentation.Facades
{
	[AddComponentMenu("Kingdom/Presentation/Facades/Presentation Assistant Details")]
	[DisallowMultipleComponent]
	[BridgeBinder.BindBridgeInterface(typeof(AssistantDetailsLogic))]
	public class AssistantDetailsPresenter : BasePresentationFacade<AssistantDetailsLogic>
	{
		/// <summary>
		/// Indexed by the integer value of the skill type; a type beyond the end of the array gets
		/// no icon.
		/// </summary>
		[InspectorHelpers.ReorderableList(LabelsEnumType = typeof(AssistantSkillType))]
		public Sprite[] assistantSkillTypeIcons;

		View.UI.AssistantDetailsView view
		{
			get
			{
				return gui.assistantDetails;
			}
		}

		/// <summary>
		/// Clients picked for the next job. The add and remove handlers keep it between 0 and
		/// GetMaxClients, and ShowDetails resets it.
		/// </summary>
		int clientsToHire = 0;

		PersonAssistantData assistant;

		Transform portraitHolder;

		/// <summary>
		/// The portrait now shown; when it is replaced, it is deactivated rather than destroyed.
		/// </summary>
		GameObject portraitObject;

		[BridgeBinder.BindBridgeSubscribe]
		void Subscribe(AssistantDetailsLogic logic)
		{
			this.logic = logic;
		}

		protected override UIBaseView GetView()
		{
			return (view);
		}

		void Awake()
		{
			portraitHolder = view.genericView.GetTransform("portraitHolder");
			gui.hud.assistantPanel.onShowAssistantDetails += ShowDetails;
			view.addClientHandler += OnAddClient;
			view.removeClientHandler += OnRemoveClient;
			view.startWorkHandler += OnStartWork;
			view.collectWorkRewardHandler += OnCollectWorkReward;
			view.assistantTrainHandler += OnAssistantTrain;
			view.assistantCancelTraindHandler += OnAssistantCancelTrain;
			view.levelUpHandler += OnLevelUp;
		}

		void OnLevelUp()
		{
			if (logic.TryLevelUp(assistant.id))
			{
				UpdateView();
				return;
			}

			// Levelling up failed. If a level-up quest is still running, the player is offered the
			// chance to finish it with currency instead.
			if (logic.IsAssistantHasOngoingQuest(assistant.id))
			{
				// show fitbucks skip workout confirmation
				PersonAssistantData adata = logic.GetAssistantById(assistant.id);
				var confirmBucksView = gui.confirmWithBucks;

				// Sums the remaining repetitions per exercise and drops finished objectives. For
				// example, objectives A 10/4, B 5/5 and A 3/1 give {A: 8}.
				var exercisesLeftToComplete = adata.levelUpQuest.objectives.Select(o => new
				{
					exercise = o.exercise,
					count = o.iterationsGoal - o.iterationsDone
				}).Where(i => i.count > 0).GroupBy(i => i.exercise).ToDictionary(ik => ik.Key, iv => iv.Sum(i => i.count));
				var fitbucksCount = logic.GetSkipWorkoutCost(exercisesLeftToComplete);

				confirmBucksView.OnNeedExercises(exercisesLeftToComplete, fitbucksCount);

				// The cost is fixed when the panel opens. Only if the spend succeeds are all
				// objectives completed and OnLevelUp run again, so that TryLevelUp sees a finished
				// quest. A failed spend changes nothing here.
				confirmBucksView.OnConfirm = () =>
				{
					// spend bucks
					Cost cost = new Cost(Cost.CostType.BucksOnly, fitbucksCount);
					if (logic.playerProfile.SpendMoney(cost, analytic: new Analytics.MoneyInfo("Assistants", "skip workout")))
					{
						// complete repetitions left
						foreach (var questObjectiveLogic in adata.levelUpQuest.objectives)
						{
							questObjectiveLogic.CompleteSteps(questObjectiveLogic.iterationsGoal - questObjectiveLogic.iterationsDone);
						}

						OnLevelUp();
						UpdateView();

						// hide confirmation panel
						GoBackToMyView();
					}
				};
			}
		}

		void OnAssistantTrain()
		{
			if (logic.TryTrainAssistant(assistant.id))
				UpdateView();
		}

		void OnAssistantCancelTrain()
		{
			if (logic.TryCancelTrainAssistant(assistant.id))
				UpdateView();
		}

		void OnCollectWorkReward()
		{
			if (logic.TryCollectReward(assistant.id))
			{
				UpdateView();
			}
		}

		void OnStartWork()
		{
			if (logic.TryStartWork(assistant.id, clientsToHire))
			{
				view.Hide();
			}
		}

		void OnRemoveClient()
		{
			if (clientsToHire > 0)
				clientsToHire--;
			UpdateDetailsPanel();
		}

		void OnAddClient()
		{
			Debug.LogFormat("clientsToHire {0}, max {1}, level", clientsToHire, logic.GetMaxClients(assistant), assistant.level);
			if (clientsToHire < logic.GetMaxClients(assistant))
				clientsToHire++;
			UpdateDetailsPanel();
		}

		void ShowDetails(int assistantid)
		{
			clientsToHire = 0;
			assistant = logic.GetAssistantById(assistantid);

			// Shown first: the window wakes (and builds its client and objective lists) on its
			// first showing.
			view.Show();

			UpdateView();
		}

		/// <summary>
		/// Reads skills[0], so the assistant needs at least one skill. The train or cancel button
		/// appears only once experience reaches the level-up need. For example, with a need of 100
		/// and 120 gathered, Train shows when Idle and Cancel shows during a workout.
		/// </summary>
		void UpdateView()
		{
			StartCoroutine(UpdatePortraitDelayed());

			view.assistantName = assistant.name;
			view.assistantLevel = assistant.level;

			view.assistantSkillAmount = assistant.skills[0].effectAmount;
			int skillTypeIndex = (int)assistant.skills[0].effectType;
			view.assistantSkillIcon = skillTypeIndex >= assistantSkillTypeIcons.Length ? null : assistantSkillTypeIcons[skillTypeIndex];

			view.SetExpirienceRatio(assistant.experience, logic.GetLevelUpExp(assistant));

			view.HideDetailPanels();
			view.HideAssistantInfoButtons();

			int needExperience = logic.GetLevelUpExp(assistant);
			if (needExperience <= assistant.experience)
			{
				if (assistant.assistantState == AssistantState.Idle)
					view.ShowTrainButton();
				else if (assistant.assistantState == AssistantState.Workout || assistant.assistantState == AssistantState.WorkoutIdle)
					view.ShowCancelTrainButton();
			}

			UpdateDetailsPanel();
		}

		IEnumerator UpdatePortraitDelayed()
		{
			// The portrait swap waits until the end of the current frame.
			yield return new WaitForEndOfFrame();

			if (portraitHolder != null)
			{
				if (portraitObject != null)
				{
					portraitObject.SetActive(false);
					portraitObject = null;
				}

				Bounds portraitBounds;
				GameObject portraitPrefab = characterInteractionProvider.GetPortraitForCharacter(assistant.id, out portraitBounds);
				if (portraitPrefab != null)
				{
					// The prefab is parented without keeping its world position, so its local
					// placement applies under the holder.
					portraitPrefab.transform.SetParent(portraitHolder, false);
					portraitPrefab.SetActive(true);
					portraitObject = portraitPrefab;
				}
			}
		}

		void UpdateDetailsPanel()
		{
			switch (assistant.assistantState)
			{
				case AssistantState.Idle:
					view.ShowWorkInfoPanel();

					int assistantMaxClients = logic.GetMaxClients(assistant);

					// There are always 5 slots; the last argument is the part beyond this
					// assistant's limit, so a limit of 3 gives 2.
					view.SetClientsCount(5, clientsToHire, 5 - assistantMaxClients);
					view.isAddClientButtonEnabled = true;
					view.isAddClientButtonActive = clientsToHire < assistantMaxClients;
					view.isRemoveClientButtonEnabled = clientsToHire > 0;
					view.isRewardShowing = false;
					// The start button shows in both branches but only works once at least one
					// client has been chosen.
					if (clientsToHire > 0)
					{
						view.ShowStartWorkButton();
						view.SetWorkButtonInteraction(true);
						view.ShowRewardDescriptionText(Loc.Get("assistantDetailsWorkDescriptionAnyClients"));
					}
					else
					{
						view.ShowStartWorkButton();
						view.SetWorkButtonInteraction(false);
						view.ShowRewardDescriptionText(Loc.Get("assistantDetailsWorkDescriptionNoClients"));
					}
					break;

				case AssistantState.Workout:
				case AssistantState.WorkoutIdle:
					view.ShowQuestInfoPanel();
					List<VisitorQuestObjectiveData> questData = assistant.levelUpQuest.objectives.Select(o => o.GetData()).ToList();
					view.SetQuestInfo(questData);
					break;

				case AssistantState.WorkoutSentenced:
					view.ShowQuestInfoPanel();
					List<VisitorQuestObjectiveData> questData2 = assistant.levelUpQuest.objectives.Select(o => o.GetData()).ToList();
					view.SetQuestInfo(questData2);
					break;

				// While the assistant is working, the client count comes from the running job and
				// cannot be changed; only collecting the reward is offered.
				case AssistantState.Work:
				case AssistantState.WorkMax:

					view.isRewardShowing = true;

					view.ShowWorkInfoPanel();
					int clientCount = assistant.workData.trainClientsCount;

					int maxClients = logic.GetMaxClients(assistant);
					view.SetClientsCount(5, clientCount, 5 - maxClients);
					view.isAddClientButtonEnabled = false;
					view.isRemoveClientButtonEnabled = false;

					view.SetReward(assistant.workData.rewardCoins, assistant.workData.rewardExperience);

					view.HideWorkActionButtons();
					view.ShowCollectWorkRewardButton();

					break;

				// Any assistant state without a case here throws, so each new state needs its own
				// case.
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
