// Stands in for the Google Play Games plugin for Unity (native line): the platform configuration
// (named by the checkout's plugin fragments; no member is used).
namespace GooglePlayGames.Native.PInvoke
{
    internal class PlatformConfiguration
    {
    }
}
