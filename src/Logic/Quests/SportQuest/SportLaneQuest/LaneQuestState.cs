/*
 * Names the three states a sport lane quest can be in.
 */
namespace Logic.Quests.SportQuest.SportLaneQuest
{
    public enum LaneQuestState
    {
        Tutorial,
        ProgressAccumulation,
        WaitForNewQuests
    }
}
