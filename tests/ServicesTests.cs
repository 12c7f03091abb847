using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
    const string MarketPage = "market://details?id=com.example.cookiegame";

    // Launches on a phone whose cloud save holds the given text, with the rate countdown at
    // startups before the save loads.
    static void BootWithRateCountdown(string save, int startups)
    {
        bool set = false;
        Play.BootWithSave(save, frame => {
            PlayerSaveData data = UnityEngine.Object.FindObjectsOfType<PlayerSaveData>().FirstOrDefault();
            if (set || data == null) return;
            data.rateStartups = startups;
            set = true;
        });
    }

    [Fact]
    public void Iap_PurchasesAreDeclinedAndNothingUnlocks()
    {
        Play.Boot();
        Assert.True(Play.Find("Main.Title/Unlock Everything").gameObject.activeSelf);
        Play.Click("Main.Title/Unlock Everything");
        Play.Click("Main.Title/No Ads");
        Play.Click("Main.Title/Restore");

        Assert.Equal(new[] { "UnlockEverything", "NoAds" }, UnityPurchasing.declinedPurchases);
        Assert.True(Play.Find("Main.Title/Unlock Everything").gameObject.activeSelf);
        Assert.True(Play.Find("Main.Title/No Ads").gameObject.activeSelf);
        Assert.True(Play.Find("Main.Title/Seeds").gameObject.activeSelf);
        Play.Click("Main.Title/Shop");
        Play.Frames(0.5f);
        Assert.Equal("150", Play.Text("Main.Shop/Skin Gold/Price"));
    }

    [Fact]
    public void Achievements_ScreenEventProgressAndTheCheckAfterAWin()
    {
        Play.Boot();
        Play.Click("Main.Title/Achievements");
        Assert.Equal(1, PlayGamesPlatform.achievementsUIShown);

        PlayGamesEventsClient.SetEventCount("event_cookies", 25);
        PlayerSaveData.instance.EventToAchievementProgress("ach_cookies", "event_cookies", 10, 20);
        Assert.Equal(75, PlayGamesPlatform.reportedProgress["ach_cookies"], 3);

        Play.StartStage("Jungle 1");
        Assert.True(Play.WinStage());
        // The results are sent after the achievements check.
        Assert.Contains(Analytics.sent, e => e.Key == "level_finish" && (string)e.Value["Reason"] == "KillBoss");
    }

    [Theory]
    [InlineData(5, 0)]
    [InlineData(40, 100)]
    public void Achievements_EventProgressIsClampedToItsWindow(int count, double percent)
    {
        Play.Boot();
        PlayGamesEventsClient.SetEventCount("event_cookies", (ulong)count);
        PlayerSaveData.instance.EventToAchievementProgress("ach_cookies", "event_cookies", 10, 20);
        Assert.Equal(percent, PlayGamesPlatform.reportedProgress["ach_cookies"], 3);
    }

    [Fact]
    public void Rate_PromptAtTheEndOfTheCountdownOpensTheStorePage()
    {
        BootWithRateCountdown("finishedLevels,name,Jungle 10,lessFailedHits,2;", 1);
        Assert.True(Play.Until(() => Play.InState("Main.Rate"), 2f));

        Play.Click("Main.Rate/Rate");
        Assert.True(Play.Until(() => Play.InState("Main.Title"), 2f));
        Assert.Equal(new[] { MarketPage }, Application.openedURLs);
        Assert.False(PlayerSaveData.instance.isRateEnabled);
    }

    [Theory]
    [InlineData("Later", 3)]
    [InlineData("Never", -1)]
    public void Rate_LaterRestartsTheCountdownNeverStopsIt(string button, int startups)
    {
        BootWithRateCountdown("finishedLevels,name,Jungle 10,lessFailedHits,2;", 1);
        Assert.True(Play.Until(() => Play.InState("Main.Rate"), 2f));
        Play.Click("Main.Rate/" + button);
        Assert.True(Play.Until(() => Play.InState("Main.Title"), 2f));
        Assert.Empty(Application.openedURLs);
        Assert.Equal(startups, PlayerSaveData.instance.rateStartups);
    }

    [Fact]
    public void Rate_NoCountdownBeforeTheLastJungleStage()
    {
        BootWithRateCountdown("finishedLevels,name,Jungle 1,lessFailedHits,2;", 1);
        Play.Frames(1f);
        Assert.True(Play.InState("Main.Title"));
        Assert.Equal(1, PlayerSaveData.instance.rateStartups);
    }

    [Fact]
    public void Reminders_ScheduledOnResumeAndCancelledOnFocus()
    {
        Play.Boot();
        Engine.ApplicationPause(true);
        Assert.Empty(NotificationManager.Scheduled);
        Engine.ApplicationPause(false);

        var reminder = (NotificationParams)Assert.Single(NotificationManager.Scheduled);
        Assert.Equal("The boss is hungry!", reminder.Title);
        Assert.Equal("Come back and feed it some cookies.", reminder.Message);
        Assert.Equal(TimeSpan.FromHours(48), reminder.Delay);

        Engine.ApplicationFocus(true);
        Assert.Empty(NotificationManager.Scheduled);
    }

    [Theory]
    [InlineData("Android OS 4.0 / API-14", 0)]
    [InlineData("Android OS 4.0.3 / API-15", 1)]
    public void Reminders_NeedApiLevel15(string os, int scheduled)
    {
        Play.Boot();
        SystemInfo.operatingSystem = os;
        Engine.ApplicationPause(false);
        Assert.Equal(scheduled, NotificationManager.Scheduled.Count);
    }
}
