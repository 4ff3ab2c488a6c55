/*
 * Daily quest kinds, covering stats, exercises, equipment, other quests, rewards, and video ads.
 */
namespace Data.Quests.DailyQuest
{
    public enum DailyQuestType
    {
        Stats,
        Exercise,
        ExerciseTier,
        ExerciseTotal,
        Equipment,
        VisitorQuest,
        DailyQuest,
        ClaimDailyReward,
        VideoAd
    }
}
