// Stands in for the AdMob SDK's AdmobManager. Shows nothing: an interstitial prints "ad interstitial".
using UnityEngine;

public class AdmobManager
{
    public static readonly AdmobManager instance = new AdmobManager();

    public void PlayInterstitial()
    {
        Engine.Log("ad interstitial");
    }
}
