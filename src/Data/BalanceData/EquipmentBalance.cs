namespace Data.BalanceData
{
    public class EquipmentBalance
    {
        // Seconds left below which an exercise can be skipped for free.
        public float exerciseFreeSkipTime;
    }
}
