/*
 * Boots the game while recording the preloader's percentage text on each frame, then checks that
 * the title opens, the preloader is gone and exactly one login event with a session count of 1 was
 * sent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    [Fact]
    public void Boot_ShowsThePercentageAndOpensTheTitleAfterSignIn()
    {
        List<string> shown = new List<string>();
        Play.Boot(false, frame => {
            Preloader preloader = Object.FindObjectsOfType<Preloader>().FirstOrDefault();
            // Keeps each distinct percentage once, and only while a Preloader still exists.
            if (preloader != null && !shown.Contains(preloader.textPercent.text)) shown.Add(preloader.textPercent.text);
        });

        Assert.Contains("90%", shown);
        Assert.True(Play.InState("Main.Title"));
        Assert.Empty(Object.FindObjectsOfType<Preloader>());
        var login = Analytics.sent.Single(e => e.Key == "login_event");
        Assert.Equal(1, login.Value["session_count"]);
    }
}
