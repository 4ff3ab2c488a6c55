// Stands in for the Appodeal Unity plugin: the platform ad client interface that
// AppodealAdsClientFactory returns (the game calls no member of it).
namespace AppodealAds.Unity.Common
{
    public interface IAppodealAdsClient
    {
    }
}
