/*
 * Tests persons inside the fully started main game, stepping the engine until a condition holds.
 * Tests issue requests through the person manager, the equipment manager and the character
 * presentation, then check both logic state and the actors in the presentation layer. Helpers
 * create an idle visitor in the club, find a club equipment and exercise the visitor may use, cast
 * the person manager to its request interface, and edit the profile's level and bucks. Handlers on
 * static events are always removed in finally blocks, so they stay out of other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Person;
using Data.Quests;
using Data.Room;
using Logic.Core;
using Logic.Estate;
using Logic.Persons;
using Logic.Persons.Events;
using LogicPersonManagerGame = Logic.Persons.Facade.LogicPersonManagerGame;
using ILogicPersonManager = Logic.Persons.Facade.ILogicPersonManager;
using Presentation.Facades;
using UnityEngine;
using View.UI;
using Xunit;
using static TestHost;

namespace Game.Tests
{
    // The persons' jobs in the main game as the program starts it: the example's scene with
    // the character actors walking on the stand-in navigation.
    public class PersonsTests
    {
        static PresentationCharacterManager Characters()
        {
            return GameObject.Find("Presentation").GetComponent<PresentationCharacterManager>();
        }

        /// <summary>
        /// Waits until the visitor is idle and able to take a task, so every test starts from a
        /// visitor ready for requests.
        /// </summary>
        static PersonVisitor Visitor(IGameCore core)
        {
            var visitor = core.personManager.CreateVisitor(Example.Scenes.Club, Person.EntranceMode.ImmediateEntrance);
            StepUntil(() => visitor.state == PersonState.Idle && visitor.canSetTask);
            return visitor;
        }

        static readonly Core.Analytics.Analytics.MoneyInfo Info = new Core.Analytics.Analytics.MoneyInfo("Test", "test");

        static ILogicPersonManager Requests(IGameCore core)
        {
            return (ILogicPersonManager)core.personManager;
        }

        /// <summary>
        /// Sets level and fitBucks on the data object returned by the profile's Serialize; no Load
        /// or Deserialize follows.
        /// </summary>
        static void SetLevel(IGameCore core, int level, int fitBucks)
        {
            var data = ((Data.PlayerProfile.PlayerProfilePersistentData)((Logic.Serialization.IPersistent)core.playerProfile).Serialize()).data;
            data.level = level;
            data.fitBucks = fitBucks;
        }

        // P8 (P1 of passers-by): once the club's queue is full, arrivals walk past and are removed.
        [Fact]
        public void PassersByWalkPastOnceTheQueueIsFullAndAreRemoved()
        {
            var core = StartMainGame();
            PersonPasserby passerby = null;
            StepUntil(() => (passerby = core.personManager.persons.Values.OfType<PersonPasserby>().FirstOrDefault()) != null);
            // The first passer-by appears when three persons are in the queue.
            Assert.Equal(3, core.personManager.persons.Values.Count(p => p.state == PersonState.InQueue));
            Assert.NotNull(Characters().GetActor(passerby.id));
            StepUntil(() => !core.personManager.persons.Values.Contains(passerby));
            // One more frame is stepped before checking that the passer-by's actor is gone as
            // well.
            EngineHost.Step(0.1f);
            Assert.Null(Characters().GetActor(passerby.id));
        }

        /// <summary>
        /// Returns the first club equipment and exercise the visitor may use at that exercise's
        /// tier, or two nulls when none is allowed.
        /// </summary>
        static (Equipment, Exercise) Allowed(IGameCore core, PersonVisitor visitor)
        {
            foreach (var equipment in core.equipmentManager.equipment.Values.Where(e => e.roomName == Example.Scenes.Club))
                foreach (var exercise in equipment.estateType.exercises)
                    if (visitor.CanUseEquipment(equipment, exercise.tier))
                        return (equipment, exercise);
            return (null, null);
        }

        // P2: refused where its quest allows nothing; elsewhere it reserves, walks, works out; after
        // the tutorial a skip costs bucks unless the exercise skips for free.
        [Fact]
        public void VisitorWorksOutAtAllowedEquipmentAndAPaidSkipEndsIt()
        {
            var core = StartMainGame();
            var visitor = Visitor(core);
            var refused = new List<int>();
            // Collects the ids of refused equipment so the test can check that only the decor was
            // refused.
            CharacterRefusedExerciseEvent.Delegate onRefused = (p, e, x) => refused.Add(e.id);
            CharacterRefusedExerciseEvent.Event += onRefused;
            try
            {
                // Decor is equipment whose type has no exercises, so no quest can allow it.
                var decor = core.equipmentManager.equipment.Values.First(e => e.estateType.exercises.Length == 0);
                core.personManager.UseEquipmentRequest(visitor, decor, DataTables.instance.exercises[1]);
                Assert.Equal(new[] { decor.id }, refused);
                Assert.Equal(PersonState.Idle, visitor.state);

                var (equipment, exercise) = Allowed(core, visitor);
                core.personManager.UseEquipmentRequest(visitor, equipment, exercise);
                // The request moves the visitor to WorkoutPending at once; Workout follows only
                // after it has walked there.
                Assert.Equal(PersonState.WorkoutPending, visitor.state);
                StepUntil(() => visitor.state == PersonState.Workout);
                // After three more seconds, the equipment actor's user must be the visitor actor's
                // transform.
                EngineHost.Run(3, 0.1f);
                Assert.Same(((Component)Characters().GetActor(visitor.id)).transform, ((View.Actors.EquipmentActor)GameObject.Find("Presentation").GetComponent<PresentationEquipmentManager>().GetEquipmentActor(equipment.id)).user);

                // With the tutorial finished and 10 bucks at level 2, a skip is charged unless the
                // exercise is free to interrupt.
                core.quests.tutorial.Finish();
                SetLevel(core, 2, 10);
                Requests(core).SkipExerciseRequest(visitor.id);
                Assert.Equal(PersonState.ExerciseComplete, visitor.state);
                // The wallet drops below 10 exactly when the exercise's interrupt type is not
                // ForFree.
                Assert.Equal(exercise.interruptType != Exercise.InterruptType.ForFree, core.playerProfile.fitBucks < 10);
                Assert.True(equipment.isUsable);
            }
            finally
            {
                CharacterRefusedExerciseEvent.Event -= onRefused;
            }
        }

        // P9: selecting free equipment sends the selected visitor there, its actor's walk updates its
        // position; leaving the room deselects it; a move request walks it to a place.
        [Fact]
        public void SelectedVisitorIsSentToSelectedEquipmentAndDeselectedWithItsRoom()
        {
            var core = StartMainGame();
            var visitor = Visitor(core);
            Assert.True(Characters().SelectCharacter(visitor.id));
            var start = visitor.data.position;
            var (equipment, _) = Allowed(core, visitor);
            // Selecting equipment gives the selected visitor a walk task, and the loop waits until
            // that walk ends.
            Assert.True(core.equipmentManager.SelectEquipmentRequest(equipment.id));
            var walk = visitor.FindTask<Logic.Persons.Tasks.TaskGoto>();
            Assert.NotNull(walk);
            StepUntil(() => visitor.FindTask<Logic.Persons.Tasks.TaskGoto>() == null);
            Assert.NotEqual(start, visitor.data.position);
            Assert.Equal(visitor.id, core.personManager.selectedCharacterId);

            var rooms = (Logic.Rooms.LogicRoomManager)core.roomManager;
            // Activating the club and then the juice bar moves the view away from the visitor's
            // room, which must clear the selection.
            rooms.ActivateRoom(Example.Scenes.Club);
            rooms.ActivateRoom(Example.Scenes.JuiceBar);
            Assert.Equal(PersonData.InvalidId, core.personManager.selectedCharacterId);

            var target = new RoomCoordinates(2, 2);
            // A move request walks the visitor to cell (2,2) and leaves it there.
            Assert.True(Requests(core).MoveCharacterRequest(visitor.id, target));
            StepUntil(() => visitor.FindTask<Logic.Persons.Tasks.TaskGoto>() == null);
            Assert.Equal(target, visitor.data.position);
        }

        // P5 and P4: exercises progress the quest and the body type; the claim pays and the visitor
        // becomes a sportsman. A kicked visitor walks out and is removed with its actor.
        [Fact]
        public void VisitorQuestTurnsTheVisitorIntoASportsmanAndAKickedVisitorIsRemoved()
        {
            var core = StartMainGame();
            var visitor = Visitor(core);
            var quest = visitor.visitorQuest;
            // The reward is forced to BecameSportsmen, so claiming the quest converts the visitor.
            quest.reward.rewardType = Logic.Quests.Base.QuestRewardType.BecameSportsmen;
            Assert.Equal(PersonAppearance.BodyType.Fat, visitor.appearance.bodyType);
            // At most 30 exercises are tried, to bound the loop if the quest never completes.
            for (int i = 0; i < 30 && !quest.completed; i++)
            {
                var (equipment, exercise) = Allowed(core, visitor);
                core.personManager.UseEquipmentRequest(visitor, equipment, exercise);
                StepUntil(() => visitor.state == PersonState.Workout);
                Requests(core).SkipExerciseRequest(visitor.id);
                Assert.Equal(PersonState.ExerciseComplete, visitor.state);
                // The body type is Fat below half the objectives, Normal from half, with integer
                // division (5 objectives gives 2), and Strong once the quest is complete.
                Assert.Equal(quest.completed ? PersonAppearance.BodyType.Strong
                    : quest.objectivesCompleted >= quest.objectivesCount / 2 ? PersonAppearance.BodyType.Normal : PersonAppearance.BodyType.Fat, visitor.appearance.bodyType);
                EngineHost.Step(0.1f);
            }
            Assert.Equal(QuestStage.Completed, Requests(core).GetQuestStage(visitor.id));
            int coins = core.playerProfile.coins;
            // The claim goes through the character presentation and must add the reward's coins to
            // the wallet.
            Characters().ClaimQuest(visitor.id);
            Assert.Equal(coins + quest.reward.coins, core.playerProfile.coins);
            // The person with the same id is replaced by a sportsman in the sport club.
            StepUntil(() => core.personManager.GetPerson(visitor.id) is PersonSportsman);
            var sportsman = (PersonSportsman)core.personManager.GetPerson(visitor.id);
            Assert.Equal(Example.Scenes.SportClub, sportsman.roomName);
            StepUntil(() => sportsman.state == PersonState.Idle);

            var other = Visitor(core);
            // A kicked visitor leaves, and once it is removed, its actor and its visitor quest are
            // gone as well.
            Characters().KickVisitor(other.id);
            Assert.Equal(PersonState.Leaving, other.state);
            StepUntil(() => core.personManager.GetPerson(other.id) == null);
            EngineHost.Step(0.1f);
            Assert.Null(Characters().GetActor(other.id));
            Assert.Null(core.quests.visitorQuests.GetVisitorQuest(other.id));
        }

        // P6 (P5's other reward): the visitor becomes a juicer, takes the stool; served, it drinks; the
        // skipped drink completes the order; a click on the completed order's overhead icon pays it
        // and ends the finishing exercise, so the juicer leaves at once.
        [Fact]
        public void JuicerSitsDrinksClaimsAndLeaves()
        {
            var core = StartMainGame();
            var visitor = Visitor(core);
            // The reward is forced to BecameJuicer; quitting turns the person with the same id
            // into a juicer in the juice bar.
            visitor.visitorQuest.reward.rewardType = Logic.Quests.Base.QuestRewardType.BecameJuicer;
            visitor.Quit();
            var juicer = (PersonJuicer)core.personManager.GetPerson(visitor.id);
            Assert.Equal(Example.Scenes.JuiceBar, juicer.roomName);
            StepUntil(() => juicer.state == PersonState.Workout);
            var order = juicer.juiceQuest;
            Assert.Equal(10, juicer.data.workoutExercise.id);
            // One unit of the ordered juice is granted, so ServeOrder can succeed and switch the
            // workout to the order's exercise.
            core.playerProfile.AddResource(order.juice, 1, Info);
            Assert.True(core.juiceBar.ServeOrder(juicer.id));
            Assert.Equal(order.exerciseId, juicer.data.workoutExercise.id);

            // The skip switches to the order's finishing exercise and marks the order complete.
            Requests(core).SkipExerciseRequest(juicer.id);
            Assert.Equal(order.exerciseCompleteId, juicer.data.workoutExercise.id);
            Assert.True(order.completed);
            int coins = core.playerProfile.coins;
            // The juicer's actor plays the switches to the drink and to the finishing exercise
            // while the completed order's icon comes up and the player clicks it.
            EngineHost.Run(10, 0.1f);
            // Finds, including inactive children, the single overhead icon owned by the juicer's
            // actor, and clicks its button as the player would.
            var icon = GUIRoot.instance.overheadUIRoot.GetComponentsInChildren<View.UI.OverheadUI.OverheadUIIcon>(true)
                .Single(i => (i.owner as View.Actors.CharacterActor)?.id == juicer.id);
            icon.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(coins + order.state.coins, core.playerProfile.coins);

            // After paying, the order leaves the juice quests and the bar's working equipment is
            // usable again.
            StepUntil(() => juicer.state == PersonState.Leaving, 3);
            Assert.Null(core.quests.juiceQuests.GetQuest(juicer.id));
            Assert.True(core.equipmentManager.equipment.Values.Single(e => e.roomName == Example.Scenes.JuiceBar && e.estateType.exercises.Length > 0).isUsable);
            StepUntil(() => core.personManager.GetPerson(juicer.id) == null);
        }

        // P7 and P10: training raises the rank and dresses the sportsman for it; names are unique.
        [Fact]
        public void SportsmanTrainedToTheNextRankWearsItsCostumeAndNamesAreUnique()
        {
            var core = StartMainGame();
            var sportExercise = DataTables.instance.sportExercises.First();
            // The shared exercise's duration is cut to 0.3 seconds and restored in the finally
            // block, since the data table outlives this test.
            var duration = sportExercise.duration;
            sportExercise.duration = TimeSpan.FromSeconds(0.3);
            try
            {
                SetLevel(core, 10, 0);
                var sportsman = core.sportsmen.CreateSportsman(sportExercise.trainFrom, PersonAppearance.Gender.Female, Info);
                StepUntil(() => sportsman.state == PersonState.Idle && sportsman.canSetTask);
                core.playerProfile.AddResource(sportExercise.needResource, 1, Info);
                var equipment = core.equipmentManager.equipment.Values.Single(e => e.estateType.id == sportExercise.estateTypeId);
                Assert.True(core.sportsmanTraining.Train(sportExercise, equipment.id, sportsman.id));
                StepUntil(() => sportsman.state == PersonState.Workout);
                // The test sleeps 400 ms of real time, longer than the shortened duration, before
                // waiting for the exercise to complete.
                System.Threading.Thread.Sleep(400);
                StepUntil(() => sportsman.state == PersonState.ExerciseComplete);
                Assert.Equal(sportExercise.trainTo, sportsman.sportsmanType);
                // Torso and legs must wear the costumes listed for the new rank and the female
                // gender.
                foreach (var part in new[] { PersonAppearance.BodyPart.PartType.Torso, PersonAppearance.BodyPart.PartType.Legs })
                    Assert.Equal(DataTables.instance.sportCostumes.First(c => c.sportsmanType == sportExercise.trainTo && c.gender == PersonAppearance.Gender.Female && c.bodyPart == part).costumeId,
                        sportsman.appearance.bodyParts[(int)part].clothesIdx);
            }
            finally
            {
                sportExercise.duration = duration;
            }

            // Twelve visitors are created in a row, and each must get a distinct name.
            var visitors = Enumerable.Range(0, 12).Select(i => core.personManager.CreateVisitor(Example.Scenes.Club, Person.EntranceMode.ImmediateEntrance)).ToList();
            Assert.Equal(visitors.Count, visitors.Select(v => v.name).Distinct().Count());
        }

        // P3: an idle visitor greets, the greeting ends, it strolls and is idle again after.
        [Fact]
        public void IdleVisitorGreetsThenStrolls()
        {
            // A fixed seed: a random stroll may end on the cell the visitor stands on.
            UnityEngine.Random.InitState(1);
            var core = StartMainGame();
            // Zero idle delays make idle actions start at once, and the chance settings allow only
            // the greeting.
            var settings = ((LogicPersonManagerGame)core.personManager).idleSettings;
            settings.timeIdleUnselectedToDoSomething = settings.timeIdleUnselectedToDoNextAction = 0f;
            settings.idleWalkChancePerSecond = settings.idleInteractionChancePerSecond = 0f;
            settings.idleGreetingEmoteChancePerSecond = 1000f;
            var visitor = Visitor(core);
            int greetings = 0;
            PlayEmoteAnimationEvent.Delegate onEmote = (p, a, loops, rotate, done) => greetings += p == visitor && a == AnimationSocial.Greeting ? 1 : 0;
            PlayEmoteAnimationEvent.Event += onEmote;
            try
            {
                StepUntil(() => greetings > 0);
            }
            finally
            {
                PlayEmoteAnimationEvent.Event -= onEmote;
            }
            // The greeting is turned off and walking forced on, then walking is turned off again,
            // so the visitor returns to Idle after one stroll.
            settings.idleGreetingEmoteChancePerSecond = 0f;
            settings.idleWalkChancePerSecond = 1000f;
            StepUntil(() => visitor.idleType == Person.IdleType.IdleWalking);
            settings.idleWalkChancePerSecond = 0f;
            var from = visitor.data.position;
            StepUntil(() => visitor.idleType == Person.IdleType.Idle);
            Assert.NotEqual(from, visitor.data.position);
        }
    }
}
