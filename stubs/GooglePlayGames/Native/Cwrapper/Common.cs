// Stands in for the Google Play Games plugin for Unity (native C wrapper): named by an alias in the
// checkout's plugin fragments; no member is used.
namespace GooglePlayGames.Native.Cwrapper
{
    internal static class Common
    {
    }
}
