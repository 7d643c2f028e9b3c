// Stand-in for the ad network's helper. There is no ad network here: a request prints its zone.
using System;

public static class UnityAdsHelper
{
    public static bool isRewardedAd;

    public static void ShowAd(string zone)
    {
        Console.WriteLine("[Ads] no ad network here; " + (isRewardedAd ? "rewarded " : "") + "ad requested for zone " + zone);
    }
}
