// Stands in for the Google Play Games plugin for Unity: how a native screen closed.
namespace GooglePlayGames.BasicApi
{
    public enum UIStatus
    {
        Valid = 1
    }
}
