// Stand-in for the ad services: no ad is ever ready or shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isReady() => false;

        public static void Show()
        {
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
    }
}
