/*
 * Holds the player's level, starting at 1, and two currency counts starting at zero.
 */
namespace Data.PlayerProfile
{
    public class PlayerProfileData
    {
        public int level = 1;
        public int coins;
        public int fitBucks;
    }
}
