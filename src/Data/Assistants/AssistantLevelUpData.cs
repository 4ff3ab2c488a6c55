namespace Data.Assistants
{
    /// <summary>
    /// What an assistant of one level can do and needs to reach the next level.
    /// </summary>
    public class AssistantLevelUpData
    {
        public int level;
        public int maxCoins;
        public int expToLevelUp;
        public int maxClients;
        public int maxObjectivesToLevelUp;
    }
}
