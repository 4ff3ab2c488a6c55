/*
 * Top-level quest categories: visitor, daily, sport, assistant, and juice.
 */
namespace Data.Quests
{
    public enum QuestType
    {
        Visitor,
        Daily,
        Sport,
        Assistant,
        Juice
    }
}
