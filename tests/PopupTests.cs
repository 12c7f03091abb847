/*
 * Checks the pause menu and the win and loss popups: retrying, surrendering, leaving for the map
 * or title, and paying seeds to go on. Tests detect a reloaded stage by comparing
 * GameplayReceiver.instance with the one saved before, and an unloaded stage by finding no
 * GameplayReceiver left. Analytics.sent and the saved text confirm what was reported and stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class PopupTests
{
    [Fact]
    public void PauseMenu_RetryRestartsTheStage()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        // Kept so that a new instance later proves the stage was loaded again.
        GameplayReceiver first = GameplayReceiver.instance;

        Play.Click("Main.Ingame - HUD/Pause");
        Play.Frames(0.2f);
        Assert.True(Play.InState("Pause.Paused"));
        Play.Click("Pause.Paused/Retry");
        Play.Frames(0.2f);
        // Retry unpauses before the stage reloads.
        Assert.True(Play.InState("Pause.Unpaused"));

        Assert.True(Play.Until(() => GameplayReceiver.instance != first && Play.InState("Main.Ingame - HUD"), 10f));
        // Exactly one receiver, so the old stage was unloaded, not kept beside the new one.
        Assert.Single(Object.FindObjectsOfType<GameplayReceiver>());
        Assert.Contains(Analytics.sent, e => e.Key == "level_finish" && (string)e.Value["Reason"] == "Retry");
    }

    [Fact]
    public void PauseMenu_SurrenderUnloadsTheStageToTheTitle()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        Play.Click("Main.Ingame - HUD/Pause");
        Play.Frames(0.2f);
        Play.Click("Pause.Paused/Surrender");

        Assert.True(Play.Until(() => Play.InState("Main.Title"), 6f));
        Assert.Empty(Object.FindObjectsOfType<GameplayReceiver>());
        // A surrender must never be reported as a win.
        Assert.DoesNotContain(Analytics.sent, e => e.Key == "game_result" && (string)e.Value["status"] == "win");
    }

    [Fact]
    public void EndPopup_SeedsCountUpThenNextStagePlaysStageTwo()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        Assert.True(Play.WinStage());
        // The 100 earned seeds count over into the total: +100 and 0 at first, +0 and 100 at the
        // end.
        Assert.Equal("+100", Play.Text("Main.Win/Seeds/Earned"));
        Assert.Equal("0", Play.Text("Main.Win/Seeds/Total"));
        Assert.True(Play.Until(() => Play.Text("Main.Win/Seeds/Earned") == "+0", 10f));
        Assert.Equal("100", Play.Text("Main.Win/Seeds/Total"));

        Play.Click("Main.Win/Next Stage");
        Assert.True(Play.Until(() => Play.InState("Main.Ingame - HUD") && LevelSelectionLoader.instance.nodeInfo.name == "Jungle 2", 10f));
        Play.Frames(0.5f);
        // Stage two starts with 6 cookies of ammo.
        Assert.Equal("6", Play.Text("Main.Ingame - HUD/Ammo/Text"));
        Assert.Single(Object.FindObjectsOfType<GameplayReceiver>());
    }

    [Theory]
    [InlineData("Map", "Main.Map", false)]
    [InlineData("Main Menu", "Main.Title", true)]
    public void EndPopup_LeavesTheStageFor(string button, string state, bool closingPicture)
    {
        Play.Boot();
        PathGraphNodeInfo stage = Play.Find("Main.Map/Path Graph/Jungle 1").GetComponent<PathGraphNodeInfo>();
        // Giving the stage one closing picture makes leaving pass through the story pictures
        // first, which the test clicks through.
        if (closingPicture) stage.vignettesEnd = stage.vignettesStart.Take(1).ToArray();
        Play.StartStage("Jungle 1");
        Assert.True(Play.WinStage());
        Play.Click("Main.Win/" + button);
        if (closingPicture)
        {
            Play.Frames(0.5f);
            Play.Click("Story.Vignettes/Next");
        }
        Assert.True(Play.Until(() => Play.InState(state), 6f));
        Assert.Empty(Object.FindObjectsOfType<GameplayReceiver>());
        if (state == "Main.Map")
        {
            Play.Frames(0.5f);
            // Winning Jungle 1 shows Jungle 2 on the map.
            Assert.True(Play.Find("Main.Map/Path Graph/Jungle 2").gameObject.activeSelf);
        }
    }

    [Fact]
    public void EndPopup_RetryPlaysTheSameStageAgain()
    {
        Play.Boot();
        Assert.True(Play.LoseStage("Jungle 1"));
        GameplayReceiver first = GameplayReceiver.instance;
        Play.Click("Main.Lost/Retry");
        Assert.True(Play.Until(() => GameplayReceiver.instance != first && Play.InState("Main.Ingame - HUD"), 10f));
        // Retry after a loss reloads the same stage.
        Assert.Equal("Jungle 1", LevelSelectionLoader.instance.nodeInfo.name);
    }

    [Fact]
    public void EndPopup_PayingSeedsGoesOnWithTheGame()
    {
        Play.BootWithSave("softCurrency,25;");
        Assert.True(Play.LoseStage("Jungle 1"));
        // Trace: 25 saved seeds, paying takes 10 and leaves 15, which is saved at once.
        Assert.Equal("25", Play.Text("Main.Lost/Total"));

        Play.Click("Main.Lost/Pay Seeds");
        Assert.True(Play.Until(() => Play.InState("Main.Ingame - HUD"), 2f));
        Assert.Equal(15, PlayerSaveData.instance.currency);
        Assert.Contains("softCurrency,15;", Play.SavedText());
        Assert.Equal("1", Play.Text("Main.Ingame - HUD/Ammo/Text"));
        Play.ThrowAtBoss();
        Play.Frames(1.5f);
        // Paying goes on with one cookie, and one hit brings the boss to 10/100.
        Assert.Equal("10/100", Play.Text("Main.Ingame - HUD/LifeBar/Text"));
    }

    [Fact]
    public void EndPopup_PayingIsOffWithoutEnoughSeeds()
    {
        Play.Boot();
        Assert.True(Play.LoseStage("Jungle 1"));
        // A fresh save has no seeds, so Pay Seeds is off.
        Assert.False(Play.Find("Main.Lost/Pay Seeds").GetComponent<UnityEngine.UI.Button>().interactable);
    }
}
