using System;

namespace Data.Assistants
{
    /// <summary>
    /// An assistant's current work with clients and the reward it has gathered.
    /// </summary>
    public class AssistantWorkData
    {
        public int rewardCoins;
        public int rewardExperience;
        public int[] clients = new int[0];
        public int trainClientsCount;
        public DateTime workFinishTime;
    }
}
