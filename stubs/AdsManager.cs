// Stand-in for the ad service: it shows no ad, and says on the screen output where an interstitial
// would show.
using UnityEngine;

public static class AdsManager
{
    public static void Init()
    {
    }

    public static void ShowInterstitial()
    {
        Engine.Say("Ad: an interstitial would show here.");
    }
}
