/*
 * Holds all quest state in one QuestsPersistentData and rebuilds every manager over it whenever
 * that object is replaced (in Awake, on load and for defaults), so the managers and the saved data
 * share the same parts. Finishing-exercise events go to the visitor quests and switch-exercise
 * events to the juice quests. The managers get this facade and call back into it for saving, coin
 * payouts, completion statistics, visitor departure and the exercise lists. Update checks the
 * daily bonus for a new day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.EventSystem;
using Data;
using Data.Estate;
using Data.Quests;
using Data.Room;
using Logic.Estate;
using Logic.FacadesBase;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Quests.DailyBonus;
using Logic.Quests.Juicer;
using Logic.Quests.Tutorial;
using Logic.Quests.Visitor;
using Logic.Serialization;
using UnityEngine;

namespace Logic.Quests.Facade
{
    /// <summary>
    /// Owns the visitor, assistant and juice quests, the daily bonus and the tutorial flag, and
    /// saves them under "LogicQuests". Quest progress follows the persons' finished exercises.
    /// </summary>
    [DisallowMultipleComponent]
    public class LogicQuests : BaseLogicFacade, IPersistent
    {
        [Header("Visitor quests")]
        public int visitorObjectivesMax = 3;
        public int objectiveRepetitionsMax = 2;
        public float becomeSportsmanChance = 0.3f;
        [Header("Daily bonus")]
        public int dailyBonusFromLevel = 2;

        private QuestsPersistentData data;

        public VisitorQuestManager visitorQuests { get; private set; }
        public JuiceQuestManager juiceQuests { get; private set; }
        public DailyBonusLogic dailyBonus { get; private set; }
        public TutorialLogic tutorial { get; private set; }

        private void Awake()
        {
            // Gives the managers their data before any load; this default has the tutorial off.
            Build(new QuestsPersistentData());
            StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Event += OnCharacterFinishingExercise;
            StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>.Event += OnCharacterSwitchExercise;
        }

        private void OnDestroy()
        {
            StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Event -= OnCharacterFinishingExercise;
            StaticEvent<CharacterSwitchExerciseEvent.Delegate, Person, Exercise, float>.Event -= OnCharacterSwitchExercise;
        }

        /// <summary>
        /// Every replacement of the data must go through here, or the managers would keep working
        /// on the old parts.
        /// </summary>
        private void Build(QuestsPersistentData newData)
        {
            data = newData;
            visitorQuests = new VisitorQuestManager(this, data.visitorQuests);
            juiceQuests = new JuiceQuestManager(this, data.juiceQuests);
            // The level is read through a lambda, so the daily bonus always sees the current
            // level.
            dailyBonus = new DailyBonusLogic(data.dailyBonus, () => playerProfile.level, dailyBonusFromLevel);
            tutorial = new TutorialLogic(data);
        }

        private void OnCharacterFinishingExercise(Person person, Equipment equipment, Exercise exercise, bool skipped)
        {
            visitorQuests.OnExerciseFinished(person, exercise);
        }

        private void OnCharacterSwitchExercise(Person person, Exercise exercise, float speed)
        {
            juiceQuests.OnExerciseSwitched(person, exercise);
        }

        private void Update()
        {
            // Uses local time, and saves only when CheckNewDay reports true.
            if (gameCore.isGameStarted && dailyBonus.CheckNewDay(DateTime.Now)) Save();
        }

        public void Save()
        {
            gameCore.ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public void PayCoins(int coins, string itemType, string itemId)
        {
            // Zero or negative amounts pay nothing.
            if (coins > 0) playerProfile.AddCoins(coins, new global::Core.Analytics.Analytics.MoneyInfo(itemType, itemId));
        }

        public void OnQuestCompleted(QuestType questType)
        {
            // Without a statistics object the completion is not recorded.
            if (gameCore.statistics != null) gameCore.statistics.OnQuestCompleted(questType);
        }

        /// <summary>
        /// A claimed visitor leaves on the next frame (to the sport club or the juice bar), after
        /// the claim has been saved; the first claim ends the tutorial.
        /// </summary>
        public void QuitAfterClaim(int visitorId)
        {
            // Finishing the tutorial happens on every claim.
            tutorial.Finish();
            gameCore.DelayedInvoke(() =>
            {
                // The visitor is looked up by id when the delayed call runs, so one that is gone
                // by then, or has no quest, is skipped.
                var visitor = gameCore.personManager.GetPerson(visitorId) as PersonVisitor;
                if (visitor != null && visitor.visitorQuest != null) visitor.Quit();
            });
        }

        /// <summary>
        /// The exercises of the usable training equipment in the club, or of every training
        /// equipment type when the club has none yet.
        /// </summary>
        public List<Exercise> GetClubExercises()
        {
            var club = gameCore.roomManager.GetRoomNameOfType(RoomType.Club);
            // Keeps the training equipment in the club room that meets its level requirement;
            // Distinct drops exercises shared by several pieces.
            var exercises = gameCore.equipmentManager.equipment.Values
                .Where(e => e.roomName == club && e.estateType.itemType == EstateType.Subtype.Training && e.meetsLevelRequirement)
                .SelectMany(e => e.estateType.exercises).Distinct().ToList();
            // Fallback so visitor quests still have exercises to ask for in an empty club.
            if (exercises.Count == 0)
                exercises = DataTables.instance.estateTypes.Values.Where(t => t.itemType == EstateType.Subtype.Training)
                    .SelectMany(t => t.exercises).Distinct().ToList();
            return exercises;
        }

        public Exercise[] GetJuiceBarExercises()
        {
            var juiceBar = gameCore.roomManager.GetRoomNameOfType(RoomType.JuiceBar);
            // Only the first piece of equipment in the juice bar is used; with none, an empty
            // array is returned.
            var seat = gameCore.equipmentManager.equipment.Values.FirstOrDefault(e => e.roomName == juiceBar);
            return seat != null ? seat.estateType.exercises : new Exercise[0];
        }

        #region IPersistent

        string IPersistent.propertyName => typeof(LogicQuests).Name;
        Type IPersistent.propertyType => typeof(QuestsPersistentData);

        bool IPersistent.Deserialize(object obj)
        {
            var loaded = obj as QuestsPersistentData;
            if (loaded == null) return false;
            Build(loaded);
            return true;
        }

        object IPersistent.Serialize()
        {
            return data;
        }

        void IPersistent.OnPreLoad()
        {
        }

        void IPersistent.OnLoaded(bool success)
        {
            // A failed load starts over with the tutorial running, the same data InitDefaultData
            // builds.
            if (!success) Build(new QuestsPersistentData { tutorialRunning = true });
        }

        void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave)
        {
        }

        void IPersistent.OnLoadSkipped()
        {
        }

        void IPersistent.InitDefaultData()
        {
            Build(new QuestsPersistentData { tutorialRunning = true });
        }

        #endregion
    }
}
