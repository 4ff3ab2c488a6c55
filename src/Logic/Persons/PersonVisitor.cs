/*
 * Handles a gym visitor working through a visitor quest whose reward decides how it leaves.
 * SetupVisitorQuest finds or creates the quest object from the save data on load, unless the
 * visitor is queued, and on entering the room. The quest decides which equipment may be used.
 * Reaching ExerciseComplete changes the body type according to quest progress. Quit turns the
 * visitor into a Sportsman_0 or a juice-bar customer, or sends it away; both Quit and KickRequest
 * clear the quest data.
 */
namespace Logic.Persons
{
    using global::Core;
    using Data.Person;
    using Data.Person.Info;
    using Data.Quests;
    using Data.Quests.Visitor;
    using Data.Room;
    using Events;
    using Logic.Estate;
    using Logic.Quests.Base;
    using Logic.Quests.Visitor;
    using Logic.Serialization;

    public class PersonVisitor : Person, IPersonVisitorInfo, IPersonInfo
    {
        private static readonly string visitorSpawnRoomZoneName = "visitor_spawn";
        private static readonly string visitorDespawnRoomZoneName = "visitor_despawn";
        private static readonly string visitorLobbyRoomZoneName = "visitor_lobby";
        private static readonly string visitorIdleZoneName = CharacterDestination.wholeRoom;

        public PersonVisitor(IPersonManager personManager, PersonVisitorData personVisitorData)
         : base(personManager, personVisitorData)
        {
            // The quest object is built later by SetupVisitorQuest.
            this.visitorQuest = null;
        }

        public VisitorQuestData visitorQuestData
        {
            get => ((PersonVisitorData)this.data).visitorQuestData;
        }

        public override string spawnRoomZoneName
        {
            get => visitorSpawnRoomZoneName;
        }

        public override string despawnRoomZoneName
        {
            get => visitorDespawnRoomZoneName;
        }

        public override string lobbyRoomZoneName
        {
            get => visitorLobbyRoomZoneName;
        }

        public override string idleZoneName
        {
            get => visitorIdleZoneName;
        }

        public VisitorQuestLogic visitorQuest { get; protected set; }

        /// <summary>
        /// Both getters return null when there is no quest or no current objective.
        /// </summary>
        public VisitorQuestType? GetVisitorQuestCurrentObjectiveType()
        {
            return this.visitorQuest?.currentObjective?.type;
        }

        public VisitorQuestObjectiveData GetVisitorQuestCurrentObjectiveData()
        {
            return this.visitorQuest?.currentObjective?.GetData();
        }

        public override void OnLoaded()
        {
            // A queued visitor gets its quest when EnterRoom runs.
            if (this.state != PersonState.InQueue)
            {
                this.SetupVisitorQuest();
            }

            base.OnLoaded();
        }

        public override void EnterRoom(EntranceMode entranceMode)
        {
            base.EnterRoom(entranceMode);
            this.SetupVisitorQuest();
        }

        public override bool SelectRequest()
        {
            return this.isSelectable;
        }

        public override void OnSelected()
        {
            base.OnSelected();

            if (this.visitorQuest != null)
            {
                this.visitorQuest.WasSeen();

                // Selecting a visitor that finished an exercise returns it to Idle only while its
                // quest is unfinished; with a completed quest it stays in ExerciseComplete.
                if (this.data.state == PersonState.ExerciseComplete && !this.visitorQuest.completed)
                {
                    this.personManager.SetCharacterState(this, PersonState.Idle);
                }
            }
        }

        public override bool KickRequest()
        {
            if (this.visitorQuest != null)
            {
                // Since && binds before ||, a kick is allowed either when the visitor is idle and
                // can take a task, or when it is in ExerciseComplete and its reward is becoming a
                // sportsman. A visitor without a quest cannot be kicked.
                if (this.data.state == PersonState.Idle && this.canSetTask || this.data.state == PersonState.ExerciseComplete && this.visitorQuest.reward.rewardType == QuestRewardType.BecameSportsmen)
                {
                    // The quest is notified of the kick before the reference and its saved data
                    // are cleared.
                    this.LeaveRoom(true);
                    this.visitorQuest.OnVisitorKick();
                    this.visitorQuest = null;
                    ((PersonVisitorData)this.data).visitorQuestData = null;
                    PersistentCore.instance.analytics.GameEvent("Kick Visitor");
                    return true;
                }
            }

            return false;
        }

        public override void Quit()
        {
            // The reward type is read before the quest is removed and cleared, since the branch
            // below depends on it.
            QuestRewardType rewardType = this.visitorQuest.reward.rewardType;
            this.personManager.gameCore.quests.visitorQuests.RemoveQuest(this.visitorQuest);
            this.visitorQuest = null;
            ((PersonVisitorData)this.data).visitorQuestData = null;

            if (rewardType == QuestRewardType.BecameSportsmen)
            {
                // Become a sportsman
                this.personManager.SetCharacterState(this, PersonState.Leaving);
                CharacterLeavingRoomEvent.Send(this, false);

                // If the conversion returns null, the visitor simply leaves the room.
                var sportsman_0 = this.personManager.gameCore.sportsmen.BecameSportsman(this, SportsmanType.Sportsman_0);

                if (sportsman_0 == null)
                {
                    this.LeaveRoom();
                }
            }
            else
            {
                // Become a juicer
                var juiceBarName = this.personManager.gameCore.roomManager.GetRoomNameOfType(RoomType.JuiceBar);

                // A free seat needs fewer current clients than the maximum, and queue space needs
                // fewer queued persons than the queue's places; for example, 4 of 4 seats taken
                // with 2 of 3 queue places used still allows a conversion.
                var hasSeatInLobby = this.personManager.gameCore.juiceBar.GetCurrentClientsCount() < this.personManager.gameCore.juiceBar.GetMaxClientsCount();
                var hasPlaceInQueue = this.personManager.gameCore.roomManager.GetNumberOfPersonsInQueue(juiceBarName) < this.personManager.gameCore.roomManager.GetRoomCurrentQueueMaxPlaces(juiceBarName);

                if (hasSeatInLobby || hasPlaceInQueue)
                {
                    this.personManager.SetCharacterState(this, PersonState.Leaving);
                    CharacterLeavingRoomEvent.Send(this, false);

                    // A free seat sends the new juicer in immediately; otherwise it joins the
                    // queue.
                    var juicer = this.personManager.gameCore.personManager.BecameJuicer(this, this.personManager.gameCore.roomManager.GetRoomNameOfType(RoomType.JuiceBar), hasSeatInLobby ? EntranceMode.ImmediateEntrance : EntranceMode.GoToQueue);

                    if (juicer == null)
                    {
                        this.LeaveRoom();
                    }
                }
                else
                {
                    this.LeaveRoom();
                }
            }
        }

        public override bool CanUseEquipment(Equipment equipment, int tier)
        {
            // Equipment needs the level requirement, an existing quest, and the quest's approval
            // of its estate type and tier.
            return equipment.meetsLevelRequirement && this.visitorQuest != null && this.visitorQuest.CanUseEquipment(equipment.data.estateType, tier);
        }

        public override QuestStage? GetQuestStage()
        {
            return this.visitorQuest?.questStage;
        }

        public override bool ClaimQuestRequest()
        {
            if (this.visitorQuest != null)
            {
                if (this.visitorQuest.completed)
                {
                    // A sportsman reward cannot be claimed while the sport room is full; the
                    // player is warned and the quest stays unclaimed.
                    if (this.visitorQuest.reward.rewardType == QuestRewardType.BecameSportsmen)
                    {
                        if (!this.personManager.gameCore.sportsmen.CanAdd())
                        {
                            this.personManager.gameCore.sportsmen.WarnSportRoomFull();
                            return false;
                        }
                    }

                    var success = this.visitorQuest.Claim();

                    if (success)
                    {
                        this.personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
                        return true;
                    }
                }
            }

            return false;
        }

        public override void OnStateChanged(PersonState oldState, PersonState newState)
        {
            if (newState != PersonState.Idle)
            {
                this.personManager.DeselectCharacterIfSelectedRequest(this.id);
            }

            if (newState == PersonState.ExerciseComplete)
            {
                // On each ExerciseComplete a visitor that is not Strong becomes Strong once its
                // quest is completed. A Fat visitor becomes Normal once it has completed at least
                // half its objectives; with 4 objectives, 2 are enough.
                if (this.data.appearance.bodyType != PersonAppearance.BodyType.Strong && this.visitorQuest != null)
                {
                    if (this.visitorQuest.completed)
                    {
                        this.data.appearance.bodyType = PersonAppearance.BodyType.Strong;
                        CharacterAppearanceChangedEvent.Send(this);
                    }
                    else if (this.data.appearance.bodyType == PersonAppearance.BodyType.Fat &&
                        this.visitorQuest.objectivesCompleted >= this.visitorQuest.objectivesCount / 2)
                    {
                        this.data.appearance.bodyType = PersonAppearance.BodyType.Normal;
                        CharacterAppearanceChangedEvent.Send(this);
                    }
                }
            }

            this.personManager.gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        private void SetupVisitorQuest()
        {
            // An existing quest registered under the visitor id is reused, so a reload does not
            // create a second one.
            if (this.visitorQuest == null && this.visitorQuestData != null && this.personManager.gameCore.quests != null)
            {
                this.visitorQuest = this.personManager.gameCore.quests.visitorQuests.GetVisitorQuest(this.visitorQuestData.visitorId);
                if (this.visitorQuest == null)
                {
                    this.visitorQuest = this.personManager.gameCore.quests.visitorQuests.NewVisitorQuest(this.visitorQuestData);
                }

                // The quest's visitor name is refreshed from the person data each time the quest
                // is attached.
                this.visitorQuest.visitorName = this.data.name;
            }
        }
    }
}
