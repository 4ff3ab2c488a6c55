/*
 * Tests the lower layers without the game scene: the wall-clock TimerFloat and its JSON form,
 * static events, the auto-key dictionary, and the Bridge that pairs logic and presentation objects
 * through attributes. The save tests run SaveGame on a real core. Each first points EngineHost at
 * a fresh temporary folder with NewSaveFolder, then puts a persistent component and a SavingCore
 * on one object and saves. It then builds a second object the same way and loads from it, checking
 * the IPersistent callback order and the data read back, including corrupt files, unknown exercise
 * ids and old enum names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BridgeBinder;
using Core.Collections;
using Core.EventSystem;
using Core.Timer;
using Data;
using Data.Person;
using Data.Quests.SportQuest;
using Logic.Core;
using Logic.PlayerProfile.Events;
using Logic.Serialization;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CoreFrameworkTests
    {
        // A core that really saves, reduced to what SaveGame needs: the persistent components on
        // its object and the id lookups of GameCoreBase.
        class SavingCore : GameCoreBase
        {
            /// <summary>
            /// Exposes the protected saveGame so tests can call Save and Load directly. Scheduled
            /// saves and transactions do nothing here, so the file is written only through those
            /// calls.
            /// </summary>
            public SaveGame save { get { return saveGame; } }
            public override bool isSaveEnabled { get { return true; } }
            public override void ChangeSaveGameBehaviour(SaveGameBehaviour saveGameBehaviour) { }
            public override void ScheduleSave(ScheduledSaveType scheduledSaveType) { }
            public override bool ImmediateSaveTransaction(bool onlyIfSaveQueued, Func<bool> performAction, Action rollbackAction) { return false; }
            new void Awake() { base.Awake(); }
        }

        /// <summary>
        /// Records, in order, the names of the IPersistent callbacks SaveGame makes, and keeps the
        /// time passed that OnPostLoad receives. The save is stored under "Characters" as
        /// PersonsPersistentData.
        /// </summary>
        class SavedPersons : MonoBehaviour, IPersistent
        {
            public PersonsPersistentData data;
            public List<string> calls = new List<string>();
            public TimeSpan timePassed;

            public string propertyName { get { return "Characters"; } }
            public Type propertyType { get { return typeof(PersonsPersistentData); } }
            public bool Deserialize(object obj) { calls.Add("Deserialize"); data = (PersonsPersistentData)obj; return true; }
            public object Serialize() { return data; }
            public void InitDefaultData() { calls.Add("InitDefaultData"); }
            public void OnPreLoad() { calls.Add("OnPreLoad"); }
            public void OnLoaded(bool success) { calls.Add("OnLoaded " + success); }
            public void OnPostLoad(TimeSpan timePassedSinceSave) { calls.Add("OnPostLoad"); timePassed = timePassedSinceSave; }
            public void OnLoadSkipped() { calls.Add("OnLoadSkipped"); }
        }

        static SavedPersons NewCore(out SavingCore core)
        {
            var go = new GameObject("core");
            var persons = go.AddComponent<SavedPersons>();
            core = go.AddComponent<SavingCore>();
            return persons;
        }

        /// <summary>
        /// A reset plus a unique temporary folder keeps tests from reading each other's saves. The
        /// return value is the full path of the save file inside that folder.
        /// </summary>
        static string NewSaveFolder()
        {
            EngineHost.Reset();
            EngineHost.persistentDataPath = Path.Combine(Path.GetTempPath(), "CoreFrameworkTests", Guid.NewGuid().ToString("N"));
            return FileSystem.ResourcePaths.Persistent.saveGameFullPath;
        }

        [Fact]
        public void TimerCountsWallTimeFastForwardsCompletesAndLoadsFromJson()
        {
            var timer = new TimerFloat(10f);
            // The timer counts real time, so a 60 ms sleep must read as between 0.05 s and 1 s.
            Thread.Sleep(60);
            Assert.InRange(timer.secondsPassed, 0.05f, 1f);

            // Fast-forwarding 5 s of a 10 s timer after the 60 ms sleep leaves about 4.94 s, which
            // falls inside 4 to 4.95. That time prints as 00:05.
            timer.FastForward(5f);
            Assert.InRange(timer.secondsToFinish, 4f, 4.95f);
            Assert.Equal("00:05", timer.printHelper);

            float left = timer.secondsToFinish;
            // After a JSON round trip the total is kept exactly, and the remaining time is kept to
            // within half a second, so the timer keeps running across serialization.
            var loaded = JsonConvert.DeserializeObject<TimerFloat>(JsonConvert.SerializeObject(timer));
            Assert.Equal(10f, loaded.secondsTotal);
            Assert.InRange(loaded.secondsToFinish, left - 0.5f, left);

            // Complete sets the remaining time to 0 and the ratio to 1.
            loaded.Complete();
            Assert.Equal(0f, loaded.secondsToFinish);
            Assert.Equal(1f, loaded.ratio);
        }

        [Fact]
        public void SaveGameWritesAndReadsBackPersonsOfEveryKindWithTheTimePassed()
        {
            string path = NewSaveFolder();
            SavingCore core;
            var persons = NewCore(out core);
            Exercise exercise = DataTables.instance.exercises.Values.First();
            var visitor = new PersonVisitorData(0, 100, "Club", null) { name = "Ann Lee", workoutExercise = exercise };
            var sportsman = new PersonSportsmanData(1, 100, "Club", SportsmanType.Sportsman_3);
            persons.data = new PersonsPersistentData { personsData = new List<PersonData> { visitor, sportsman }, sportsmenStorageLevel = 2 };

            Assert.True(core.save.Save());
            // The exercise is written into the file as its id.
            Assert.Contains("\"workoutExercise\":" + exercise.id + ",", File.ReadAllText(path));

            // A second core on a new object loads the file written by the first one.
            var reloaded = NewCore(out core);
            Assert.Equal(SaveGame.LoadResult.Success, core.save.Load(false, false, null));

            // This is the callback order of a successful load.
            Assert.Equal(new[] { "OnPreLoad", "Deserialize", "OnLoaded True", "OnPostLoad" }, reloaded.calls);
            // The time passed is just the short gap between the save and the load, so well under a
            // minute.
            Assert.InRange(reloaded.timePassed, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            Assert.Equal(2, reloaded.data.sportsmenStorageLevel);
            var loadedVisitor = Assert.IsType<PersonVisitorData>(reloaded.data.personsData[0]);
            Assert.Equal("Ann Lee", loadedVisitor.name);
            // Same shows the loaded id is resolved back to the very Exercise object held in
            // DataTables.
            Assert.Same(exercise, loadedVisitor.workoutExercise);
            // Each element comes back as its own class, so the save keeps the concrete type of
            // every person.
            Assert.Equal(SportsmanType.Sportsman_3, Assert.IsType<PersonSportsmanData>(reloaded.data.personsData[1]).sportsmanType);
        }

        [Fact]
        public void AFreshStartIsSkippedWithDefaultDataAndAnUnreadableSaveFails()
        {
            string path = NewSaveFolder();
            SavingCore core;
            var persons = NewCore(out core);
            // With no file yet, the load is skipped: default data is set and OnLoadSkipped is
            // called, without OnPreLoad or Deserialize.
            Assert.Equal(SaveGame.LoadResult.Skipped, core.save.Load(false, true, null));
            Assert.Equal(new[] { "InitDefaultData", "OnLoadSkipped" }, persons.calls);

            // A truncated JSON file makes the load fail after OnPreLoad. OnLoaded gets false, and
            // neither Deserialize nor InitDefaultData is called.
            File.WriteAllText(path, "{\"SaveGameDataHeader\":");
            persons = NewCore(out core);
            Assert.Equal(SaveGame.LoadResult.Failed, core.save.Load(false, true, null));
            Assert.Equal(new[] { "OnPreLoad", "OnLoaded False" }, persons.calls);
        }

        [Fact]
        public void ASaveWithAnUnknownExerciseIdLoadsWithoutTheExercise()
        {
            string path = NewSaveFolder();
            SavingCore core;
            var persons = NewCore(out core);
            Exercise exercise = DataTables.instance.exercises.Values.First();
            var visitor = new PersonVisitorData(0, 100, "Club", null) { workoutExercise = exercise, exerciseTotalTime = 30f };
            persons.data = new PersonsPersistentData { personsData = new List<PersonData> { visitor } };
            core.save.Save();
            // The saved exercise id is replaced by 987654, which this test treats as unknown to
            // DataTables.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"workoutExercise\":" + exercise.id + ",", "\"workoutExercise\":987654,"));

            var reloaded = NewCore(out core);
            Assert.Equal(SaveGame.LoadResult.Success, core.save.Load(false, false, null));
            // The unknown id loads as a null exercise, while the rest of the person, such as
            // exerciseTotalTime, loads as saved.
            Assert.Null(reloaded.data.personsData[0].workoutExercise);
            Assert.Equal(30f, reloaded.data.personsData[0].exerciseTotalTime);
        }

        class SavedReward : MonoBehaviour, IPersistent
        {
            public SportQuestRewardType reward;

            public string propertyName { get { return "Reward"; } }
            public Type propertyType { get { return typeof(SportQuestRewardType); } }
            public bool Deserialize(object obj) { reward = (SportQuestRewardType)obj; return true; }
            public object Serialize() { return reward; }
            public void InitDefaultData() { }
            public void OnPreLoad() { }
            public void OnLoaded(bool success) { }
            public void OnPostLoad(TimeSpan timePassedSinceSave) { }
            public void OnLoadSkipped() { }
        }

        // S3: the save writes an enum by its name and reads its old name through [EnumAlias].
        [Fact]
        public void SaveGameWritesEnumNamesAndReadsTheirAliases()
        {
            string path = NewSaveFolder();
            var go = new GameObject("core");
            var saved = go.AddComponent<SavedReward>();
            var core = go.AddComponent<SavingCore>();
            saved.reward = SportQuestRewardType.FitPoints;
            Assert.True(core.save.Save());
            // The enum is written by its name, not by its number.
            Assert.Contains("\"Reward\":\"FitPoints\"", File.ReadAllText(path));

            // The file now holds the old name LeaderboardScore. Setting Coin first shows that
            // FitPoints comes from the load, not from the value left in memory.
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"FitPoints\"", "\"LeaderboardScore\""));
            saved.reward = SportQuestRewardType.Coin;
            Assert.Equal(SaveGame.LoadResult.Success, core.save.Load(false, false, null));
            Assert.Equal(SportQuestRewardType.FitPoints, saved.reward);
        }

        [Fact]
        public void StaticEventReachesEverySubscriberUntilUnsubscribed()
        {
            var levels = new List<int>();
            LevelUpEvent.Delegate first = lvl => levels.Add(lvl);
            LevelUpEvent.Delegate second = lvl => levels.Add(-lvl);
            // One handler subscribes through LevelUpEvent.Event and the other through StaticEvent
            // directly, and Send reaches both.
            LevelUpEvent.Event += first;
            StaticEvent<LevelUpEvent.Delegate, int>.Event += second;

            LevelUpEvent.Send(3);
            LevelUpEvent.Event -= first;
            LevelUpEvent.Send(4);
            LevelUpEvent.Event -= second;
            LevelUpEvent.Send(5);

            // Trace: 3 reaches both handlers (3, -3). After first is removed, 4 gives -4. After
            // second is removed, 5 reaches no one.
            Assert.Equal(new[] { 3, -3, -4 }, levels);
        }

        [Fact]
        public void AutoKeyProposesAFreeKeyThatIsTakenOnlyOnAdd()
        {
            // Keys 0 and 1 are taken as if they came from a load.
            var persons = new AutoKeyIntDictionary<string>(4);
            persons.Add(0, "loaded");
            persons.Add(1, "loaded");

            // Proposing a key does not reserve it: asking twice gives 2 both times. Only Add takes
            // the key, after which 3 is proposed.
            int key = persons.ProposeKey();
            Assert.Equal(2, key);
            Assert.Equal(key, persons.ProposeKey());
            persons.Add(key, "new");
            Assert.Equal(3, persons.ProposeKey());
        }

        public interface ITestLogic { }
        public interface ITestPresentation { }
        public delegate void PersonChanged(int id, PersonVisitorData person);

        /// <summary>
        /// Each class names the partner interface it pairs with. The Subscribe and Unsubscribe
        /// methods receive the partner, and BindBridgeEvent connects a method to the partner's
        /// event of that name.
        /// </summary>
        [BindBridgeInterface(typeof(ITestPresentation))]
        class TestLogic : ITestLogic
        {
            public ITestPresentation presentation;
            public float position;
            public event PersonChanged PersonChangedEvent;
            public void Change(int id) { PersonChangedEvent(id, null); }
            [BindBridgeSubscribe] void Subscribe(ITestPresentation partner) { presentation = partner; }
            [BindBridgeUnsubscribe] void Unsubscribe(ITestPresentation partner) { presentation = partner; }
            [BindBridgeEvent("onPositionUpdated")] void OnPositionUpdated(float value) { position = value; }
        }

        [BindBridgeInterface(typeof(ITestLogic))]
        class TestPresentation : ITestPresentation
        {
            public ITestLogic logic;
            public int changedId = -1;
            public event Action<float> onPositionUpdated;
            public void Move(float value) { if (onPositionUpdated != null) onPositionUpdated(value); }
            [BindBridgeSubscribe] void Subscribe(ITestLogic partner) { logic = partner; }
            /// <summary>
            /// After Unregister this field ends null, so the Bridge passes null to the unsubscribe
            /// method.
            /// </summary>
            [BindBridgeUnsubscribe] void Unsubscribe(ITestLogic partner) { logic = partner; }
            /// <summary>
            /// The handler takes PersonData while the event passes PersonVisitorData, and the test
            /// shows the Bridge connects them anyway.
            /// </summary>
            [BindBridgeEvent("PersonChangedEvent")] void OnPersonChanged(int id, PersonData person) { changedId = id; }
        }

        [Fact]
        public void BridgePairsPartnersConnectsNamedEventsAndParts()
        {
            var logic = new TestLogic();
            var presentation = new TestPresentation();
            // Registering only one side connects nothing. The pair forms once both are registered.
            Bridge.Register(presentation);
            Assert.Null(presentation.logic);
            Bridge.Register(logic);

            Assert.Same(logic, presentation.logic);
            Assert.Same(presentation, logic.presentation);
            logic.Change(7);
            presentation.Move(2.5f);
            Assert.Equal(7, presentation.changedId);
            Assert.Equal(2.5f, logic.position);

            // Unregistering one side clears both partner fields and disconnects the events, so the
            // later Move leaves position at 2.5.
            Bridge.Unregister(logic);
            Assert.Null(presentation.logic);
            Assert.Null(logic.presentation);
            presentation.Move(9f);
            Assert.Equal(2.5f, logic.position);
            // The presentation is unregistered as well, so neither object stays registered with
            // the Bridge.
            Bridge.Unregister(presentation);
        }
    }
}
