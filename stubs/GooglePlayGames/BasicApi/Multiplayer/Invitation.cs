// Stands in for the Google Play Games plugin for Unity: a multiplayer invitation (named by the
// checkout's plugin fragments; no member is used).
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Invitation
    {
    }
}
