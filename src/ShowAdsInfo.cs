/*
 * On Start, preloads a Chartboost interstitial at the default location and a rewarded video at
 * location "Rewarded".
 */
using UnityEngine;
using ChartboostSDK;
using UnityEngine.UI;

public class ShowAdsInfo : MonoBehaviour
{
    public static readonly CBLocation kInterstitial = CBLocation.Default;
    public static readonly CBLocation kRewardedVideo = CBLocation.locationFromName("Rewarded");


    private void Start()
    {
        Chartboost.cacheInterstitial(kInterstitial);
        Chartboost.cacheRewardedVideo(kRewardedVideo);
    }
}
