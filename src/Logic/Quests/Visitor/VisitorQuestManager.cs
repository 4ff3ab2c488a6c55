/*
 * Keeps one visitor or assistant quest per person id in a dictionary that mirrors a states list
 * passed in from LogicQuests. Generate picks random club exercises for the objectives, drops any
 * quest the person already has, adds the new state and saves. A finished exercise reaches the
 * person's quest through OnExerciseFinished. Claiming pays coins, reports the completion and asks
 * the owner to let the visitor quit. The dictionary and the states list must always change
 * together, and RemoveQuest and Generate both keep that rule.
 */
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Quests;
using Data.Quests.Visitor;
using Logic.Persons;
using Logic.Quests.Base;
using Logic.Quests.Facade;
using UnityEngine;

namespace Logic.Quests.Visitor
{
    /// <summary>
    /// The visitor and assistant quests in play, keyed by person id; their states are saved with
    /// LogicQuests.
    /// </summary>
    public class VisitorQuestManager
    {
        private readonly LogicQuests owner;
        /// <summary>
        /// The list is held by reference, so adding or removing states here changes what the owner
        /// saves.
        /// </summary>
        private readonly List<VisitorQuestLogic.State> states;
        private readonly Dictionary<int, VisitorQuestLogic> quests = new Dictionary<int, VisitorQuestLogic>();

        public VisitorQuestManager(LogicQuests owner, List<VisitorQuestLogic.State> states)
        {
            this.owner = owner;
            this.states = states;
            // If two saved states share a visitor id, both stay in the list but only the last one
            // is reachable by id.
            foreach (var state in states)
                quests[state.visitorId] = new VisitorQuestLogic(state, this);
        }

        public VisitorQuestLogic GetVisitorQuest(int id)
        {
            VisitorQuestLogic quest;
            return quests.TryGetValue(id, out quest) ? quest : null;
        }

        public VisitorQuestLogic NewVisitorQuest(VisitorQuestData data)
        {
            // Integer Random.Range excludes its maximum, so the +1 makes visitorObjectivesMax
            // reachable: a maximum of 3 gives 1, 2 or 3 objectives.
            var quest = Generate(data.visitorId, Random.Range(1, owner.visitorObjectivesMax + 1), true);
            // With a chance of 0.3, about three in ten visitor quests reward BecameSportsmen and
            // the rest BecameJuicer.
            quest.state.reward.rewardType = Random.value < owner.becomeSportsmanChance ? QuestRewardType.BecameSportsmen : QuestRewardType.BecameJuicer;
            return quest;
        }

        /// <summary>
        /// A level-up quest of exercise objectives only, so the missing repetitions can be priced
        /// per exercise.
        /// </summary>
        public VisitorQuestLogic GenerateAssistantQuest(int assistantId, int objectives)
        {
            return Generate(assistantId, objectives, false);
        }

        public void RemoveQuest(VisitorQuestLogic quest)
        {
            if (quest == null) return;
            // The entry is removed only while it still points to this quest, so removing a stale
            // quest keeps a newer quest for the same person.
            if (GetVisitorQuest(quest.visitorId) == quest) quests.Remove(quest.visitorId);
            states.Remove(quest.state);
            owner.Save();
        }

        public void OnExerciseFinished(Person person, Exercise exercise)
        {
            var quest = GetVisitorQuest(person.id);
            // The owner saves only when OnExerciseDone returns true.
            if (quest != null && exercise != null && quest.OnExerciseDone(exercise)) owner.Save();
        }

        public void OnClaimed(VisitorQuestLogic quest)
        {
            owner.PayCoins(quest.reward.coins, "VisitorQuest", quest.visitorName);
            owner.OnQuestCompleted(QuestType.Visitor);
            // The owner is told to let the visitor quit only after the coins are paid and the
            // completion is recorded.
            owner.QuitAfterClaim(quest.visitorId);
        }

        private VisitorQuestLogic Generate(int personId, int objectivesCount, bool allowStats)
        {
            var exercises = owner.GetClubExercises();
            var state = new VisitorQuestLogic.State { visitorId = personId };
            // With no club exercises the loop never runs and the quest has no objectives.
            for (var i = 0; i < objectivesCount && exercises.Count > 0; i++)
            {
                // Each objective picks independently, so one exercise can appear in several
                // objectives.
                var exercise = exercises[Random.Range(0, exercises.Count)];
                var objective = new VisitorQuestObjectiveLogic.State
                {
                    type = VisitorQuestType.Exercise,
                    exerciseId = exercise.id,
                    exerciseType = ExersiseType.Unknown,
                    iterationsGoal = Random.Range(1, owner.objectiveRepetitionsMax + 1)
                };
                // A stats objective asks for the exercise's strongest stat, from any exercise.
                var stat = new[] { ExersiseType.Cardio, ExersiseType.Torso, ExersiseType.Arms, ExersiseType.Legs }
                    .OrderByDescending(t => VisitorQuestObjectiveLogic.GetStat(exercise, t)).First();
                // About half of visitor objectives become Stats objectives, and only when the
                // strongest stat is above zero. Assistant quests pass false, so they always keep
                // Exercise objectives.
                if (allowStats && Random.value < 0.5f && VisitorQuestObjectiveLogic.GetStat(exercise, stat) > 0)
                {
                    objective.type = VisitorQuestType.Stats;
                    objective.exerciseType = stat;
                }
                state.objectives.Add(objective);
            }

            // Removes the person's old quest from both collections first, so a person never holds
            // two quests. This call also saves.
            RemoveQuest(GetVisitorQuest(personId));
            states.Add(state);
            var quest = new VisitorQuestLogic(state, this);
            quests[personId] = quest;
            // Saves again so the new state is stored as well.
            owner.Save();
            return quest;
        }
    }
}
