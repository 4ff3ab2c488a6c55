namespace Data.BalanceData
{
    /// <summary>
    /// The game balance values of the data tables.
    /// </summary>
    public class Balance
    {
        public StorageBalance.StorageBalanceData Storage = new StorageBalance.StorageBalanceData();
        public CharactersBalance Characters = new CharactersBalance();
        public EquipmentBalance Equipment = new EquipmentBalance();
        public AssistantsBalance Assistants = new AssistantsBalance();
        public PricesBalance Prices = new PricesBalance();
    }
}
