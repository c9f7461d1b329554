// Stands in for the ad SDK's ADManager (interstitial, native, native-icon and banner ads).
// Shows nothing: each call prints "ad <what> <placement>", or "ad <what>" when it has no placement.
using UnityEngine;

public class ADManager
{
    public static readonly ADManager instance = new ADManager();

    public void ShowInterstitialVideoAd(string placement)
    {
        Engine.Log("ad interstitial " + placement);
    }

    public void ShowNativeAd2(string placement, Rect rect)
    {
        Engine.Log("ad native " + placement);
    }

    public void HideNativeAd()
    {
        Engine.Log("ad hidenative");
    }

    public void ShowNativeIconAD(Rect rect)
    {
        Engine.Log("ad nativeicon");
    }

    public void HideNativeIconAD()
    {
        Engine.Log("ad hidenativeicon");
    }

    public void Showbanner()
    {
        Engine.Log("ad banner");
    }
}
