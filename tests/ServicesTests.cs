/*
 * Checks the platform services the game calls: purchases, achievements, the rate prompt and
 * reminder notifications. Results are read back from the services' classes (declined purchases,
 * reported progress, opened links, scheduled notifications) after clicks or lifecycle events. Rate
 * tests relaunch with saves kept, so the launch countdown carries over from one boot to the next.
 */
using System;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

public class ServicesTests
{
    /// <summary>
    /// The page the Rate button is expected to open.
    /// </summary>
    const string MarketPage = "market://details?id=com.example.cookiegame";

    /// <summary>
    /// A save with the last jungle stage finished, which turns on the rate countdown.
    /// </summary>
    const string Jungle10Finished = "finishedLevels,name,Jungle 10,lessFailedHits,1;";

    // Launches the same phone again; true when the rate prompt opens.
    static bool RelaunchShowsRate()
    {
        Play.Boot(keepSaves: true);
        return Play.Until(() => Play.InState("Main.Rate"), 2f);
    }

    [Fact]
    public void Iap_PurchasesAreDeclinedAndNothingUnlocks()
    {
        Play.Boot();
        Assert.True(Play.Find("Main.Title/Unlock Everything").gameObject.activeSelf);
        Play.Click("Main.Title/Unlock Everything");
        Play.Click("Main.Title/No Ads");
        Play.Click("Main.Title/Restore");

        // Restore adds no declined purchase; only the two buy clicks are declined, in order.
        Assert.Equal(new[] { "UnlockEverything", "NoAds" }, UnityPurchasing.declinedPurchases);
        Assert.True(Play.Find("Main.Title/Unlock Everything").gameObject.activeSelf);
        // Nothing unlocked, so both buy buttons stay shown.
        Assert.True(Play.Find("Main.Title/No Ads").gameObject.activeSelf);
        Assert.True(Play.Find("Main.Title/Seeds").gameObject.activeSelf);
        Play.Click("Main.Title/Shop");
        Play.Frames(0.5f);
        // The gold skin costs 150 seeds in the shop.
        Assert.Equal("150", Play.Text("Main.Shop/Skin Gold/Price"));
    }

    [Fact]
    public void Achievements_ScreenEventProgressAndTheCheckAfterAWin()
    {
        Play.Boot();
        Play.Click("Main.Title/Achievements");
        // The achievements button opens the platform's screen once.
        Assert.Equal(1, PlayGamesPlatform.achievementsUIShown);

        PlayGamesEventsClient.SetEventCount("event_cookies", 25);
        PlayerSaveData.instance.EventToAchievementProgress("ach_cookies", "event_cookies", 10, 20);
        // Trace: (25 − 10) / 20 = 0.75, reported as 75 percent.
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
        // 5 gives (5 − 10) / 20 below zero, clamped to 0; 40 gives 30 / 20 above one, clamped to
        // 100.
        Assert.Equal(percent, PlayGamesPlatform.reportedProgress["ach_cookies"], 3);
    }

    [Fact]
    public void Rate_PromptShowsOnTheThirdLaunchAfterTheLastJungleStage()
    {
        Play.BootWithSave(Jungle10Finished);
        // Trace: the count starts at 3 and drops on each launch, 3 to 2, then 2 to 1, and the
        // prompt opens when it reaches 0 on the third launch.
        Assert.False(Play.Until(() => Play.InState("Main.Rate"), 2f));
        Assert.False(RelaunchShowsRate());
        Assert.True(RelaunchShowsRate());
    }

    [Theory]
    [InlineData("Rate", new[] { MarketPage }, false)]
    [InlineData("Later", new string[0], true)]
    [InlineData("Never", new string[0], false)]
    public void Rate_OnlyLaterAsksAgainThreeLaunchesOn(string button, string[] opened, bool asksAgain)
    {
        // A count of 1 reaches 0 on this boot, so the prompt opens now.
        Play.BootWithSave(Jungle10Finished + "rateStartups,1;");
        Assert.True(Play.Until(() => Play.InState("Main.Rate"), 2f));
        Play.Click("Main.Rate/" + button);
        Assert.True(Play.Until(() => Play.InState("Main.Title"), 2f));
        // Only Rate opens the market page; Later and Never open nothing.
        Assert.Equal(opened, Application.openedURLs);

        Assert.False(RelaunchShowsRate());
        Assert.False(RelaunchShowsRate());
        // After Later the count starts over and the prompt returns on the third relaunch; after
        // Rate or Never it does not come back within three.
        Assert.Equal(asksAgain, RelaunchShowsRate());
    }

    [Fact]
    public void Rate_NoCountdownBeforeTheLastJungleStage()
    {
        Play.BootWithSave("finishedLevels,name,Jungle 1,lessFailedHits,2;rateStartups,1;");
        // With only Jungle 1 finished, a count of 1 opens no prompt.
        Assert.False(Play.Until(() => Play.InState("Main.Rate"), 2f));
    }

    [Fact]
    public void Reminders_ScheduledWhileAwayAndCancelledOnReturn()
    {
        Play.Boot();
        // Leaving the game: focus goes, then the game pauses.
        Engine.ApplicationFocus(false);
        Engine.ApplicationPause(true);
        // Pausing schedules exactly one reminder, due in 48 hours.
        var reminder = (NotificationParams)Assert.Single(NotificationManager.Scheduled);
        Assert.Equal("The boss is hungry!", reminder.Title);
        Assert.Equal("Come back and feed it some cookies.", reminder.Message);
        Assert.Equal(TimeSpan.FromHours(48), reminder.Delay);

        Engine.ApplicationPause(false);
        // Unpausing alone keeps the reminder; regaining focus cancels it.
        Assert.Single(NotificationManager.Scheduled);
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
        Engine.ApplicationPause(true);
        // API level 14 schedules nothing, and 15 schedules one reminder.
        Assert.Equal(scheduled, NotificationManager.Scheduled.Count);
    }
}
