/*
 * Connects the sport lane quest logic to its window and to a board object in the scene. View input
 * (select, claim, skip cooldown, open from the city) is forwarded to the logic, and logic or
 * character events trigger a redraw. Redraws are merged into one coroutine that runs a frame
 * later. Start finds the tagged board, pins the overhead icon to its attachment child and collects
 * the board's plank tweens. Sportsman and character static events are listened to only while the
 * window is shown, and are removed on hide or on destroy.
 */
using System.Collections;
using System.Linq;
using BridgeBinder;
using Core.EventSystem;
using Data;
using Data.Person;
using Data.Sport;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Quests.SportQuest.SportLaneQuest;
using Logic.Quests.SportQuest.SportLaneQuest.Facade;
using Presentation.Base;
using UnityEngine;
using View.Actions;
using View.PrefabResources;
using View.UI;
using View.UI.Base;
using View.UI.OverheadUI;
using View.UI.OverheadUI.Data;

namespace Presentation.Facades
{
    [DisallowMultipleComponent]
    [BindBridgeInterface(typeof(SportLaneQuestLogic))]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Sport Lane Quest")]
    public class SportLaneQuestPresenter : BasePresentationFacade<SportLaneQuestLogic>
    {
        /// <summary>
        /// If no object carries this tag, Start creates no overhead icon and no planks, and
        /// UpdateBoardPlanks then returns early.
        /// </summary>
        private static readonly string sportLaneQuestBoardTag = "SportLaneQuestBoard";
        private static readonly string iconAttachmentObjectName = "icon_attachment";


        /// <summary>
        /// Can be null; UpdateBoardPlanks checks it, but the view update and the overhead icon read
        /// it without a check.
        /// </summary>
        private LaneQuestLogic laneQuest
        {
            get
            {
                return logic.currentLaneQuest;
            }
        }

        private SportLaneQuestView view
        {
            get
            {
                return gui.sportLaneQuest;
            }
        }

        /// <summary>
        /// If the stored index gives null, the index is written back as 0 and quest 0 is returned.
        /// For example, a stored index of 2 that now yields null becomes 0, so later Claim and
        /// SetQuestNames use 0.
        /// </summary>
        private SingleSportLaneQuest selectedQuest
        {
            get
            {
                SingleSportLaneQuest quest = logic.currentLaneQuest.GetQuest(selectedQuestIndex);

                if (quest == null)
                {
                    selectedQuestIndex = 0;

                    quest = logic.currentLaneQuest.GetQuest(selectedQuestIndex);
                }

                return quest;
            }
        }

        /// <summary>
        /// logic is assigned first because every handler added below, and Start, read it.
        /// </summary>
        [BindBridgeSubscribe]
        private void Subscribe(SportLaneQuestLogic laneQuestLogic)
        {
            logic = laneQuestLogic;

            view.onQuestSelected += OnQuestSelected;
            view.onClaimButtonPressed += Claim;
            view.OnShow_Callback += ScheduleUpdateQuestView;
            view.onShowByCityClick += OnShowByCityClick;
            view.onSkipCooldown.AddListener(TrySkipCooldown);

            logic.onQuestsUpdated += ScheduleUpdateQuestView;
            logic.onRoomSizeUpdated += OnRoomUpdated;
            logic.OnExerciseFinish += OnExerciseFinish;
        }

        /// <summary>
        /// Removes exactly the handlers Subscribe added, then clears logic, so any code running
        /// after this that reads logic would throw.
        /// </summary>
        [BindBridgeUnsubscribe]
        private void Unsubscribe(SportLaneQuestLogic laneQuestLogic)
        {
            view.onQuestSelected -= OnQuestSelected;
            view.onClaimButtonPressed -= Claim;
            view.OnShow_Callback -= ScheduleUpdateQuestView;
            view.onShowByCityClick -= OnShowByCityClick;
            view.onSkipCooldown.RemoveListener(TrySkipCooldown);

            logic.onQuestsUpdated -= ScheduleUpdateQuestView;
            logic.onRoomSizeUpdated -= OnRoomUpdated;
            logic.OnExerciseFinish -= OnExerciseFinish;

            logic = null;
        }

        /// <summary>
        /// Only the board and the overhead icon are refreshed here, not the open window.
        /// </summary>
        private void OnExerciseFinish()
        {
            UpdateBoardPlanks();
            UpdateOverheadUI();
        }

        /// <summary>
        /// Restored persons are skipped, so only newly born sportsmen cause a window refresh.
        /// </summary>
        private void OnCharacterBirthEvent(Person person, bool restored, Data.Room.CharacterDestination spawnDestination)
        {
            var newSportsman = person as PersonSportsman;

            if (newSportsman == null || restored) return;

            ScheduleUpdateQuestView();
        }

        private void OnSportsmanTypeChangedEvent(PersonSportsman personSportsman, SportsmanType sportsmanType)
        {
            ScheduleUpdateQuestView();
        }

        /// <summary>
        /// Persons that are not sportsmen don't affect the quest requirements, so they are ignored.
        /// </summary>
        private void OnCharacterLeavingRoomEvent(Person person, bool kicked)
        {
            var sportsman = person as PersonSportsman;

            if (sportsman == null) return;

            ScheduleUpdateQuestView();
        }

        private void OnCharacterEnteredRoomEvent(Person person)
        {
            var sportsman = person as PersonSportsman;

            if (sportsman == null) return;

            ScheduleUpdateQuestView();
        }

        /// <summary>
        /// Runs after Subscribe has set logic, which UpdateOverheadUI, UpdateBoardPlanks and the
        /// cooldown condition all need.
        /// </summary>
        private void Start()
        {
            GameObject board = GameObject.FindGameObjectWithTag(sportLaneQuestBoardTag);

            if (board != null)
            {
                if (overheadIcon != null)
                {
                    Transform iconAttachment = board.transform.FindChild(iconAttachmentObjectName);

                    if (iconAttachment != null)
                    {
                        // The icon is created only when the board has the attachment child;
                        // UpdateOverheadUI checks icon for null before using it.
                        overheadIcon.Instantiate(null, true);
                        overheadIcon.instance.onClick.AddListener(OnOverheadUIClick);
                        overheadIcon.icon.worldPositionProvider =
                            new FixedWorldPositionProvider(iconAttachment.position, true);
                        overheadIcon.icon.owner = this;
                    }
                }
                else
                {
                    Debug.LogWarningFormat("{0}: Missing Overhead UI Icon prefab.", GetType().Name);
                }

                GameObjectsArray gameObjectsArray = board.GetComponent<GameObjectsArray>();

                if (gameObjectsArray != null && gameObjectsArray.array.Length > 0)
                {
                    // One slot per board entry; entries without a LeanTweenTransform stay null and
                    // UpdateBoardPlanks skips them.
                    questPlanksOnBoard = new LeanTweenTransform[gameObjectsArray.array.Length];

                    for (int i = 0; i < questPlanksOnBoard.Length; i++)
                    {
                        LeanTweenTransform tweenTransform = gameObjectsArray.array[i].GetComponent<LeanTweenTransform>();

                        if (tweenTransform != null)
                        {
                            questPlanksOnBoard[i] = tweenTransform;
                        }
                    }
                }
            }

            // Each show adds the window handlers and each hide removes them through
            // RemoveWindowEventHandlers, which keeps them paired.
            view.OnShow_Callback += delegate
            {
                StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event +=
                    OnSportsmanTypeChangedEvent;
                StaticEvent<CharacterBirthEvent.Delegate, Person, bool, Data.Room.CharacterDestination>.Event +=
                    OnCharacterBirthEvent;
                StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>.Event += OnCharacterEnteredRoomEvent;
                StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Event += OnCharacterLeavingRoomEvent;
            };

            view.OnHide_Callback += RemoveWindowEventHandlers;

            UpdateOverheadUI();

            UpdateBoardPlanks();

            // The lambda reads the window's visibility each time, so the logic's cooldown
            // auto-finish follows whether the window is open at that moment.
            logic.SetAutoFinishCooldownCondition(() => gui.sportLaneQuest.isVisible);
        }

        /// <summary>
        /// A window still shown when the scene goes never hides, so its handlers are removed here.
        /// </summary>
        private void OnDestroy()
        {
            RemoveWindowEventHandlers();
        }

        /// <summary>
        /// Called from both hide and destroy, so it can run twice for the same window session.
        /// </summary>
        private void RemoveWindowEventHandlers()
        {
            StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event -=
                OnSportsmanTypeChangedEvent;
            StaticEvent<CharacterBirthEvent.Delegate, Person, bool, Data.Room.CharacterDestination>.Event -=
                OnCharacterBirthEvent;
            StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>.Event -= OnCharacterEnteredRoomEvent;
            StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Event -= OnCharacterLeavingRoomEvent;
        }

        /// <summary>
        /// Edit mode blocks opening, and so does any tutorial other than the lane quest tutorial. A
        /// locked feature shows a message instead of the window.
        /// </summary>
        private void OnShowByCityClick()
        {
            if (logic.isClubInEditMode || (logic.isAnyTutorialRunning && !logic.isLaneQuestTutorialRunning)) return;

            if (logic.canUseMyFeature)
            {
                view.Show();
                return;
            }
            
            gui.confirmWnd.OnCustom(Loc.Get("laneQuestLockedHeader"), Loc.Get("laneQuestLockedMessage"),null, false,null);
        }

        /// <summary>
        /// A false result from SkipCooldown opens the need-money dialog with the skip cost.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        private void TrySkipCooldown()
        {
            try
            {
                if (!logic.SkipCooldown())
                    gui.confirmWnd.OnNeedMoney(logic.GetSkipCooldownCost());
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Something wrong with skipping coolodwn of lane quest: " + ex);
            }
        }

        protected override UIBaseView GetView()
        {
            return view;
        }

        /// <summary>
        /// Uses selectedQuestIndex directly, without the fallback to 0 that selectedQuest applies.
        /// If sportsmen are short, the player is offered a purchase, and the claim runs only if
        /// that callback fires. The shortage list is passed to the claim as the shortage to ignore.
        /// </summary>
        private void Claim()
        {
            if (logic.currentLaneQuest != null)
            {
                SingleSportLaneQuest quest = logic.currentLaneQuest.GetQuest(selectedQuestIndex);

                if (quest != null)
                {
                    SportsmanCostUnit[] sportsmenShortageList = quest.GetSporsmenShortage(logic.sportsmen);

                    if (sportsmenShortageList != null && sportsmenShortageList.Length > 0)
                    {
                        // The Cost argument is not used; the callback only starts the claim.
                        EvaluateSportsmenPurchase(sportsmenShortageList, delegate(Cost cost)
                        { PerformClaim(sportsmenShortageList); });
                    }
                    else
                    {
                        PerformClaim(null);
                    }
                }
                else
                {
                    Debug.LogErrorFormat("logic.currentLaneQuest.GetQuest() returned NULL! selectedQuestIndex = {0}", selectedQuestIndex);
                }
            }
            else
            {
                Debug.LogError("logic.currentLaneQuest is NULL!");
            }
        }

        /// <summary>
        /// A full-storage failure becomes a player warning; any other exception is logged.
        /// </summary>
        private void PerformClaim(SportsmanCostUnit[] ignoredShortage)
        {
            try
            {
                logic.Claim(selectedQuestIndex, ignoredShortage);
            }
            catch (NeedMoreStorageException)
            {
                playerProfileInteractionProvider.WarnStorageIsFull(true);
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Something wrong with claiming of lane quest: " + ex);
            }
        }

        /// <summary>
        /// Selecting the current index again does nothing. If the view refuses the index, the
        /// stored index stays unchanged.
        /// </summary>
        private void OnQuestSelected(int questindex)
        {
            if (selectedQuestIndex == questindex) return;
            if (!view.SetSelectedQuest(questindex)) return;
            
            selectedQuestIndex = questindex;
            ScheduleUpdateQuestView();
        }

        /// <summary>
        /// Only sport club room changes affect the overhead icon.
        /// </summary>
        private void OnRoomUpdated(string roomName, Data.Room.RoomData roomData, Data.Room.IRoomSetupDataInfo roomSetupData)
        {
            if (roomSetupData.roomType == Data.Room.RoomType.SportClub)
            {
                UpdateOverheadUI();
            }
        }

        /// <summary>
        /// Fades the reward panel from 1 to 0 over the given seconds and plays a currency FX at the
        /// panel position. A bucks-only reward shows bucks with reward.value; any other reward
        /// shows its Platinum resource amount. For example, a bucks-only reward of 50 plays the
        /// Bucks FX with amount 50.
        /// </summary>
        public void TakeRewardFX(float seconds)
        {
            Cost reward = logic.sequenceReward;

            var canvasGroup = view.sequenceRewardCanvas;

            canvasGroup.alpha = 1;
            LeanTween.alphaCanvas(canvasGroup, 0, seconds);


            UiFxSprite fxSprite = UiFxSprite.Platinum;

            int amount = 0;

            if (reward.type == Cost.CostType.BucksOnly)
            {
                fxSprite = UiFxSprite.Bucks;
                amount = reward.value;
            }
            else
            {
                amount = reward.resources[Data.PlayerProfile.ResourceType.Platinum];
            }

            gui.fx.AddFx(fxSprite, amount, view.sequenceRewardPos, false);
        }


        /// <summary>
        /// The reward panel is on only in WaitForNewQuests with a non-null reward. Because every
        /// view update calls this, the 3-second destroy request is issued again on each update
        /// while a reward exists.
        /// </summary>
        public void UpdateReward()
        {
            Cost reward = logic.sequenceReward;
            view.sequenceRewardOn = laneQuest.state == LaneQuestState.WaitForNewQuests && reward != null;

            if (reward != null)
            {
                view.sequenceReward = reward;

                logic.DestroyRewardInSeconds(3.0f);
            }
        }

        /// <summary>
        /// While a job is pending, further requests are ignored, so several events in one frame
        /// produce a single redraw.
        /// </summary>
        private void ScheduleUpdateQuestView()
        {
            if (updateQuestViewJob == null)
            {
                updateQuestViewJob = UpdateQuestViewJob();

                if (updateQuestViewJob != null) StartCoroutine(updateQuestViewJob);
            }
        }

        private IEnumerator updateQuestViewJob;

        /// <summary>
        /// Waits one frame before redrawing. The catch makes sure the job field below is always
        /// cleared; otherwise ScheduleUpdateQuestView would never start a job again.
        /// </summary>
        private IEnumerator UpdateQuestViewJob()
        {
            yield return null;

            try
            {
                // Ends the cooldown first, so the state read below is current.
                logic.FinishCooldownStateIfCan();        
                
                var questList = laneQuest.GetQuestList();

                // Claimed takes precedence over Locked (any sportsman shortage), and Locked over
                // Available.
                LaneQuestNameItem.QuestState []questsState = questList.Select(q => q.claimed
                    ? LaneQuestNameItem.QuestState.Claimed
                    : logic.GetSportsmenShortage(q) > 0
                        ? LaneQuestNameItem.QuestState.Locked
                        : LaneQuestNameItem.QuestState.Available).ToArray();

                view.progressOn = (laneQuest.state != LaneQuestState.WaitForNewQuests);
                view.progress = logic.progress;

                UpdateReward();

                Debug.LogFormat("--- Update lane quest view ---\n lane quest state: {0}\ncurrent quests count: {1}\nselected quest index: {2}",
                    laneQuest.state, questList.Count, selectedQuestIndex);

                // This getter may reset selectedQuestIndex to 0, before the index is passed to
                // SetQuestNames below.
                SingleSportLaneQuest quest = selectedQuest;

                if (selectedQuest != null)
                {
                    SportLaneQuestInfoViewData viewData =
                        new SportLaneQuestInfoViewData(quest, logic.sportsmanManager, laneQuest);

                    // The buy button is disabled for the tutorial quest.
                    viewData.isBuyButtonInteractable = !logic.isTutorialQuest;

                    // States not listed here leave the bubble text unset.
                    switch (laneQuest.state)
                    {
                        case LaneQuestState.Tutorial:

                            view.SetQuestNames(questList.Select(q => Loc.Get(q.questTypeId)).ToArray(), selectedQuestIndex);

                            viewData.bubbleText = Loc.Get("laneQuestLetsdoit");

                            break;

                        case LaneQuestState.ProgressAccumulation:

                            view.SetQuestNames(questList.Select(q => Loc.Get(q.questTypeId)).ToArray(), selectedQuestIndex);

                            viewData.bubbleText = Loc.Get("laneQuestEventsDuration");

                            break;

                        case LaneQuestState.WaitForNewQuests:

                            view.HideQuestNames();

                            viewData.bubbleText = laneQuest.isLastProgressAccumulationFailed
                                ? Loc.Get("laneQuestFailedInTime")
                                : Loc.Get("laneQuestSuccesfulyParticipated");

                            break;
                    }
                    
                    view.SetQuestComplete(questsState);
                    view.SetQuestInfo(viewData);

                    UpdateBoardPlanks();
                    UpdateOverheadUI();
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }

            updateQuestViewJob = null;
        }

        /// <summary>
        /// Each plank runs a tween phase. In Tutorial or ProgressAccumulation a quest gets 1 with
        /// no shortage and 2 with a shortage. A completed quest, planks beyond the quest count,
        /// other states and a locked feature all get 0. For example, with 2 quests and 3 planks in
        /// ProgressAccumulation, where quest 0 is 1 sportsman short, the phases are 2, then 1 or 0
        /// for quest 1, then 0.
        /// </summary>
        public void UpdateBoardPlanks()
        {
            if (laneQuest == null || questPlanksOnBoard == null) return;

            bool isEnabled = logic.canUseMyFeature;

            var questList = laneQuest.GetQuestList();

            for (var i = 0; i < questPlanksOnBoard.Length; i++)
            {
                LeanTweenTransform tween = questPlanksOnBoard[i];

                if (tween == null) continue;

                if (isEnabled)
                {
                    SingleSportLaneQuest quest = i >= questList.Count ? null : questList[i];

                    var phase = 0;

                    if (quest != null)
                    {
                        int shortage = logic.GetSportsmenShortage(quest);
                        bool isReady = shortage <= 0;

                        phase = (laneQuest.state == LaneQuestState.ProgressAccumulation || 
                            laneQuest.state == LaneQuestState.Tutorial) ? (isReady ? 1 : 2) : 0;

                        if (quest.completed) phase = 0;
                    }

                    tween.RunTween(phase);
                }
                else
                {
                    tween.RunTween(0);
                }
            }
        }

        private LeanTweenTransform[] questPlanksOnBoard;

        /// <summary>
        /// The icon data is applied only while the feature is usable: complete in WaitForNewQuests,
        /// in progress otherwise. Visibility follows the same flag.
        /// </summary>
        private void UpdateOverheadUI()
        {
            if (overheadIcon != null && overheadIcon.icon != null)
            {

                bool isEnabled = logic.canUseMyFeature;

                if (isEnabled)
                {
                    OverheadUIDataBuildings data = default(OverheadUIDataBuildings);
                    data.state = laneQuest.state == LaneQuestState.WaitForNewQuests
                        ? OverheadUIDataBuildings.State.LaneQuestAgentComplete
                        : OverheadUIDataBuildings.State.LaneQuestAgentInProgress;
                    data.ApplyData(overheadIcon.instance);
                }

                overheadIcon.icon.visible = isEnabled;
            }
        }

        private void OnOverheadUIClick()
        {
            OnShowByCityClick();
        }

        /// <summary>
        /// Start logs a warning when this is not set, and no icon is created.
        /// </summary>
        public SingleActionIcon.Holder overheadIcon;
        /// <summary>
        /// Shared by the selectedQuest getter, Claim, OnQuestSelected and the view update.
        /// </summary>
        private int selectedQuestIndex = 0;
    }
}
