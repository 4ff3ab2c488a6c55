// Stands in for the Appodeal Unity plugin: its Android ad client, the one AppodealAdsClientFactory
// creates (the game calls no member of it; there is no ad network here).
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Android
{
    public class AndroidAppodealClient : IAppodealAdsClient
    {
    }
}
