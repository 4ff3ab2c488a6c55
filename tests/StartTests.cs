using System;
using System.IO;
using System.Linq;
using Core;
using Data.Person;
using Logic.Core;
using UnityEngine;
using UnityEngine.UI;
using View.Actors;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The program's start: the example's scenes, registered for the mode switching, loaded by
    /// the persistent object as the program does.
    /// </summary>
    public class StartTests
    {
        static bool? fresh;
        static GameObject scene;

        static IGameCore Start(string dataPath, bool demo, DemoLevelSource demoLevelSource = DemoLevelSource.FromResource)
        {
            fresh = null;
            EngineHost.Reset();
            EngineHost.persistentDataPath = dataPath;
            EngineHost.RegisterScene("MainGame", () =>
            {
                scene = Example.Scenes.BuildMainGame();
                scene.GetComponent<IGameCore>().onGameStarted += f => fresh = f;
            });
            EngineHost.RegisterScene("Demo", () => scene = Example.Scenes.BuildDemo());
            PersistentCore.demoLevelSource = demoLevelSource;
            Example.Scenes.BuildPersistent(demo);
            EngineHost.Run(3, 0.1f);
            Assert.Equal(demo ? GameMode.Demo : GameMode.MainGame, PersistentCore.gameMode);
            return scene.GetComponent<IGameCore>();
        }

        static T[] Actors<T>(string room) where T : Component
        {
            return GameObject.Find("Rooms").transform.Find(room).GetComponentsInChildren<T>();
        }

        static string NewDataPath()
        {
            var path = Path.Combine(Path.GetTempPath(), "h9-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        // S1: the main scene starts fresh, writes its save, raises game started; a visitor
        // arrives and walks in as an actor of the club. A second start loads that save.
        [Fact]
        public void MainSceneStartsFreshAndTheNextStartLoadsItsSave()
        {
            var dataPath = NewDataPath();
            var core = Start(dataPath, false);
            Assert.True(fresh);
            Assert.IsType<GameCoreGame>(core);
            Assert.True(File.Exists(Path.Combine(dataPath, FileSystem.ResourcePaths.Persistent.saveGameFileName)));

            EngineHost.RunSeconds(12f, 0.1f);
            var visitor = core.personManager.persons.Values.OfType<Logic.Persons.PersonVisitor>().Single(p => p.state != PersonState.InQueue);
            Assert.Equal(PersonState.Idle, visitor.state);
            Assert.Equal(Example.Scenes.Club, visitor.roomName);
            Assert.Single(Actors<CharacterVisitorActor>(Example.Scenes.Club), a => a.name.StartsWith("C:" + visitor.id + " "));
            EngineHost.RunSeconds(2f, 0.1f);
            int persons = core.personManager.persons.Values.Count(p => !(p is Logic.Persons.PersonPasserby));

            core = Start(dataPath, false);
            Assert.False(fresh);
            Assert.Equal(PersonState.Idle, core.personManager.GetPerson(visitor.id).state);
            Assert.Equal(persons, core.personManager.persons.Values.Count(p => !(p is Logic.Persons.PersonPasserby)));
        }

        // S3: the greeting a visitor plays on entering the club ends by its clip's own animation
        // event, and the move queued after it follows: the visitor walks to equipment and works out.
        [Fact]
        public void TheGreetingOnEnteringEndsByItselfAndTheNextMoveFollows()
        {
            var core = Start(NewDataPath(), false);
            var visitor = core.personManager.CreateVisitor(Example.Scenes.Club, Logic.Persons.Person.EntranceMode.ImmediateEntrance);
            Func<bool> greeting = () => Actors<CharacterVisitorActor>(Example.Scenes.Club).Any(a => a.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Social"));
            for (int i = 0; i < 100 && !greeting(); i++)
                EngineHost.Step(0.1f);
            Assert.True(greeting() && visitor.canSetTask);
            var equipment = core.equipmentManager.equipment.Values.First(e => e.roomName == Example.Scenes.Club && e.estateType.exercises.Any(x => visitor.CanUseEquipment(e, x.tier)));
            core.personManager.UseEquipmentRequest(visitor, equipment, equipment.estateType.exercises.First(x => visitor.CanUseEquipment(equipment, x.tier)));
            for (int i = 0; i < 60 && visitor.state != PersonState.Workout; i++)
                EngineHost.Step(0.1f);
            Assert.Equal(PersonState.Workout, visitor.state);
        }

        // S2: the demo scene loads the demo level: its persons exercise at the club's equipment
        // actors, and nothing is saved.
        [Fact]
        public void DemoSceneLoadsTheDemoLevelAndItsPersonsExerciseWithoutSaving()
        {
            var dataPath = NewDataPath();
            var core = Start(dataPath, true);
            Assert.IsType<GameCoreDemo>(core);
            EngineHost.RunSeconds(3f, 0.1f);

            var working = core.personManager.persons.Values.Where(p => p.state == PersonState.Workout).ToList();
            Assert.Equal(2, working.Count);
            Assert.Equal(2, Actors<EquipmentActor>(Example.Scenes.Club).Count(e => e.user != null));
            Assert.Empty(Directory.GetFiles(dataPath, "*.json"));
        }
    
        // S2: a demo level file that cannot be loaded starts nothing; the persistent object's
        // confirm window shows the queued dialog, and its Return button starts the main game. A
        // dialog queued meanwhile shows once the first is answered.
        [Fact]
        public void FailedDemoLoadShowsTheDialogWhoseReturnStartsTheMainGame()
        {
            var dataPath = NewDataPath();
            File.WriteAllText(Path.Combine(dataPath, FileSystem.ResourcePaths.Persistent.saveGameFileName), "{ not a save");
            var core = Start(dataPath, true, DemoLevelSource.FromFile);
            Assert.False(core.isGameStarted);
            var dialog = PersistentCore.instance.confirmWnd;
            Func<string, string> text = alias => dialog.genericView.GetComponent<Text>(alias).text;
            Assert.True(dialog.isVisible);
            Assert.Equal(new[] { "Loading failed", "The demo level could not be loaded. Return to your own gym?", "Return", "Cancel" },
                new[] { "title", "message", "btnConfirm", "btnCancel" }.Select(text));

            bool cancelled = false;
            PersistentCore.instance.QueueModalConfirmMessage("Next", "Queued meanwhile", null, "OK", () => cancelled = true, "Later");
            Assert.Equal("Loading failed", text("title"));
            dialog.genericView.GetComponent<Button>("btnConfirm").onClick.Invoke();
            Assert.True(dialog.isVisible);
            Assert.Equal("Next", text("title"));

            EngineHost.Run(3, 0.1f);
            Assert.Equal(GameMode.MainGame, PersistentCore.gameMode);
            Assert.True(fresh);
            Assert.IsType<GameCoreGame>(scene.GetComponent<IGameCore>());
            dialog.genericView.GetComponent<Button>("btnCancel").onClick.Invoke();
            Assert.True(cancelled);
            Assert.False(dialog.isVisible);
        }
    }
}
