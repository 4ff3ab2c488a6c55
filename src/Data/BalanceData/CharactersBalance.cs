/*
 * Holds the characters' movement balance, created up front so it is never null.
 */
namespace Data.BalanceData
{
    public class CharactersBalance
    {
        public MovementBalance Movement = new MovementBalance();
    }
}
