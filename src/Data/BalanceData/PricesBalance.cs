namespace Data.BalanceData
{
    public class PricesBalance
    {
        // Coins one fitbuck stands for.
        public int coinsPerFitbuck = 1;
        // Seconds of exercise one fitbuck skips.
        public float skipSecondsPerFitbuck = 1f;
    }
}
