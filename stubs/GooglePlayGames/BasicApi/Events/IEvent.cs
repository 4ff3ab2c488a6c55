// Stands in for the Google Play Games plugin for Unity: a game event (named by the checkout's
// plugin fragments; no member is used).
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}
