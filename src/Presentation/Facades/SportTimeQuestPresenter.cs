/*
 * Connects the sport time quest logic to its window and to an overhead icon on a tagged agent
 * object. Logic events (quest completed or claimed, room size change, level up) and view input
 * lead to a full rebuild of the window data from logic.quest, or to a refresh of the icon's
 * visibility. Start places the icon with a fixed TimeQuestAgent state and gives the HUD a getter
 * for whether the feature is usable. Sportsman static events are listened to only while the window
 * is shown, and are removed on hide or on destroy.
 */
using System;
using BridgeBinder;
using Core.EventSystem;
using Data;
using Data.Person;
using Logic;
using Logic.Facades;
using Logic.Persons;
using Logic.Persons.Events;
using Presentation.Base;
using UnityEngine;
using View.UI.OverheadUI;
using View.UI.OverheadUI.Data;

namespace Presentation.Facades
{
    [DisallowMultipleComponent]
    [BindBridgeInterface(typeof (SportTimeQuestLogic))]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Sport Time Quest")]
    public class SportTimeQuestPresenter : BasePresentationFacade<SportTimeQuestLogic>
    {
        /// <summary>
        /// Start looks up the agent by this tag; without it no icon is created.
        /// </summary>
        public static readonly string timeQuestAgentTag = "TimeQuestAgent";
        private static readonly string iconAttachmentObjectName = "icon_attachment";

        private View.UI.SportTimeQuestView view
        {
            get
            {
                return gui.sportTimeQuest;
            }
        }

        [BindBridgeSubscribe]
        private void Subscribe(SportTimeQuestLogic timeQuestLogic)
        {
            logic = timeQuestLogic;
            
            logic.onQuestCompleted += UpdateView;
            logic.onQuestClaimed += UpdateView;
            logic.onRoomSizeUpdated += OnRoomUpdated;
            logic.onLevelUp += OnLevelUp;
            
            
            view.onHelpButtonPressed += HelpResponce;
            view.onClaimButtonPressed += Claim;
            view.onTimerFinished += UpdateView;
            view.onSkipWaitingForNewQuest += SkipTimer;
            view.OnShow_Callback += UpdateView;
            view.onShowByCityClick += OnShowByCityClick;
        }

        /// <summary>
        /// Restored persons are skipped, so only newly born sportsmen cause a refresh.
        /// </summary>
        private void CharacterBirthEventOnEvent(Person person, bool restored, Data.Room.CharacterDestination spawnDestination)
        {
            var newSportsman = person as PersonSportsman;

            if (newSportsman == null || restored) return;

            UpdateView();
        }

        private void SportsmanTypeChangedEventOnEvent(PersonSportsman personSportsman, SportsmanType sportsmanType)
        {
            UpdateView();
        }

        /// <summary>
        /// The icon's state is set once here; later updates change only its visibility.
        /// </summary>
        private void Start()
        {
            if (overheadIcon != null)
            {
                GameObject board = GameObject.FindGameObjectWithTag(timeQuestAgentTag);

                if (board != null)
                {
                    Transform iconAttachment = board.transform.FindChild(iconAttachmentObjectName);

                    if (iconAttachment != null)
                    {
                        overheadIcon.Instantiate(null, true);
                        overheadIcon.instance.onClick.AddListener(OnOverheadUIClick);
                        overheadIcon.icon.worldPositionProvider =
                            new FixedWorldPositionProvider(iconAttachment.position, true);
                        overheadIcon.icon.owner = this;
                        OverheadUIDataBuildings data = default(OverheadUIDataBuildings);
                        data.state = OverheadUIDataBuildings.State.TimeQuestAgent;
                        data.ApplyData(overheadIcon.instance);
                    }
                }
            }
            else
            {
                Debug.LogWarningFormat("{0}: Missing Overhead UI Icon prefab.", GetType().Name);
            }

            // Paired with the removal on hide, so the handlers are active only while the window is
            // shown.
            view.OnShow_Callback += delegate
            {
                StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event +=
                    SportsmanTypeChangedEventOnEvent;
                StaticEvent<CharacterBirthEvent.Delegate, Person, bool, Data.Room.CharacterDestination>.Event +=
                    CharacterBirthEventOnEvent;
            };

            view.OnHide_Callback += RemoveWindowEventHandlers;

            // The getter reads logic on every call, so the HUD sees the current result.
            gui.hud.SetTimeQuestsActivityGetter(() => logic.canUseMyFeature.canUse);

            UpdateOverheadUI();
        }

        /// <summary>
        /// A window still shown when the scene goes never hides, so its handlers are removed here.
        /// </summary>
        private void OnDestroy()
        {
            RemoveWindowEventHandlers();
        }

        private void RemoveWindowEventHandlers()
        {
            StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, SportsmanType>.Event -=
                SportsmanTypeChangedEventOnEvent;
            StaticEvent<CharacterBirthEvent.Delegate, Person, bool, Data.Room.CharacterDestination>.Event -=
                CharacterBirthEventOnEvent;
        }

        /// <summary>
        /// Any result type other than the three handled here throws ArgumentOutOfRangeException
        /// back to the click event's caller. The level message is formatted with the required
        /// level.
        /// </summary>
        private void OnShowByCityClick()
        {
            var canUseResult = logic.canUseMyFeature;

            switch (canUseResult.type)
            {
                case CanUseFeatureResult.ResultType.DependencyLocked:
                    gui.confirmWnd.OnCustom(Loc.Get("timeQuestLockedHeader"), Loc.Get("timeQuestLockedMessage"), null, false, null);
                    break;
                case CanUseFeatureResult.ResultType.LockedNeededLevel:
                    gui.confirmWnd.OnCustom(Loc.Get("timeQuestLockedHeader"), Loc.Get("timeQuestLockedByLevelMessage", canUseResult.level), null, false, null);
                    break;
                case CanUseFeatureResult.ResultType.CanUse:
                    view.Show();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Only sport club room changes affect the icon's visibility.
        /// </summary>
        private void OnRoomUpdated(string roomName, Data.Room.RoomData roomData,
            Data.Room.IRoomSetupDataInfo roomSetupData)
        {
            if (roomSetupData.roomType == Data.Room.RoomType.SportClub)
            {
                UpdateOverheadUI();
            }
        }

        /// <summary>
        /// Usability can depend on the player's level, so icon visibility is checked again.
        /// </summary>
        private void OnLevelUp(int level)
        {
            UpdateOverheadUI();
        }

        /// <summary>
        /// The view is refreshed only if SkipTimer succeeds; on an exception it is only logged.
        /// </summary>
        private void SkipTimer()
        {
            try
            {
                logic.SkipTimer();
                UpdateView();
            }
            catch (Exception ex)
            {
                Debug.LogError("Somethong wrong with skipping timer of time quest: " + ex);
            }
        }

        /// <summary>
        /// A new view data object is built from logic.quest on each call, with no one-frame
        /// merging.
        /// </summary>
        private void UpdateView()
        {
            SportTimeQuestInfoViewData viewData = new SportTimeQuestInfoViewData(logic.quest, logic.sportsmanManager);
            view.SetQuestInfo(viewData);
        }

        /// <summary>
        /// No refresh here; the view is redrawn through the onQuestClaimed handler.
        /// </summary>
        private void Claim()
        {
            try
            {
                logic.Claim();
            }
            catch (Exception ex)
            {
                Debug.LogError("Somethong wrong with claiming of time quest: " + ex);
            }
        }

        private void HelpResponce()
        {
            Debug.Log(GetType().Name + ": Help!");
        }

        /// <summary>
        /// Only visibility changes here; the state applied in Start stays.
        /// </summary>
        private void UpdateOverheadUI()
        {
            if (overheadIcon != null && overheadIcon.icon != null)
            {
                overheadIcon.icon.visible = logic.canUseMyFeature.canUse;
            }
        }

        private void OnOverheadUIClick()
        {
            OnShowByCityClick();
        }

        public SingleActionIcon.Holder overheadIcon;
    }
}
