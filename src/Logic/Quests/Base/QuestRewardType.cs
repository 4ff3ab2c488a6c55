namespace Logic.Quests.Base
{
    /// <summary>
    /// What a visitor becomes once its quest is claimed: a juice-bar client or an athlete.
    /// </summary>
    public enum QuestRewardType
    {
        BecameJuicer,
        BecameSportsmen
    }
}
