// Stands in for the Google Play Games plugin for Unity: player statistics (named by the checkout's
// plugin fragments; no member is used).
namespace GooglePlayGames.BasicApi
{
    public class PlayerStats
    {
    }
}
