/*
 * Fills the assistant details window with name, level, skill, experience bar, client slots, quest
 * objectives, rewards, and work or training buttons. Values go through write-only properties and
 * methods that address child elements by alias on the generic view. Subscribing to an event hands
 * the delegate to the matching button. Awake builds the client and objective sub-lists from their
 * prefabs and binds the close button, so the Set methods that index those lists must run after
 * Awake.
 */
using View.UI.Base;
using UnityEngine.UI;
using UnityEngine;
using Data;
using System.Linq;
using System.Collections.Generic;
using Data.Quests.Visitor;
using Core.Assets;

namespace View.UI
{
	public class AssistantDetailsView : UIBaseView
	{
		public GameObject 	assistantDetailsClientItemPrefab;
		public GameObject 	assistantDetailsObjectiveItemPrefab;
		
		#region UIComponents
		public Sprite assistantSkillIcon
		{
			set
			{
				genericView.SetSprite ("assistantSkillIcon", value);
			}
		}
		public int assistantSkillAmount
		{
			set 
			{
				// The number is inserted into the localized string stored under that key rather
				// than being shown bare.
				genericView.SetText ("assistantSkillAmount", Data.Loc.Get("assistantDetailsInfoSkillAmount", value));
			}
		}
		public string assistantName
		{
			set
			{
				genericView.SetText ("assistantName", value);
			}
		}
		public int assistantLevel
		{
			set
			{
				genericView.SetText("assistantLevel", Data.Loc.Get("assistantDetailsInfoLevel", value));
			}
		}
		public bool isAddClientButtonEnabled
		{
			set
			{
				genericView.SetActive("addClientButton", value);
			}
		}
		/// <summary>
		/// Unlike isAddClientButtonEnabled, which shows or hides the button, this only sets whether
		/// the visible button can be pressed.
		/// </summary>
		public bool isAddClientButtonActive
		{
			set
			{
				genericView.GetComponent<Button>("addClientButton").interactable = value;
			}
		}
		public bool isRemoveClientButtonEnabled
		{
			set
			{
				genericView.SetActive("removeClientButton", value);
			}
		}

		public bool isRewardShowing
		{
			set
			{
				genericView.SetActive("rewardsRoot", value);
				genericView.SetActive("rewardsLabel", value);
			}
		}
		#endregion
		#region Delegates
		/// <summary>
		/// Subscribing passes the handler to the button aliased addClientButton through
		/// SetButtonCallback; each event below wires its own button the same way.
		/// </summary>
		public event System.Action addClientHandler
		{
			add
			{
				genericView.SetButtonCallback("addClientButton", value);
			}
			remove{}
		}
		public event System.Action removeClientHandler
		{
			add
			{
				genericView.SetButtonCallback("removeClientButton", value);
			}
			remove
			{
			}
			
		}
		public event System.Action startWorkHandler
		{
			add
			{
				genericView.SetButtonCallback("startWorkButton", value);
			}
			remove{}
		}
		public event System.Action collectWorkRewardHandler
		{
			add
			{
				genericView.SetButtonCallback("collectWorkRewardButton", value);
			}
			remove{}
		}
		public event System.Action assistantTrainHandler
		{
			add
			{
				genericView.SetButtonCallback("trainBtn", value);
			}
			remove{}
		}
		public event System.Action assistantCancelTraindHandler
		{
			add
			{
				genericView.SetButtonCallback("cancelTrainBtn", value);
			}
			remove{}
		}
		public event System.Action levelUpHandler
		{
			add
			{
				genericView.SetButtonCallback("levelUpButton", value);
			}
			remove{}
		}
		#endregion 

		AssistantDetailsClientsList clientsList;
		AssistantDetailsObjectiveList objectivesList;

		#region Unity 
		protected void Awake()
		{
			// Each list is created under the transform found by its root alias and instantiates
			// items from the prefab field assigned in the inspector.
			clientsList = UIViewSubListFactory<AssistantDetailsClientsList, AssistantDetailsClientItem>.CreateUiList(
				genericView.GetTransform("clientsListRoot", false),
				assistantDetailsClientItemPrefab);

			objectivesList = UIViewSubListFactory<AssistantDetailsObjectiveList, AssistantDetailsObjectiveItem>.CreateUiList(
				genericView.GetTransform("objectivesListRoot", false),
				assistantDetailsObjectiveItemPrefab);

			BindCloseButton();
		}
		#endregion

		public void SetExpirienceRatio(int currentExp, int levelUpExp)
		{
				// Multiplying by 1.0f forces float division, so 30 of 120 experience gives a
				// slider value of 0.25 rather than integer 0.
				genericView.GetComponent<Slider>("progressSlider").value = currentExp*1.0f/levelUpExp;
				genericView.SetText("progressDecsription", Loc.Get("assistantDetailsInfoExpirience"));
				genericView.SetText("progressText", string.Format("{0}/{1}",currentExp, levelUpExp));
		}
		public void HideAssistantInfoButtons()
		{
			genericView.SetActiveChildren("assistantInfoButtons", false);
		}
		public void ShowWorkInfoPanel()
		{
			genericView.SetActive("workInfoPanel", true);
		}
		public void HideDetailPanels()
		{
			genericView.SetActiveChildren("detailPanelsRoot", false);
		}
		/// <summary>
		/// Slots are split into bands by index; with all=6, hired=2 and blocked=1, slots 0–1 get
		/// the client icon, slots 2–4 the unknown icon and slot 5 the locked icon.
		/// </summary>
		public void SetClientsCount(int all, int hired, int blocked)
		{
			clientsList.UpdateItemsCount(all);
			for(int i = 0; i < all;i++)
			{
				if(i < hired)
					clientsList[i].SetClientIcon();
				else
				{
					if(i < all - blocked)
						clientsList[i].SetUnknownIcon();
					else
						clientsList[i].SetLockedIcon();
				}
			}
		}
		public void ShowRewardDescriptionText(string text)
		{
			// The root is turned on but all its children are hidden, and then only the description
			// text is shown again, so the coin and experience values disappear.
			genericView.SetActive("rewardsRoot", true);
			genericView.SetActiveChildren("rewardsRoot", false);
			genericView.SetActive("rewardDescriptionTxt", true);
			genericView.SetText("rewardDescriptionTxt", text);
		}
		public void SetReward(int coins, int exp)
		{
			// Reverses ShowRewardDescriptionText: all reward children become visible again and the
			// description text is hidden.
			genericView.SetActiveChildren("rewardsRoot", true);
			genericView.SetActive("rewardDescriptionTxt", false);
			genericView.SetText("rewardCoins", coins.ToString());
			genericView.SetText("rewardExp", exp.ToString());
		}
		public void HideWorkActionButtons()
		{
			genericView.SetActiveChildren("workActivateButtonsRoot", false);
		}
		public void ShowStartWorkButton()
		{
			// Hiding every work action button first leaves the start button as the only one shown.
			HideWorkActionButtons();
			genericView.SetActive("startWorkButton", true);
		}
		public void SetWorkButtonInteraction(bool interactable)
		{
			genericView.GetComponent<Button>("startWorkButton").interactable = interactable;
		}
		public void ShowCollectWorkRewardButton()
		{
			HideWorkActionButtons();
			genericView.SetActive("collectWorkRewardButton", true);
		}
		public void SetSentencedClients(int clientsCount)
		{
			// Resizes the client list to clientsCount and marks every slot completed, replacing
			// icons set by SetClientsCount.
			clientsList.UpdateItemsCount(clientsCount);
			for(int i = 0; i < clientsCount;i++) 
			{
				clientsList[i].SetCompleteIcon();
			}
		}
		public void ShowTrainButton()
		{
			genericView.SetActive("trainBtn", true);
		}
		public void ShowCancelTrainButton()
		{
			genericView.SetActive("cancelTrainBtn", true);
		}
		public void ShowQuestInfoPanel()
		{
			genericView.SetActive("questInfoPanel", true);
		}
		public void SetQuestInfo(List<VisitorQuestObjectiveData> objectives)
		{
			objectivesList.UpdateItemsCount(objectives.Count());
			for(int i = 0; i < objectives.Count;i++) 
			{
				var item = objectivesList[i];
				var objective = objectives[i];
				// An objective tied to a concrete exercise uses that exercise's icon and tier;
				// otherwise an icon chosen by exercise type is used, and tier -1 hides the tier
				// badge.
				if(objective.exercise != null)
				{
					item.exerciseIcon = SingletonResource<GUICollections>.instance.exerciseSpritesList.array[objective.exercise.icon];
					item.tier = objective.exercise.tier;
				}
				else
				{
					item.exerciseIcon = SingletonResource<GUICollections>.instance.stateSpritesList.array[GUICollections.GetIconIdxForExerciseType(objective.exerciseType)];
					item.tier = -1;
				}
				// Reaching or passing the goal shows the completion mark with empty text;
				// otherwise progress is shown, so 3 of 5 appears as "3/5".
				if(objective.iterationsDone >= objective.iterationsGoal)
				{
					item.isCompleted = true;
					item.countTxt = "";
				}
				else
				{
					item.isCompleted = false;
					item.countTxt = string.Format("{0}/{1}",objective.iterationsDone, objective.iterationsGoal); 
				}
			}
		}
	}
}
