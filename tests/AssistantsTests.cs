/*
 * Each test drives the whole game through EngineHost, one frame at a time. StartMain builds the
 * persistent object and the main scene, giving each start a fresh temporary save folder unless it
 * is handed an old one, which is how a test reloads its own save. Most tests then hire a coach
 * through the HUD, press buttons by name and step frames at 30 per second, checking the coach's
 * state, the player's purse, the HUD panels and the overhead icons. To reach caps and thresholds
 * quickly, tests write reward coins, experience or exercise durations straight into the data the
 * logic keeps. The static gui and characters lookups only work after StartMain has run.
 */
using System;
using System.IO;
using System.Linq;
using Core.Analytics;
using Data;
using Data.Assistants;
using Data.Person;
using Logic.Assistants.Facade;
using Logic.Core;
using Logic.Persons;
using Presentation.Facades;
using UnityEngine;
using UnityEngine.UI;
using View.UI;
using View.UI.OverheadUI;
using Xunit;

namespace Game.Tests
{
    public class AssistantsTests
    {
        // The program's start: the persistent object loads the main game scene that the example builds.
        static IGameCore StartMain(string dataPath = null)
        {
            // The reset comes first so that no host state from an earlier test carries into this
            // start. A new folder name on every call means a start finds its own save only when
            // dataPath is passed back in.
            EngineHost.Reset();
            EngineHost.persistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "i6-assistants-" + Guid.NewGuid().ToString("N"));
            GameObject scene = null;
            // The callback stores the built scene so the loop below can wait for it. It must be
            // registered before BuildPersistent, because the persistent object is what loads
            // MainGame.
            EngineHost.RegisterScene("MainGame", () => scene = Example.Scenes.BuildMainGame());
            Example.Scenes.BuildPersistent(false);
            // Runs at most 30 frames of 1/30 s, which is one second of game time, until the scene
            // exists and its core reports the game started. If the scene is still null after that,
            // the GetComponent call below throws.
            for (int i = 0; i < 30 && (scene == null || !scene.GetComponent<IGameCore>().isGameStarted); i++)
                EngineHost.Step(1f / 30f);
            return scene.GetComponent<IGameCore>();
        }

        // Frames of game time, until the condition holds.
        static void Frames(float seconds, Func<bool> until = null)
        {
            // The condition is checked before every step, so a condition that already holds steps
            // nothing. Otherwise 10 s means at most about 300 steps of 1/30 s.
            for (float t = 0; t < seconds && (until == null || !until()); t += 1f / 30f)
                EngineHost.Step(1f / 30f);
        }

        static void Click(Component view, string name)
        {
            // Passing true includes inactive buttons, so a button on a hidden object is still
            // found. First throws when no button has that name. The click calls onClick directly
            // rather than going through any pointer event.
            view.GetComponentsInChildren<Button>(true).First(b => b.name == name).onClick.Invoke();
        }

        /// <summary>
        /// Read anew on every use, so after a second StartMain these refer to the objects that are
        /// current then, not to those of the first start.
        /// </summary>
        static GUIRoot gui { get { return GUIRoot.instance; } }
        static PresentationCharacterManager characters { get { return GameObject.Find("Presentation").GetComponent<PresentationCharacterManager>(); } }
        static LogicAssistants Assistants(IGameCore core) { return ((Component)core).GetComponent<LogicAssistants>(); }
        /// <summary>
        /// This one MoneyInfo is passed to every AddCoins and SpendMoney call in these tests.
        /// </summary>
        static readonly Analytics.MoneyInfo money = new Analytics.MoneyInfo("Test", "test");

        static PersonAssistant[] Hired(IGameCore core)
        {
            // While the hire window is open, the assistant list also holds placeholder preview
            // persons named TMP_Assistant_Name (A1 counts three of them). Filtering them out
            // leaves only coaches that were really hired.
            return Assistants(core).GetAssistants().Where(a => a.name != AssistantHireInfo.TMP_Assistant_Name).ToArray();
        }

        // Hires the first offer through the hire window and waits until the coach stands idle.
        static PersonAssistantData Hire(IGameCore core)
        {
            // The window is opened first so that its offers exist. The grant below equals the
            // first offer's cost exactly, so the hire spends all of it and the purse ends where it
            // started.
            Click(gui.hud, "HireAssistantsButton");
            core.playerProfile.AddCoins(DataTables.instance.assistentHireInfos[0].hireCost.value, money);
            gui.hireAssistants.hireItems[0].GetComponentInChildren<Button>().onClick.Invoke();
            // Single throws unless exactly one coach is hired, so Hire only suits a game with no
            // coach hired yet.
            var assistant = Hired(core).Single();
            // Waits up to 10 s for the new coach to stand idle. The returned data is the object
            // the logic keeps, which is why tests can change its fields and see the game respond.
            Frames(10f, () => assistant.state == PersonState.Idle);
            return (PersonAssistantData)assistant.data;
        }

        // The coach's overhead icon, if it has one.
        static SingleActionIcon Icon(int id)
        {
            // Inactive icons are searched too, and an icon matches by its owner's actor id. An
            // owner that is not a CharacterActor gives null there, which never equals an id.
            var icon = gui.overheadUIRoot.GetComponentsInChildren<OverheadUIIcon>(true).FirstOrDefault(i => (i.owner as View.Actors.CharacterActor)?.id == id);
            return icon == null ? null : icon.GetComponent<SingleActionIcon>();
        }

        // Selects the coach (the HUD panel opens) and presses the panel's button to open the details.
        static void OpenDetails(int id)
        {
            characters.SelectCharacter(id);
            var panel = gui.hud.assistantPanel;
            // The panel shows assignBtn while the coach is idle and detailsBtn while it works, as
            // A6 checks. Either button opens the details window.
            Click(panel, panel.genericView.GetTransform("assignBtn").gameObject.activeSelf ? "assignBtn" : "detailsBtn");
            Assert.True(gui.assistantDetails.gameObject.activeSelf);
        }

        // A1: the HUD button opens three offers with portraits of hidden previews; no money, no hire.
        [Fact]
        public void HireWindowShowsThreeOffersAndHiresOnlyWithTheMoney()
        {
            var core = StartMain();
            Click(gui.hud, "HireAssistantsButton");
            var items = gui.hireAssistants.hireItems;
            Assert.True(gui.hireAssistants.gameObject.activeSelf);
            // Three offers, which matches the three placeholder previews counted below.
            Assert.Equal(3, items.Count);
            var offers = DataTables.instance.assistentHireInfos;
            for (int i = 0; i < 3; i++)
            {
                var view = items[i].genericView;
                Assert.Equal(Loc.Get(offers[i].locName), view.GetComponent<Text>("nameText").text);
                Assert.Equal(offers[i].hireCost.valueString, view.GetComponent<Text>("currencyCount").text);
                Assert.EndsWith("%", view.GetComponent<Text>("skillAmount").text);
                Assert.NotNull(view.GetComponent<Image>("skillIcon").sprite);
                Assert.Equal(1, view.GetTransform("portraitHolder").childCount);
            }
            Assert.Equal(3, Assistants(core).GetAssistants().Count(a => a.name == AssistantHireInfo.TMP_Assistant_Name));

            // Without coins this click hires nothing and the window stays open.
            items[1].GetComponentInChildren<Button>().onClick.Invoke();
            Assert.Empty(Hired(core));
            Assert.True(gui.hireAssistants.gameObject.activeSelf);

            // Worked example: with offer cost c, adding c + 7 and hiring leaves 7 coins, which
            // also shows the purse started at 0.
            core.playerProfile.AddCoins(offers[1].hireCost.value + 7, money);
            items[1].GetComponentInChildren<Button>().onClick.Invoke();
            Assert.False(gui.hireAssistants.gameObject.activeSelf);
            Assert.Equal(7, core.playerProfile.coins);
            var hired = Hired(core).Single();
            Assert.Equal(Loc.Get(offers[1].locName), hired.name);
            // The comparison is of sequences, so the coach's skills must follow the offer's skill
            // types in the same order.
            Assert.Equal(offers[1].mySkillTypes, ((PersonAssistantData)hired.data).skills.Select(s => s.effectType));
            Frames(1f);
            // A second later, the placeholder previews are gone from the person manager itself,
            // not only from the hired list.
            Assert.DoesNotContain(core.personManager.persons.Values, p => p.name == AssistantHireInfo.TMP_Assistant_Name);
        }

        // A2: the details window from the HUD panel: clients, start, collect, train, cancel, paid skip.
        [Fact]
        public void DetailsWindowActsOnTheCoach()
        {
            var core = StartMain();
            var data = Hire(core);
            var details = gui.assistantDetails;
            OpenDetails(data.id);
            // After three presses, trainClientsCount equals the first level's maxClients (checked
            // below).
            for (int i = 0; i < 3; i++)
                Click(details, "addClientButton");
            // Starting work closes the details window and puts the coach in Work.
            Click(details, "startWorkButton");
            Assert.False(details.gameObject.activeSelf);
            Assert.Equal(AssistantState.Work, data.assistantState);
            Assert.Equal(DataTables.instance.assistantLevelUpDatas[0].maxClients, data.workData.trainClientsCount);

            // Collected while the second client is still to come: it never comes.
            Frames(3f);
            // The reward is forced to 30 so that the collection has a known amount. The purse is 0
            // after Hire, so collecting it leaves exactly 30.
            data.workData.rewardCoins = 30;
            OpenDetails(data.id);
            Frames(0.1f);
            Click(details, "collectWorkRewardButton");
            // The hidden HUD panel leaves the coach's portrait in the details window.
            Assert.Equal(1, details.genericView.GetTransform("portraitHolder").childCount);
            Assert.Equal(30, core.playerProfile.coins);
            Assert.Equal(AssistantState.Idle, data.assistantState);
            Assert.Null(data.workData);
            // These are the ids of the clients present at collection. Three seconds later no
            // client outside this set exists, so collecting stops new clients from coming.
            var clients = core.personManager.persons.Values.OfType<PersonAssistantClient>().Select(c => c.id).ToList();
            Frames(3f);
            Assert.All(core.personManager.persons.Values.OfType<PersonAssistantClient>(), c => Assert.Contains(c.id, clients));

            // Setting experience to exactly the level-up threshold makes trainBtn appear.
            data.experience = Assistants(core).GetLevelUpExp(data.id);
            OpenDetails(data.id);
            Assert.True(details.genericView.GetTransform("trainBtn").gameObject.activeSelf);
            Click(details, "trainBtn");
            Assert.Equal(AssistantState.WorkoutIdle, data.assistantState);
            Assert.False(details.genericView.GetTransform("trainBtn").gameObject.activeSelf);
            Assert.True(details.genericView.GetTransform("levelUpButton").gameObject.activeInHierarchy);
            // Cancelling drops the quest and returns the coach to Idle, and the next train press
            // starts a fresh quest.
            Click(details, "cancelTrainBtn");
            Assert.Equal(AssistantState.Idle, data.assistantState);
            Assert.Null(data.levelUpQuest);
            Click(details, "trainBtn");
            Assert.True(Assistants(core).IsAssistantHasOngoingQuest(data.id));

            // The confirm dialog opens, and after confirming the level still reads 1 with the
            // quest still open. Only the confirm below, made after bucks are added, reaches level
            // 2.
            Click(details, "levelUpButton");
            Assert.True(gui.confirmWithBucks.gameObject.activeSelf);
            Click(gui.confirmWithBucks, "btnConfirm");
            Assert.Equal(1, data.level);
            Assert.True(Assistants(core).IsAssistantHasOngoingQuest(data.id));

            // The price is read from the dialog's text, so this test does not depend on the table
            // value.
            int price = int.Parse(gui.confirmWithBucks.genericView.GetComponent<Text>("price").text);
            Assert.True(price > 0);
            Click(details, "levelUpButton");
            // Spending a cost of -price - 2 adds price + 2 bucks. For example, a price of 10 gives
            // 12 bucks, the confirm pays 10, and the check of 2 left shows the purse held no bucks
            // before.
            core.playerProfile.SpendMoney(new Cost(Cost.CostType.BucksOnly, -price - 2), money);
            Click(gui.confirmWithBucks, "btnConfirm");
            Assert.Equal(2, data.level);
            Assert.Equal(2, core.playerProfile.fitBucks);
            Assert.Equal(AssistantState.Idle, data.assistantState);
        }

        // A3: clients exercise on club equipment, cheer, leave and are replaced until the cap (WorkMax).
        [Fact]
        public void ClientsExerciseUntilTheRewardCapAndAreReplaced()
        {
            var core = StartMain();
            var data = Hire(core);
            Assert.True(Assistants(core).TryStartWork(data.id, 2));
            // Holds every client id met during work, including clients that have left since.
            var seen = new System.Collections.Generic.HashSet<int>();
            int maxCoins = DataTables.instance.assistantLevelUpDatas[0].maxCoins;
            Frames(600f, () =>
            {
                // If workData were null, work would already be over. Returning true ends the wait,
                // and the asserts below then report it.
                if (data.workData == null)
                    return true;
                foreach (var id in data.workData.clients)
                {
                    var client = core.personManager.GetPerson(id);
                    seen.Add(id);
                    // The exercise is over at once instead of after its real-time duration.
                    if (client != null && client.state == PersonState.Workout && client.exerciseEndTime > DateTime.UtcNow)
                        client.ChangeExerciseDuration(TimeSpan.FromMilliseconds(1));
                }
                // Once the first clients were replaced, the next exercise reaches the cap.
                if (seen.Count > 2 && data.workData.rewardCoins < maxCoins - 1)
                    data.workData.rewardCoins = maxCoins - 1;
                // The wait ends once the coach reaches WorkMax, its state at the reward cap.
                return data.assistantState == AssistantState.WorkMax;
            });
            Assert.Equal(AssistantState.WorkMax, data.assistantState);
            // The reward was pushed to maxCoins - 1 above, and one more exercise brings it to
            // exactly maxCoins.
            Assert.Equal(maxCoins, data.workData.rewardCoins);
            // At least two clients' worth of experience, each client giving expRewardForClient.
            Assert.True(data.workData.rewardExperience >= 2 * DataTables.instance.balanceData.Assistants.expRewardForClient);
            // At least one client that was seen no longer exists: it left and another took its
            // place.
            Assert.Contains(seen, id => core.personManager.GetPerson(id) == null);
            // Reaching the cap brings the coach's overhead icon back.
            Assert.NotNull(Icon(data.id));
        }

        // A6: the overhead icon selects the coach for the HUD panel; the client panel leads to the coach.
        [Fact]
        public void OverheadIconAndHudPanelsFollowTheCoachAndItsClients()
        {
            var core = StartMain();
            var data = Hire(core);
            var panel = gui.hud.assistantPanel;
            // Clicking the icon selects the coach and opens its HUD panel, showing its name, the
            // idle assignBtn and one portrait.
            Icon(data.id).GetComponentInChildren<Button>().onClick.Invoke();
            Assert.Equal(data.id, core.personManager.selectedCharacterId);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(data.name, panel.genericView.GetComponent<Text>("assistantName").text);
            Assert.True(panel.genericView.GetTransform("assignBtn").gameObject.activeSelf);
            Assert.Equal(1, panel.genericView.GetTransform("portraitHolder").childCount);

            Assert.True(Assistants(core).TryStartWork(data.id, 1));
            // Starting work for a single client hides the coach's panel.
            Assert.False(panel.gameObject.activeSelf);
            // Waits until the first client exists and can be selected. While the coach works below
            // the cap it has no overhead icon.
            Frames(10f, () => data.workData.clients.Length > 0 && core.personManager.GetPerson(data.workData.clients[0]).isSelectable);
            Assert.Null(Icon(data.id));
            int clientId = data.workData.clients[0];
            Assert.True(characters.SelectCharacter(clientId));
            var clientPanel = gui.hud.assistantClientPanel;
            Assert.True(clientPanel.gameObject.activeSelf);
            Assert.Equal(core.personManager.GetPerson(clientId).name, clientPanel.genericView.GetComponent<Text>("clientName").text);
            // The client's description names its coach.
            Assert.Contains(data.name, clientPanel.genericView.GetComponent<Text>("clientDescription").text);

            // This button hides the client panel and selects the coach. The coach's panel now
            // shows detailsBtn and the Work state root.
            Click(clientPanel, "selectAssistantBtn");
            Assert.False(clientPanel.gameObject.activeSelf);
            Assert.Equal(data.id, core.personManager.selectedCharacterId);
            Assert.True(panel.genericView.GetTransform("detailsBtn").gameObject.activeSelf);
            Assert.True(panel.genericView.GetTransform("stateDetailsRoot").Find("Work").gameObject.activeSelf);
        }

        // A6: each client holds its own equipment from the moment it is sent there, still walking in, so a click on
        // any client at work selects it and shows its panel.
        [Fact]
        public void ClientsHoldTheirOwnEquipmentAndAClickOnOneAtWorkShowsItsPanel()
        {
            var core = StartMain();
            var data = Hire(core);
            Assert.True(Assistants(core).TryStartWork(data.id, 2));
            var equipment = core.equipmentManager.equipment.Values;
            // Waits for both clients. The second is still Entering, yet it is already the occupant
            // of a piece of equipment.
            Frames(10f, () => data.workData.clients.Length == 2);
            Assert.Equal(PersonState.Entering, core.personManager.GetPerson(data.workData.clients[1]).state);
            Assert.All(data.workData.clients, id => Assert.Contains(equipment, e => e.data.occupantCharacterId == id));

            var clients = data.workData.clients.Select(id => core.personManager.GetPerson(id)).ToArray();
            // Waits for both clients to be in Workout, plus one more second, before each one is
            // clicked.
            Frames(20f, () => clients.All(c => c.state == PersonState.Workout));
            Frames(1f);
            // Each actor's own click handler is called, as a pointer click would call it, and
            // every click moves the selection and the client panel to that client.
            foreach (var client in clients)
            {
                ((View.Actors.Core.Actor<int>)characters.GetActor(client.id)).OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
                Assert.Equal(client.id, core.personManager.selectedCharacterId);
                Assert.True(gui.hud.assistantClientPanel.gameObject.activeSelf);
                Assert.Equal(client.name, gui.hud.assistantClientPanel.genericView.GetComponent<Text>("clientName").text);
            }
        }

        // A3: a save taken while a client walks in to its equipment, loaded again, gives that equipment back.
        [Fact]
        public void EquipmentOfAClientWalkingInAtTheSaveIsFreeAfterTheLoad()
        {
            var core = StartMain();
            var data = Hire(core);
            Assert.True(Assistants(core).TryStartWork(data.id, 1));
            Frames(10f, () => data.workData.clients.Length == 1);
            var client = data.workData.clients[0];
            Assert.Equal(PersonState.Entering, core.personManager.GetPerson(client).state);
            // Single requires exactly one piece naming the walking client as its occupant. Its id
            // is kept so the piece can be found again after the reload.
            var piece = core.equipmentManager.equipment.Values.Single(e => e.data.occupantCharacterId == client).data.id;
            Frames(0.1f);

            // Reusing the folder makes this start load what the first run left there. The piece
            // the walking client held is usable after loading.
            core = StartMain(EngineHost.persistentDataPath);
            Assert.True(core.equipmentManager.equipment[piece].isUsable);
        }

        // A4: the exercise that completes the level-up quest makes the coach ready to level up.
        [Fact]
        public void LevelUpQuestIsFinishedOnClubEquipment()
        {
            var core = StartMain();
            var data = Hire(core);
            data.experience = Assistants(core).GetLevelUpExp(data.id);
            OpenDetails(data.id);
            Click(gui.assistantDetails, "trainBtn");
            Click(gui.assistantDetails, "btnClose");
            var objectives = data.levelUpQuest.objectives;
            // Each objective is completed to its goal, except the last, which is left one step
            // short. For example, a goal of 5 with 2 done gets 3 steps, or 2 for the last
            // objective, so one more exercise of it finishes the quest.
            foreach (var objective in objectives)
                objective.CompleteSteps(objective.iterationsGoal - objective.iterationsDone - (objective == objectives.Last() ? 1 : 0));
            Assert.True(Assistants(core).IsAssistantHasOngoingQuest(data.id));
            Frames(0.1f);
            // While the quest is open, the training coach has an overhead icon.
            Assert.NotNull(Icon(data.id));

            var person = core.personManager.GetPerson(data.id);
            var exercise = objectives.Last().exercise;
            // Picks the first equipment whose estate type offers the last objective's exercise.
            // First throws if the club has none.
            var equipment = core.equipmentManager.equipment.Values.First(e => e.estateType.exercises.Contains(exercise));
            core.personManager.UseEquipmentRequest(person, equipment, exercise);
            Frames(30f, () =>
            {
                // Cuts the running exercise short so it ends on the next frame.
                if (person.state == PersonState.Workout && person.exerciseEndTime > DateTime.UtcNow)
                    person.ChangeExerciseDuration(TimeSpan.FromMilliseconds(1));
                // WorkoutSentenced is the state once the quest's last step is done.
                return data.assistantState == AssistantState.WorkoutSentenced;
            });
            Assert.Equal(AssistantState.WorkoutSentenced, data.assistantState);
            Frames(0.1f);
            Assert.NotNull(Icon(data.id));

            OpenDetails(data.id);
            // With the quest finished, the level-up needs no bucks confirmation: the level reaches
            // 2, the coach goes back to Idle and the dialog stays closed.
            Click(gui.assistantDetails, "levelUpButton");
            Assert.Equal(2, data.level);
            Assert.Equal(AssistantState.Idle, data.assistantState);
            Assert.False(gui.confirmWithBucks.gameObject.activeSelf);
        }

        // A5: three hours away fill a working coach's reward to the cap, shown after the reload.
        [Fact]
        public void OfflineEarningsAfterAReload()
        {
            var core = StartMain();
            var data = Hire(core);
            Assert.True(Assistants(core).TryStartWork(data.id, 1));
            Frames(1f);
            // Moves saveDate in the save header three hours back, so the next load counts three
            // hours as having passed since the save.
            var path = Path.Combine(EngineHost.persistentDataPath, FileSystem.ResourcePaths.Persistent.saveGameFileName);
            var save = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path));
            var header = save[Logic.Serialization.SaveGame.headerPropertyName];
            header["saveDate"] = ((DateTime)header["saveDate"]).AddHours(-3);
            File.WriteAllText(path, save.ToString());

            // Loading the edited save fills the working coach's reward up to maxCoins and sets
            // WorkMax.
            core = StartMain(EngineHost.persistentDataPath);
            // Fetched again, because the old data object belongs to the previous start.
            data = Assistants(core).GetAssistantData(data.id);
            Assert.Equal(AssistantState.WorkMax, data.assistantState);
            Assert.Equal(DataTables.instance.assistantLevelUpDatas[0].maxCoins, data.workData.rewardCoins);
            Assert.True(data.workData.rewardExperience > 0);
            // Once a few frames have run, the capped coach shows its icon.
            Frames(0.5f);
            Assert.NotNull(Icon(data.id));
        }
    }
}
