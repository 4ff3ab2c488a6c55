namespace Logic.Quests.Base
{
    /// <summary>
    /// Reward of a quest: the coins paid on claim and what the visitor becomes afterwards.
    /// </summary>
    public class QuestReward
    {
        public QuestRewardType rewardType;
        public int coins;
    }
}
