// Stands in for the Google Play Games plugin for Unity: a nearby endpoint (named by the checkout's
// plugin fragments; no member is used).
namespace GooglePlayGames.BasicApi.Nearby
{
    public struct EndpointDetails
    {
    }
}
