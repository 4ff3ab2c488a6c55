namespace Data.Quests
{
    /// <summary>
    /// New is zero, so a default stage means the quest has not been taken.
    /// </summary>
    public enum QuestStage
    {
        New,		// quest is not taken
        InProgress, // visitor does the quest
        Completed,  // visitor repor the quest result
    }
}
