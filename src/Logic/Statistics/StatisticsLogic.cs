/*
 * Records gameplay statistics and announces each change through its own events. The constructor
 * subscribes to the global exercise-ended event, and OnDestroy removes that subscription.
 * OnDestroy must be called when the instance is dropped, or the static event keeps calling it and
 * holding it. When a visitor finishes an exercise, the exercise is stored and
 * OnStatisticsUpdated_EndExercise fires. Then OnStatsUp runs once for each body stat the exercise
 * raises. Quest completions come in from outside through OnQuestCompleted.
 */
using Core.EventSystem;
using Data;
using Logic.Estate;
using Logic.Persons;
using Logic.Persons.Events;
using UnityEngine;

namespace Logic.Statistics
{
    public class StatisticsLogic
    {
        public event OnStatisticsUpdated_QuestCompleted OnStatisticsUpdated_QuestCompleted;
        public event OnStatisticsUpdated_StatsUp OnStatisticsUpdated_StatsUp;
        public event OnStatisticsUpdated_EndExercise OnStatisticsUpdated_EndExercise;
        Data.StatisticsData data = new Data.StatisticsData();

        public StatisticsLogic()
        {
            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>
                .Event += OnCharacterEndedExerciseEvent;
        }

        public void OnDestroy()
        {
            StaticEvent<CharacterEndedExerciseEvent.Delegate, Person, Equipment, Exercise, bool>
                .Event -= OnCharacterEndedExerciseEvent;                
        }

        public void OnQuestCompleted(Data.Quests.QuestType questType)
        {
            data.quests.Add(questType);
            // The quest is recorded before listeners, if any, hear of it.
            OnStatisticsUpdated_QuestCompleted?.Invoke(questType);
        }

        public void OnStatsUp(ExersiseType type, int value)
        {
            data.stats.Add(type, value);
            OnStatisticsUpdated_StatsUp?.Invoke(type, value);
        }

        void OnCharacterEndedExerciseEvent(Person person, Equipment equipment, Exercise exercise, bool skipped)
        {
            // Only visitors are counted; any other kind of person ends here without anything being
            // recorded.
            if (!(person is PersonVisitor))
                return;

            // The record below needs both values. If either is missing, the log names which one is
            // null and the event is dropped.
            if (equipment == null || exercise == null)
            {
                Debug.LogErrorFormat("Statistics:OnPersonEndExercise : {0} {1}", 
                    equipment != null ? "" : "equipment is NULL", 
                    exercise != null ? "" : "exercise is NULL");
                return;
            }

            data.exercises.Add(exercise.id, equipment.data.estateType.id, exercise.tier);
            OnStatisticsUpdated_EndExercise?.Invoke(equipment, exercise);

            // Stats with a zero or negative gain are skipped. For example, arms 2 and legs 0
            // records and announces only Arms with 2.
            if (exercise.stats.arms > 0) OnStatsUp(ExersiseType.Arms, exercise.stats.arms);
            if (exercise.stats.legs > 0) OnStatsUp(ExersiseType.Legs, exercise.stats.legs);
            if (exercise.stats.cardio > 0) OnStatsUp(ExersiseType.Cardio, exercise.stats.cardio);
            if (exercise.stats.torso > 0) OnStatsUp(ExersiseType.Torso, exercise.stats.torso);
        }
    }
}
