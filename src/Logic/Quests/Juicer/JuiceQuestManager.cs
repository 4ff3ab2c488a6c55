using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Quests;
using Data.PlayerProfile;
using Data.Quests.Juicer;
using Logic.Persons;
using Logic.Quests.Facade;

namespace Logic.Quests.Juicer
{
    /// <summary>
    /// The drink orders of the juice-bar clients, keyed by juicer id. An order is done when the
    /// juicer, served its juice, moves from the drink to the finishing exercise.
    /// </summary>
    public class JuiceQuestManager
    {
        private readonly LogicQuests owner;
        private readonly List<JuiceQuestLogic.State> states;
        private readonly Dictionary<int, JuiceQuestLogic> quests = new Dictionary<int, JuiceQuestLogic>();

        public JuiceQuestManager(LogicQuests owner, List<JuiceQuestLogic.State> states)
        {
            this.owner = owner;
            this.states = states;
            foreach (var state in states)
                quests[state.juicerId] = new JuiceQuestLogic(state, this);
        }

        public JuiceQuestLogic GetQuest(int juicerId)
        {
            JuiceQuestLogic quest;
            return quests.TryGetValue(juicerId, out quest) ? quest : null;
        }

        /// <summary>
        /// The order comes from the juice-bar seat's exercises (wait, drink, finish) and one of the
        /// juices on sale. A seat without the three exercises takes no order.
        /// </summary>
        public JuiceQuestLogic NewQuest(JuiceQuestData data)
        {
            var exercises = owner.GetJuiceBarExercises();
            var juices = DataTables.instance.balanceData.Storage.Resources
                .Where(r => !r.Value.disabled && r.Value.category == "Juice").Select(r => r.Key).ToList();
            var ordered = exercises.Length >= 3 && juices.Count > 0;
            var state = new JuiceQuestLogic.State
            {
                juicerId = data.juicerId,
                exerciseId = ordered ? exercises[1].id : Exercise.InvalidId,
                exerciseCompleteId = ordered ? exercises[2].id : Exercise.InvalidId,
                juice = ordered ? juices[UnityEngine.Random.Range(0, juices.Count)] : ResourceType.None,
                coins = ordered ? exercises[1].profits.coins : 0
            };
            RemoveQuest(GetQuest(data.juicerId));
            states.Add(state);
            var quest = new JuiceQuestLogic(state, this);
            quests[state.juicerId] = quest;
            owner.Save();
            return quest;
        }

        public void RemoveQuest(JuiceQuestLogic quest)
        {
            if (quest == null) return;
            if (GetQuest(quest.juicerId) == quest) quests.Remove(quest.juicerId);
            states.Remove(quest.state);
            owner.Save();
        }

        public void OnExerciseSwitched(Person person, Exercise exercise)
        {
            var quest = GetQuest(person.id);
            if (quest != null && exercise != null && exercise.id == quest.exerciseCompleteId && !quest.completed)
            {
                quest.state.completed = true;
                owner.Save();
            }
        }

        public void OnClaimed(JuiceQuestLogic quest)
        {
            owner.PayCoins(quest.state.coins, "JuiceQuest", quest.exerciseId.ToString());
            owner.OnQuestCompleted(QuestType.Juice);
        }
    }
}
