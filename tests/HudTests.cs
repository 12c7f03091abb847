/*
 * Checks the in-game HUD readouts after driving a stage: life and combo after hits and misses,
 * alarm and distance on a timed stage, and the chrono on an untimed one. Text and Shown read a HUD
 * child by its path under the HUD, Text through that child's own Text object.
 */
using System;
using UnityEngine;
using Xunit;

public class HudTests
{
    const string Hud = "Main.Ingame - HUD/";

    static string Text(string part)
    {
        return Play.Text(Hud + part + "/Text");
    }

    static bool Shown(string part)
    {
        return Play.Find(Hud + part).gameObject.activeSelf;
    }

    [Fact]
    public void Hud_LifeAddsTheComboBonusAndAMissResetsTheCombo()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");

        string[] seen = new string[5];
        int i = 0;
        // Trace: hits deal 10 then 20, the miss keeps 30 and drops the combo to x0, and the next
        // two hits deal 10 and 20 again.
        foreach (bool hit in new[] { true, true, false, true, true })
        {
            Play.ThrowAndWait(hit ? (System.Action)Play.ThrowAtBoss : Play.ThrowShort);
            seen[i++] = Text("LifeBar") + " " + Text("Combo");
        }

        // Skin damage 10, plus 10 for each combo step past the first.
        Assert.Equal(new[] { "10/100 x1", "30/100 x2", "30/100 x0", "40/100 x1", "60/100 x2" }, seen);
    }

    [Fact]
    public void Hud_AlarmShowsMinutesAndSecondsLeftAndDistanceTheMetresWalked()
    {
        Play.BootWithSave("finishedLevels,name,Jungle 1,name,Jungle 2;");
        PathGraphNodeInfo stage = Play.Find("Main.Map/Path Graph/Jungle 3").GetComponent<PathGraphNodeInfo>();
        stage.timeToLoose = 150;
        stage.bossSpeed = 0;
        Play.StartStage("Jungle 3");

        // A 150-second limit reads 2:30 on the right; on a timed stage only the alarm and distance
        // are shown.
        Assert.Equal("2:29 / 2:30", Text("Alarm"));
        Assert.Equal("0/8 m", Text("Distance"));
        Assert.False(Shown("Chrono"));
        Assert.False(Shown("Ammo"));

        Play.Walk(1f);
        // One second of walking covers 2 of the 8 metres.
        Assert.Equal("2/8 m", Text("Distance"));
        // From 2:29 the alarm needs 40 s to reach 1:49 and 50 s more to reach 0:59, so each
        // time-out just covers its drop.
        Assert.True(Play.Until(() => Text("Alarm") == "1:49 / 2:30", 40f));
        Assert.True(Play.Until(() => Text("Alarm") == "0:59 / 2:30", 51f));
    }

    [Fact]
    public void Hud_ChronoCountsUpInMinutesWithNoTimeLimit()
    {
        Play.Boot();
        Play.Find("Main.Map/Path Graph/Jungle 1").GetComponent<PathGraphNodeInfo>().bossSpeed = 0;
        Play.StartStage("Jungle 1");
        Assert.False(Shown("Alarm"));
        Assert.False(Shown("Distance"));

        // With no limit the chrono counts up; 1:05 comes within 66 s, and with bossSpeed zeroed
        // the stage is still in play after the wait.
        Assert.True(Play.Until(() => Text("Chrono") == "1:05", 66f));
        Assert.True(Play.InState("Main.Ingame - HUD"));
    }
}
