namespace Data.BalanceData
{
    public class AssistantsBalance
    {
        // Experience an assistant gets for each exercise a client finishes.
        public int expRewardForClient;
        // Share of an exercise's coins an assistant earns.
        public float coinsRewardMultiplayer;
        // Seconds between two clients coming in.
        public float clientSpawnDelay;
    }
}
