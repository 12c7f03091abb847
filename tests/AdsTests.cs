/*
 * Drives the game through Play to check the ads flow: the Lost popup's video and map buttons, the
 * interstitial on leaving a stage, and the next request to the network after each ad. Tests count
 * shown ads by adding handlers to Chartboost's display events before the stage is lost. They make
 * the network empty by setting Chartboost.noFill from Boot's frame callback.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Waits 0.2 s of frames after Pause so the pause menu is up before Surrender is clicked.
    /// </summary>
    static void Surrender()
    {
        Play.Click("Main.Ingame - HUD/Pause");
        Play.Frames(0.2f);
        Play.Click("Pause.Paused/Surrender");
    }

    [Fact]
    public void Ads_LeavingAStageShowsAnInterstitialAndAWatchedVideoGoesOn()
    {
        Play.Boot();
        int interstitials = 0, videos = 0;
        Chartboost.didDisplayInterstitial += l => interstitials++;
        Chartboost.didDisplayRewardedVideo += l => videos++;

        Assert.True(Play.LoseStage("Jungle 1"));
        Assert.True(Play.Find("Main.Lost/Watch Video").GetComponent<Button>().interactable);
        Play.Click("Main.Lost/Watch Video");
        Assert.True(Play.Until(() => Play.InState("Main.Ingame - HUD"), 3f));
        Assert.Equal(1, videos);
        // Watching the video goes on with the same stage at one cookie of ammo, and the listener
        // volume reads 1.
        Assert.Equal("1", Play.Text("Main.Ingame - HUD/Ammo/Text"));
        Assert.Equal(1f, AudioListener.volume);

        Surrender();
        Assert.True(Play.Until(() => Play.InState("Main.Title"), 6f));
        // Only leaving the stage showed an interstitial; the video earlier counted only as a
        // rewarded video.
        Assert.Equal(1, interstitials);
        // The ad network is asked again after each ad, so the next one is ready.
        Assert.True(Chartboost.hasInterstitial(ShowAdsInfo.kInterstitial));
        Assert.True(Chartboost.hasRewardedVideo(ShowAdsInfo.kRewardedVideo));
    }

    [Fact]
    public void Ads_WithNoAdReadyTheVideoIsOffAndLeavingStillReachesTheMap()
    {
        // The frame callback sets noFill during boot, so the network has no ad when the stage is
        // lost.
        Play.Boot(false, frame => Chartboost.noFill = true);
        int shown = 0;
        Chartboost.didDisplayInterstitial += l => shown++;

        Assert.True(Play.LoseStage("Jungle 1"));
        Assert.False(Play.Find("Main.Lost/Watch Video").GetComponent<Button>().interactable);
        Play.Click("Main.Lost/Map");
        Assert.True(Play.Until(() => Play.InState("Main.Map"), 6f));
        Assert.Equal(0, shown);
        // No GameplayReceiver is left, so the stage was unloaded even though no interstitial
        // played.
        Assert.Empty(Object.FindObjectsOfType<GameplayReceiver>());
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void Ads_AVideoThatCannotShowLeavesTheStage()
    {
        Play.Boot(false, frame => Chartboost.noFill = true);
        Assert.True(Play.LoseStage("Jungle 1"));
        // The tap that asks for a video comes just as the network has none to show.
        Play.Find("Main.Lost").GetComponent<IngameClosePopup>().Continue_Video();

        // Continue_Video was called directly because the button is not interactable here; with no
        // video the popup leaves to the title.
        Assert.True(Play.Until(() => Play.InState("Main.Title"), 6f));
        Assert.Empty(Object.FindObjectsOfType<GameplayReceiver>());
        Play.StartStage("Jungle 1");
        // A new start gives exactly one receiver, so the failed video left no stage behind.
        Assert.Single(Object.FindObjectsOfType<GameplayReceiver>());
    }

    [Fact]
    public void Ads_TheAdsScreenStopsAnsweringTheAdNetworkOnceDestroyed()
    {
        Play.Boot();
        Assert.True(Play.LoseStage("Jungle 1"));
        Play.Click("Main.Lost/Map");
        Assert.True(Play.Until(() => Play.InState("Main.Map"), 6f));

        Object.Destroy(Play.Find("Main.Ads").gameObject);
        // One frame is stepped after Destroy so the ads screen is gone before the network shows an
        // ad.
        Play.Frames(Play.FrameTime);
        Chartboost.showInterstitial(ShowAdsInfo.kInterstitial);
        // Only the ads screen asks the network again after an ad.
        Assert.False(Chartboost.hasInterstitial(ShowAdsInfo.kInterstitial));
    }
}
