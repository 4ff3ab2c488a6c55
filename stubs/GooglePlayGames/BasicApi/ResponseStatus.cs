// Stands in for the Google Play Games plugin for Unity: status of an events request (named by the
// checkout's plugin fragments; no value is used).
namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
    }
}
