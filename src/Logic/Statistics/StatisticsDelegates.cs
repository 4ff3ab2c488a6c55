/*
 * Callback signatures for statistics updates: a completed quest type, a stat gain with its amount,
 * and an exercise finished on equipment.
 */
using Data;
using Data.Quests;
using Logic.Estate;

namespace Logic.Statistics
{
    public delegate void OnStatisticsUpdated_QuestCompleted(QuestType questType);
    public delegate void OnStatisticsUpdated_StatsUp(ExersiseType type, int value);
    public delegate void OnStatisticsUpdated_EndExercise(Equipment equipment, Exercise exercise);
}
