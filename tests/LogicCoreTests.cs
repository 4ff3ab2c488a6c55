/*
 * Runs the game's logic core in a test host and drives it frame by frame through EngineHost. It
 * checks room capacity, the coroutine gate before the game starts, statistics, save scheduling and
 * recovery from a broken save. It also covers persons arriving, queueing, chatting, converting and
 * exercising, equipment reservation and selection, room queues, and spending. The helpers start
 * the demo or main game, and feed persistent data in the same OnPreLoad, Deserialize, OnLoaded
 * order a load uses. Behaviour is observed through static events, so every handler is removed in a
 * finally block or by Walks.Dispose; otherwise it would keep firing in later tests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.EventSystem;
using Data;
using Data.Estate;
using Data.Person;
using Data.PlayerProfile;
using Data.Quests;
using Data.Room;
using Logic.Core;
using Logic.Estate;
using Logic.Estate.Events;
using Logic.Persons;
using Logic.Persons.Events;
using Logic.Persons.Facade;
using Logic.PlayerProfile;
using Logic.Rooms;
using Logic.Rooms.Events;
using Logic.Serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LogicCoreTests
    {
        /// <summary>
        /// The club's room name, used as the roomName of equipment and persons and as the key of
        /// room data.
        /// </summary>
        const string Club = Example.Scenes.Club;

        /// <summary>The demo's core object of the program started as the host starts it: an empty club.</summary>
        static GameObject Demo(int frames = 3)
        {
            // The frame count is passed on to the host. The coroutine test passes 1 so that it can
            // queue jobs before the game has started.
            return ((Component)TestHost.StartDemo(frames)).gameObject;
        }

        static string NewDataPath()
        {
            // Each call gets a new folder under the temp path, so tests that write save files
            // never read one another's saves. The "N" format gives the GUID as 32 hex digits
            // without hyphens.
            var path = Path.Combine(Path.GetTempPath(), "h5-core-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The estate type id is derived as 900 + id, so item 4 gets type 904. style is the number
        /// of style points the item can add to its room.
        /// </summary>
        static EquipmentData Item(int id, EstateType.Subtype type, int style, string room = Club, bool affectsStyle = true)
        {
            return new EquipmentData
            {
                id = id,
                roomName = room,
                affectsStyle = affectsStyle,
                estateType = new EstateType { id = 900 + id, itemType = type, style = style }
            };
        }

        /// <summary>
        /// Same order a real load uses: prepare, deserialize (which must report success), then
        /// OnLoaded(true) to mark the load as succeeded.
        /// </summary>
        static void Load(IPersistent persistent, object data)
        {
            persistent.OnPreLoad();
            Assert.True(persistent.Deserialize(data));
            persistent.OnLoaded(true);
        }

        static void SetLevel(GameObject core, int level)
        {
            // The whole profile is replaced on each call, so coins go back to 100 and fitBucks to
            // 10. The spending test relies on those amounts.
            Load(core.GetComponent<LogicPlayerProfile>(), new PlayerProfilePersistentData
            {
                data = new PlayerProfileData { level = level, coins = 100, fitBucks = 10 },
                storageData = new StorageData()
            });
        }

        // S5: the club's style (decor and doors that affect style, plus the bonus of each bought
        // expansion) gives its style level and, from player level 3, its visitor capacity.
        [Fact]
        public void RoomCapacityThroughTheRoomManagerFollowsStyleExpansionsAndPlayerLevel()
        {
            var go = Demo();

            // Only style-affecting decor and doors in the club count: 12 + 4 = 16. Item 3 has
            // affectsStyle off, item 4 is training equipment, and item 5 is in another room.
            Load(go.GetComponent<LogicEquipmentManager>(), new EquipmentPersistentData
            {
                equipmentData = new List<EquipmentData>
                {
                    Item(1, EstateType.Subtype.Decor, 12),
                    Item(2, EstateType.Subtype.Door, 4),
                    Item(3, EstateType.Subtype.Decor, 50, affectsStyle: false),
                    Item(4, EstateType.Subtype.Training, 50),
                    Item(5, EstateType.Subtype.Decor, 50, room: "JuiceBar")
                }
            });
            // expandLevel 2 means two bought expansions, whose style bonuses are summed below for
            // stages 0 and 1.
            Load(go.GetComponent<LogicRoomManager>(), new RoomsPersistentData
            {
                roomsData = new Dictionary<string, RoomData> { { Club, new RoomData { expandLevel = 2 } } }
            });

            var roomManager = go.GetComponent<IGameCore>().roomManager;
            var capacity = roomManager.roomCapacity;
            var tables = DataTables.instance;
            // Range(0, 2) yields expansion levels 0 and 1. A level missing from the expand table
            // adds 0.
            int expandStyle = Enumerable.Range(0, 2).Sum(l => tables.expand.TryGetValue(RoomExpandInfo.CreateKey(l, Club), out var e) ? e.addStyle : 0);
            int total = 16 + expandStyle;
            Assert.Equal(total, capacity.GetTotalStylePoints(Club));
            Assert.Equal(2, roomManager.GetRoomExpandStage(Club));

            // The expected level is that of the first styleCapacity row whose stylePoints exceed
            // the total. With rows at 10, 20 and 30 and a total of 18, the row at 20 is chosen.
            int styleLevel = tables.styleCapacity.First(s => s.stylePoints > total).level;
            Assert.Equal(styleLevel, capacity.GetStyleLevel(total));
            // The static query reads the same value through the running core.
            Assert.Equal(styleLevel, GameCoreBase.GetRoomStyle());

            // Below player level 3, capacity is expected to equal the player level, whatever the
            // club's style.
            SetLevel(go, 1);
            Assert.Equal(1, capacity.GetStyleCapacity(Club));
            SetLevel(go, 2);
            Assert.Equal(2, capacity.GetStyleCapacity(Club));
            SetLevel(go, 3);
            // From level 3, capacity comes from the last capacityLevels row whose level does not
            // exceed the style level.
            Assert.Equal(tables.capacityLevels.Last(c => c.level <= styleLevel).capacity, capacity.GetStyleCapacity(Club));
            // An unknown room name gives 0 rather than throwing.
            Assert.Equal(0, capacity.GetStyleCapacity("NoSuchRoom"));
        }

        // S4: jobs asked for before the game starts wait and start with it; after the start they
        // run at once; a delayed action runs one frame later; the static queries read the core.
        [Fact]
        public void CoroutineGateQueuesJobsUntilTheGameStartsAndStaticQueriesReadTheCore()
        {
            // The scene is loaded; its game starts on the next frame.
            var go = Demo(1);
            var core = go.GetComponent<IGameCore>();

            var ran = new List<string>();
            // An iterator body runs only when it is first advanced, so a name enters ran only when
            // the core actually steps that job.
            IEnumerator Job(string name) { ran.Add(name); yield break; }
            bool? freshInstall = null;
            core.onGameStarted += fresh => freshInstall = fresh;

            var dropped = Job("dropped");
            core.StartCoroutine(Job("early"));
            core.StartCoroutine(dropped);
            // A job stopped while it is still queued is removed, so "dropped" never runs.
            core.StopCoroutine(dropped);
            Assert.Empty(ran);

            // Two frames pass before the game counts as started. Only then do the queued jobs run,
            // and onGameStarted reports false (not a fresh install).
            EngineHost.Step(0.1f);
            EngineHost.Step(0.1f);
            Assert.True(core.isGameStarted);
            Assert.Equal(new[] { "early" }, ran);
            Assert.False(freshInstall);

            // Once the game has started, StartCoroutine advances the job at once, with no frame
            // step needed.
            core.StartCoroutine(Job("late"));
            Assert.Equal(new[] { "early", "late" }, ran);

            bool invoked = false;
            // The action is deferred to the next frame and must not run inside the call.
            core.DelayedInvoke(() => invoked = true);
            Assert.False(invoked);
            EngineHost.Step(0.1f);
            Assert.True(invoked);

            SetLevel(go, 4);
            Assert.Equal(4, GameCoreBase.GetPlayerLevel());
            // This demo loaded no room data, so the club's expansion stage is 0.
            Assert.Equal(0, GameCoreBase.GetRoomExpandStage(RoomType.Club));
            Load(go.GetComponent<LogicEquipmentManager>(), new EquipmentPersistentData
            {
                equipmentData = new List<EquipmentData>
                {
                    new EquipmentData { id = 1, roomName = Club, estateType = DataTables.instance.estateTypes[1] },
                    new EquipmentData { id = 2, roomName = Club, estateType = DataTables.instance.estateTypes[1] },
                    new EquipmentData { id = 3, roomName = Club, estateType = DataTables.instance.estateTypes[2] }
                }
            });
            // Counting by estate type id: two items of type 1. An id of -1 counts every item (3).
            // A subtype filter that the items don't match gives 0, and an unknown id gives 0.
            Assert.Equal(2, GameCoreBase.GetEquipCount(1));
            Assert.Equal(3, GameCoreBase.GetEquipCount(-1));
            Assert.Equal(0, GameCoreBase.GetEquipCount(1, EstateType.Subtype.Decor));
            Assert.Equal(0, GameCoreBase.GetEquipCount(123456));

            Assert.Same(DataTables.instance.exercises[1], core.exerciseProvider.GetExercise(1));
            // Both providers return null for an unknown id instead of throwing.
            Assert.Null(core.exerciseProvider.GetExercise(-5));
            Assert.Same(DataTables.instance.estateTypes[2], core.estateTypeProvider.GetEstateType(2));
            Assert.Null(core.estateTypeProvider.GetEstateType(-5));
        }

        // S6: the statistics record every visitor's finished exercise, raise the exercise event
        // and one stats event per positive stat (arms, legs, cardio, torso), and count quests.
        [Fact]
        public void StatisticsOfTheMainCoreRecordVisitorExercisesStatsAndQuests()
        {
            // The main game, unlike the demo, is expected to have statistics set up.
            var go = ((Component)TestHost.StartMainGame()).gameObject;
            var statistics = go.GetComponent<IGameCore>().statistics;
            Assert.NotNull(statistics);

            var events = new List<string>();
            statistics.OnStatisticsUpdated_EndExercise += (e, x) => events.Add("exercise " + e.id + " " + x.id);
            statistics.OnStatisticsUpdated_StatsUp += (t, v) => events.Add(t + " " + v);
            statistics.OnStatisticsUpdated_QuestCompleted += q => events.Add("quest " + q);

            // Stats of arms 1, legs 0, cardio 3 and torso 2 let the test tell which stats raise an
            // event and in what order.
            var exercise = new Exercise { id = 7, tier = 2 };
            exercise.stats.arms = 1;
            exercise.stats.legs = 0;
            exercise.stats.cardio = 3;
            exercise.stats.torso = 2;
            var equipment = new Equipment(null, Item(5, EstateType.Subtype.Training, 0));
            var visitor = new PersonVisitor(null, new PersonVisitorData(1, 100, Club, null));
            var juicer = new PersonJuicer(null, new PersonJuicerData(2, 100, Club, null));

            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(visitor, equipment, exercise, false);
            // The same end-of-exercise event for a juicer must add nothing; only the visitor's
            // exercise is recorded.
            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(juicer, equipment, exercise, false);
            statistics.OnQuestCompleted(QuestType.Visitor);

            // The order is the exercise event, then stats in the fixed order arms, legs, cardio,
            // torso, skipping legs at 0. It is not ordered by value, which would put cardio first.
            Assert.Equal(new[] { "exercise 5 7", "Arms 1", "Cardio 3", "Torso 2", "quest Visitor" }, events);

            // Once the core is destroyed the statistics no longer react, so the count stays at 5.
            UnityEngine.Object.DestroyImmediate(go);
            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>.Send(visitor, equipment, exercise, false);
            Assert.Equal(5, events.Count);
        }

        [Fact]
        public void MainCoreStartsFreshFromASaveItCannotRead()
        {
            var dataPath = NewDataPath();
            var file = Path.Combine(dataPath, FileSystem.ResourcePaths.Persistent.saveGameFileName);
            // Unparseable JSON in the save file the main game will read at start.
            File.WriteAllText(file, "{ broken");
            var core = TestHost.StartMainGame(dataPath);

            Assert.True(core.isGameStarted);
            Assert.Equal(1, core.playerProfile.level);
            // The unreadable save is replaced by a readable one containing a PlayerProfile
            // section.
            Assert.NotNull(Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file))["PlayerProfile"]);
        }

        [Fact]
        public void SaveSoonWaitsWhileSaveOnThisFrameWritesAtTheEndOfTheFrame()
        {
            var dataPath = NewDataPath();
            var file = Path.Combine(dataPath, FileSystem.ResourcePaths.Persistent.saveGameFileName);
            var core = (GameCoreGame)TestHost.StartMainGame(dataPath);
            // With a 1 second delay, a SaveSoon request must not write on the very next frame.
            core.saveSoonDelay = 1f;
            var first = File.GetLastWriteTimeUtc(file);
            // Backdating the file by an hour makes any new write visible, even when it lands
            // within the file system's timestamp resolution.
            File.SetLastWriteTimeUtc(file, first.AddHours(-1));

            core.ScheduleSave(ScheduledSaveType.SaveSoon);
            EngineHost.Step(0.1f);
            Assert.Equal(first.AddHours(-1), File.GetLastWriteTimeUtc(file));
            // After the delay has passed, the file's write time changes, showing that the save was
            // written.
            EngineHost.RunSeconds(1f, 0.1f);
            Assert.NotEqual(first.AddHours(-1), File.GetLastWriteTimeUtc(file));

            core.ChangeSaveGameBehaviour(SaveGameBehaviour.Disabled);
            Assert.False(core.isSaveEnabled);
            bool rolledBack = false;
            // With saving disabled the transaction reports false, and because the action returned
            // true, the rollback is called.
            Assert.False(core.ImmediateSaveTransaction(false, () => true, () => rolledBack = true));
            Assert.True(rolledBack);
            // When the action itself returns false the result is false, and the throwing rollback
            // does not reach the test.
            Assert.False(core.ImmediateSaveTransaction(false, () => false, () => throw new InvalidOperationException()));

            core.ChangeSaveGameBehaviour(SaveGameBehaviour.Normal);
            // With saving re-enabled and the action succeeding, the result is true with the
            // throwing rollback in place.
            Assert.True(core.ImmediateSaveTransaction(true, () => true, () => throw new InvalidOperationException()));
            File.Delete(file);
            // The save recreates the deleted file, and a null rollback is accepted when the action
            // succeeds.
            Assert.True(core.ImmediateSaveTransaction(false, () => true, null));
            Assert.True(File.Exists(file));
        }

        // Every move request is kept, and the test completes it when it chooses, ahead of the
        // scene's actor walking there.
        class Walks : IDisposable
        {
            /// <summary>
            /// Requests still waiting for completion; CompleteAll empties it. sent keeps every
            /// request until a test clears it.
            /// </summary>
            public readonly List<(Person person, CharacterDestination destination, Action<int, bool> onComplete)> pending = new List<(Person, CharacterDestination, Action<int, bool>)>();
            public readonly List<(Person person, CharacterDestination destination)> sent = new List<(Person, CharacterDestination)>();
            readonly MoveCharacterEvent.Delegate handler;

            public Walks()
            {
                // Kept in a field so that Dispose removes the same delegate instance it added. The
                // run and priority arguments are ignored.
                handler = (person, destination, run, priority, onComplete) =>
                {
                    sent.Add((person, destination));
                    pending.Add((person, destination, onComplete));
                };
                MoveCharacterEvent.Event += handler;
            }

            public void CompleteAll()
            {
                // The list is copied and cleared before the callbacks run, because a completion
                // can make new move requests. These go into pending for the next call, and the
                // list being iterated is never changed.
                var done = pending.ToList();
                pending.Clear();
                foreach (var walk in done)
                    walk.onComplete(walk.person.id, true);
            }

            public void Dispose()
            {
                MoveCharacterEvent.Event -= handler;
            }
        }

        static GameObject BuildDemo(out LogicPersonManagerDemo persons)
        {
            var go = Demo();
            persons = go.GetComponent<LogicPersonManagerDemo>();
            return go;
        }

        // Visitors are created into the club's queue at the demo's spawn rate while it has a free
        // place, and the first in the queue enters while the club holds fewer visitors than its
        // style capacity (1 at player level 1, 2 at level 2); the others move up.
        [Fact]
        public void VisitorsArriveIntoTheQueueAndEnterWhileTheClubHasRoom()
        {
            var go = BuildDemo(out var persons);
            // A rate of 1 gives one new visitor per second: one after 1.05 s and four after 4.05
            // s. The tests that pass 1000 use it to keep visitors from spawning on their own.
            persons.visitorSpawnRate = 1f;
            SetLevel(go, 1);
            using (var walks = new Walks())
            {
                EngineHost.RunSeconds(1.05f, 0.1f);
                var first = ((IPersonManager)persons).persons.Values.Single();
                Assert.Equal(PersonState.Entering, first.state);
                Assert.IsType<PersonVisitor>(first);
                // The first visitor walks to the front of the queue, then into the lobby as it
                // enters.
                Assert.Equal(new[] { "queue_0", "visitor_lobby" }, walks.sent.Where(w => w.person.id == first.id).Select(w => w.destination.zoneName));

                EngineHost.RunSeconds(3f, 0.1f);
                var all = ((IPersonManager)persons).persons.Values.OfType<PersonVisitor>().OrderBy(p => p.spawnTime).ToList();
                Assert.Equal(4, all.Count);
                // At level 1 the capacity is 1, so only the first visitor enters and the other
                // three wait in the queue.
                Assert.Equal(new[] { PersonState.Entering, PersonState.InQueue, PersonState.InQueue, PersonState.InQueue }, all.Select(p => p.state));

                walks.CompleteAll();
                EngineHost.Step(0.1f);
                // With its walk completed, the entering visitor becomes idle on the next frame.
                // The club is then full, so the second stays queued.
                Assert.Equal(PersonState.Idle, all[0].state);
                EngineHost.Step(0.1f);
                Assert.Equal(PersonState.InQueue, all[1].state);

                // Level 2 raises capacity to 2. On the next frame the second visitor enters, the
                // third moves up to queue_0, and the second receives exactly one move request.
                SetLevel(go, 2);
                walks.sent.Clear();
                EngineHost.Step(0.1f);
                Assert.Equal(PersonState.Entering, all[1].state);
                Assert.Equal(PersonState.InQueue, all[2].state);
                Assert.Contains(walks.sent, w => w.person == all[2] && w.destination.zoneName == "queue_0");
                Assert.Single(walks.sent, w => w.person == all[1]);
            }
        }

        // Two idle persons of a room start a chat: one walks to the other, then both play the
        // dialog emote facing each other.
        [Fact]
        public void IdlePersonsStartAChat()
        {
            var go = BuildDemo(out var persons);
            // Idle settings that rule out greetings and idle walks, with a very high interaction
            // chance, so the only thing two idle persons can do is start a chat.
            persons.visitorSpawnRate = 1000f;
            persons.idleSettings.timeIdleUnselectedToDoSomething = 0f;
            persons.idleSettings.idleGreetingEmoteChancePerSecond = 0f;
            persons.idleSettings.idleWalkChancePerSecond = 0f;
            persons.idleSettings.idleInteractionChancePerSecond = 1000f;
            var emotes = new List<(Person, AnimationSocial)>();
            PlayEmoteAnimationEvent.Delegate onEmote = (p, a, loops, rotate, done) => emotes.Add((p, a));
            PlayEmoteAnimationEvent.Event += onEmote;
            try
            {
                using (var walks = new Walks())
                {
                    var a = persons.CreateVisitor(Club, Person.EntranceMode.ImmediateEntrance, null);
                    var b = persons.CreateVisitor(Club, Person.EntranceMode.ImmediateEntrance, null);
                    // An immediate entrance still sends one move request per created person.
                    Assert.Equal(2, walks.sent.Count);
                    walks.CompleteAll();
                    walks.sent.Clear();
                    EngineHost.Run(3, 0.1f);

                    // The chat starts with exactly one walk: the initiator heading for the other
                    // person, with mode Character.
                    var chat = walks.sent.Single();
                    Assert.Equal(CharacterDestination.Mode.Character, chat.destination.mode);
                    Assert.Equal(Person.IdleType.IdleInteraction, chat.person.idleType);
                    walks.CompleteAll();
                    Assert.Equal(Person.IdleType.IdleInteraction, a.idleType);
                    Assert.Equal(Person.IdleType.IdleInteraction, b.idleType);
                    // When that walk completes, both persons play the random dialog emote.
                    Assert.Equal(2, emotes.Count(e => e.Item2 == AnimationSocial.Dialog_Random));
                }
            }
            finally
            {
                PlayEmoteAnimationEvent.Event -= onEmote;
            }
        }

        // A visitor converted to a sportsman keeps its task chain, which now acts for the
        // sportsman: after entering it idles as the sportsman.
        [Fact]
        public void ConvertedPersonsTasksWorkForTheNewPerson()
        {
            var go = BuildDemo(out var persons);
            persons.visitorSpawnRate = 1000f;
            using (var walks = new Walks())
            {
                var visitor = persons.CreateVisitor(Club, Person.EntranceMode.ImmediateEntrance, null);
                walks.CompleteAll();
                EngineHost.Step(0.1f);
                Assert.Equal(PersonState.Idle, visitor.state);

                // The sportsman takes the visitor's id in the manager, and the pending walk from
                // its task chain now belongs to the sportsman.
                var sportsman = persons.BecameSportsman(visitor, SportsmanType.Sportsman_0, "SportClub", Person.EntranceMode.ImmediateEntrance);
                Assert.Same(sportsman, persons.GetPerson(visitor.id));
                Assert.Same(sportsman, walks.pending.Last().person);
                walks.CompleteAll();
                EngineHost.Step(0.1f);
                Assert.Equal(PersonState.Idle, sportsman.state);
                // The idle task found on the sportsman acts for the sportsman, not for the
                // replaced visitor.
                Assert.Same(sportsman, sportsman.FindTask<Logic.Persons.Tasks.TaskIdle>().person);
            }
        }

        [Fact]
        public void RemoveSportsmenCountsTheSportsmenAskedToLeave()
        {
            var go = BuildDemo(out var persons);
            persons.visitorSpawnRate = 1000f;
            for (int i = 0; i < 3; i++)
                persons.CreateSportsman(Club, Person.EntranceMode.ImmediateEntrance, SportsmanType.Sportsman_1, PersonAppearance.Gender.Male);
            persons.CreateSportsman(Club, Person.EntranceMode.ImmediateEntrance, SportsmanType.Sportsman_2, PersonAppearance.Gender.Female);

            // Only persons not already leaving are counted. Asking for 2 of 3 returns 2, asking
            // for 5 then returns the 1 left, and a third call returns 0. The Sportsman_2 person is
            // never affected.
            Assert.Equal(2, persons.RemoveSportsmen(SportsmanType.Sportsman_1, 2));
            Assert.Equal(2, persons.GetSportsmanCount(SportsmanType.Sportsman_1, null, PersonState.Leaving));
            Assert.Equal(1, persons.RemoveSportsmen(SportsmanType.Sportsman_1, 5));
            Assert.Equal(0, persons.RemoveSportsmen(SportsmanType.Sportsman_1, 5));
        }

        // A failed load destroys the persons present, so their presentation goes too.
        [Fact]
        public void FailedLoadDestroysThePersonsPresent()
        {
            var go = BuildDemo(out var persons);
            persons.visitorSpawnRate = 1000f;
            var visitor = persons.CreateVisitor(Club, Person.EntranceMode.ImmediateEntrance, null);
            var dead = new List<int>();
            CharacterDeathEvent.Delegate onDeath = dead.Add;
            CharacterDeathEvent.Event += onDeath;
            try
            {
                ((IPersistent)persons).OnLoaded(false);
            }
            finally
            {
                CharacterDeathEvent.Event -= onDeath;
            }
            Assert.Equal(new[] { visitor.id }, dead);
            Assert.Null(persons.GetPerson(visitor.id));
        }

        // A person reserves free equipment, walks there, works out for the exercise's duration,
        // finishes and frees it.
        [Fact]
        public void PersonExercisesAtEquipmentAndFreesIt()
        {
            var go = BuildDemo(out var persons);
            persons.visitorSpawnRate = 1000f;
            // A 0.2 s duration keeps the workout short enough for the test to wait it out.
            var exercise = new Exercise { id = 77, tier = 1, duration = TimeSpan.FromSeconds(0.2) };
            Load(go.GetComponent<LogicEquipmentManager>(), new EquipmentPersistentData
            {
                equipmentData = new List<EquipmentData> { new EquipmentData { id = 4, roomName = Club, estateType = new EstateType { id = 904, exercises = new[] { exercise } } } }
            });
            var equipment = go.GetComponent<IGameCore>().equipmentManager.equipment[4];
            var ended = new List<string>();
            CharacterEndedExerciseEvent.Delegate onEnded = (p, e, x, skipped) => ended.Add(p.id + " " + e.id + " " + x.id + " " + skipped);
            CharacterEndedExerciseEvent.Event += onEnded;
            try
            {
                using (var walks = new Walks())
                {
                    var person = persons.CreateSportsman(Club, Person.EntranceMode.ImmediateEntrance, SportsmanType.Sportsman_0, PersonAppearance.Gender.Male);
                    walks.CompleteAll();
                    // Two frames let the sportsman finish entering and become idle before it is
                    // given equipment.
                    EngineHost.Run(2, 0.1f);
                    Assert.Equal(PersonState.Idle, person.state);

                    ((IPersonManager)persons).UseEquipmentRequest(person, equipment, exercise);
                    Assert.Equal(PersonState.WorkoutPending, person.state);
                    Assert.Equal(EquipmentState.WorkPending, equipment.state);
                    Assert.Equal(CharacterDestination.Mode.Equipment, walks.pending.Single().destination.mode);

                    walks.CompleteAll();
                    EngineHost.Step(0.1f);
                    Assert.Equal(PersonState.Workout, person.state);
                    Assert.Equal(EquipmentState.Working, equipment.state);

                    // The test waits 250 ms of real time, longer than the 0.2 s duration, before
                    // stepping. It does not rely on the host's steps alone to pass the duration.
                    System.Threading.Thread.Sleep(250);
                    EngineHost.Step(0.1f);
                    Assert.Equal(PersonState.ExerciseComplete, person.state);
                    Assert.True(equipment.isUsable);
                    // One end event: person id, equipment 4, exercise 77, and not skipped.
                    Assert.Equal(new[] { person.id + " 4 77 False" }, ended);
                }
            }
            finally
            {
                CharacterEndedExerciseEvent.Event -= onEnded;
            }
        }

        [Fact]
        public void EquipmentReservationGoesPendingWorkingAndFreeAgain()
        {
            var data = new EquipmentData { id = 3, estateType = new EstateType { levelRequirement = 2 } };
            var equipment = new Equipment(null, data);
            var person = new PersonVisitor(null, new PersonVisitorData(8, 100, Club, null));
            var exercise = new Exercise { id = 1 };
            Assert.True(equipment.isUsable);

            // Reserving stores the person's id as the occupant and makes the equipment unusable by
            // others.
            equipment.StartPendingExercise(person, exercise);
            Assert.Equal(EquipmentState.WorkPending, equipment.state);
            Assert.True(equipment.isOccupied);
            Assert.False(equipment.isUsable);
            Assert.Equal(8, data.occupantCharacterId);

            // Ending while only pending frees the equipment as well.
            equipment.EndExercise(exercise, true);
            Assert.True(equipment.isUsable);

            equipment.StartPendingExercise(person, exercise);
            equipment.StartExercise(person, false);
            Assert.Equal(EquipmentState.Working, equipment.state);
            // Cancelling a pending exercise has no effect once work has started. Only EndExercise
            // returns the equipment to Idle and resets the occupant to InvalidId.
            equipment.CancelPendingExercise(exercise, false);
            Assert.Equal(EquipmentState.Working, equipment.state);
            equipment.EndExercise(exercise, false);
            Assert.Equal(EquipmentState.Idle, equipment.state);
            Assert.Equal(PersonData.InvalidId, data.occupantCharacterId);
        }

        [Fact]
        public void EquipmentSelectionDeselectsThePreviousAndIgnoresUnknownIds()
        {
            var go = Demo();
            var manager = go.GetComponent<LogicEquipmentManager>();
            Load(manager, new EquipmentPersistentData
            {
                equipmentData = new List<EquipmentData> { Item(1, EstateType.Subtype.Training, 0), Item(2, EstateType.Subtype.Training, 0) }
            });
            var sent = new List<string>();
            // Each selection event is recorded as the id followed by + for selected or - for
            // deselected.
            EquipmentSelectionEvent.Delegate handler = (e, selected) => sent.Add(e.id + (selected ? "+" : "-"));
            EquipmentSelectionEvent.Event += handler;
            try
            {
                Assert.True(manager.SelectEquipmentRequest(1));
                // Selecting 2 deselects 1 first, so "1-" comes before "2+". An unknown id returns
                // false and sends no event.
                Assert.True(manager.SelectEquipmentRequest(2));
                Assert.False(manager.SelectEquipmentRequest(77));
                // The current selection is 2, so asking to deselect 1 changes nothing.
                manager.DeselectEquipmentIfSelectedRequest(1);
                Assert.Equal(2, manager.selectedEquipmentId);
                manager.DeselectEquipmentIfSelectedRequest(2);
                Assert.Equal(EquipmentData.InvalidId, manager.selectedEquipmentId);
            }
            finally
            {
                EquipmentSelectionEvent.Event -= handler;
            }
            Assert.Equal(new[] { "1+", "1-", "2+", "2-" }, sent);
        }

        [Fact]
        public void QueuePlacesFillFromTheFrontAndRoomDeactivationIsAnnounced()
        {
            var go = Demo();
            var rooms = go.GetComponent<LogicRoomManager>();
            var persons = go.GetComponent<IPersonManager>().persons;

            var a = new PersonVisitor(null, new PersonVisitorData(1, 100, Club, null));
            var b = new PersonVisitor(null, new PersonVisitorData(2, 100, Club, null));
            var c = new PersonVisitor(null, new PersonVisitorData(3, 100, Club, null));
            var d = new PersonVisitor(null, new PersonVisitorData(4, 100, Club, null));
            string zone;
            bool run;
            // The candidate place is the first queue zone after the persons already in the queue.
            // Each added person is set to InQueue first so that they count. The club has three
            // places, so the fourth person is refused.
            Assert.True(rooms.GetPersonQueueCandidateZoneName(a, out zone, out run));
            Assert.Equal("queue_0", zone);
            a.data.state = PersonState.InQueue;
            persons.Add(1, a);
            Assert.True(rooms.GetPersonQueueCandidateZoneName(b, out zone, out run));
            Assert.Equal("queue_1", zone);
            b.data.state = PersonState.InQueue;
            persons.Add(2, b);
            Assert.True(rooms.GetPersonQueueCandidateZoneName(c, out zone, out run));
            Assert.Equal("queue_2", zone);
            c.data.state = PersonState.InQueue;
            persons.Add(3, c);
            Assert.False(rooms.GetPersonQueueCandidateZoneName(d, out zone, out run));
            Assert.Equal(3, rooms.GetNumberOfPersonsInQueue(Club));
            Assert.Equal(3, rooms.GetRoomCurrentQueueMaxPlaces(Club));
            Assert.Equal(Example.Scenes.JuiceBar, rooms.GetRoomNameOfType(RoomType.JuiceBar));

            var deactivated = new List<string>();
            RoomDeactivatedEvent.Delegate handler = deactivated.Add;
            RoomDeactivatedEvent.Event += handler;
            try
            {
                // Activating the club again sends nothing. Switching to the juice bar announces
                // the club's deactivation exactly once.
                rooms.ActivateRoom(Club);
                rooms.ActivateRoom(Club);
                rooms.ActivateRoom("JuiceBar");
            }
            finally
            {
                RoomDeactivatedEvent.Event -= handler;
            }
            Assert.Equal(new[] { Club }, deactivated);
        }

        [Fact]
        public void SpendMoneyPaysOnlyWhatThePlayerHasAndBucksStandInForMissingResources()
        {
            var go = Demo();
            var profile = go.GetComponent<LogicPlayerProfile>();
            var info = new Core.Analytics.Analytics.MoneyInfo("Test", "Item");
            SetLevel(go, 1);

            // The profile holds 100 coins and 10 fitbucks. 101 coins fails, 40 succeeds and leaves
            // 60, and 11 fitbucks fails.
            Assert.False(profile.SpendMoney(new Cost(Cost.CostType.CoinsOnly, 101), info));
            Assert.True(profile.SpendMoney(new Cost(Cost.CostType.CoinsOnly, 40), info));
            Assert.Equal(60, profile.coins);
            Assert.False(profile.SpendMoney(new Cost(Cost.CostType.BucksOnly, 11), info));

            Assert.True(profile.AddResource(ResourceType.Platinum, 3, info));
            var cost = new Cost { type = Cost.CostType.ResourcesAndCoins, value = 10 };
            cost.AddResource(ResourceType.Platinum, 4);
            // The cost asks for 4 platinum when 3 are held, plus 10 coins. Without the bucks
            // option it fails and the storage is left as it was.
            Assert.False(profile.SpendMoney(cost, info));
            Assert.Equal(3, profile.storage.GetResourcesCount(ResourceType.Platinum));

            // Exactly one unit is missing, so the extra bucks price is the fitbuck price of one
            // platinum.
            int missing = Cost.RecourcePriceInFitbucks(ResourceType.Platinum);
            Assert.Equal(missing, profile.storage.GetExtraBucksPrice(cost).value);
            // With the bucks option on, the missing unit is paid in fitbucks if 10 cover it. The 3
            // held platinum and 10 coins are then spent: 60 - 10 = 50 coins.
            Assert.Equal(missing <= 10, profile.SpendMoney(cost, info, true));
            if (missing <= 10)
            {
                Assert.Equal(0, profile.storage.GetResourcesCount(ResourceType.Platinum));
                Assert.Equal(50, profile.coins);
                Assert.Equal(10 - missing, profile.fitBucks);
            }

            var full = new List<bool>();
            Logic.ResolveEvents.Events.StorageIsFull.Delegate handler = full.Add;
            Logic.ResolveEvents.Events.StorageIsFull.Event += handler;
            try
            {
                // Adding more than the capacity fails and raises StorageIsFull once with true, yet
                // the storage is left filled up to its capacity.
                Assert.False(profile.AddResource(ResourceType.Platinum, profile.storage.capacity + 1, info));
            }
            finally
            {
                Logic.ResolveEvents.Events.StorageIsFull.Event -= handler;
            }
            Assert.Equal(new[] { true }, full);
            Assert.Equal(profile.storage.capacity, profile.storage.countTotal);
        }
    }
}
