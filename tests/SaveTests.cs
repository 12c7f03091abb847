/*
 * Checks how the save text is read at boot, rewritten and merged with new results after a win.
 * BootWithSave starts from a given save text, and SavedText returns what the game wrote back, so
 * tests compare rows as text. The malformed rows show which bad values fall back to defaults.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
    static void WinJungle1WithThreeHits()
    {
        // Life 60 is won in three hits, as combo damage adds 10, 20 and 30.
        Play.Find("Main.Map/Path Graph/Jungle 1").GetComponent<PathGraphNodeInfo>().enemyLife = 60;
        Play.StartStage("Jungle 1");
        for (int i = 0; i < 3; i++)
            Play.ThrowAndWait(Play.ThrowAtBoss);
        Assert.True(Play.Until(() => Play.InState("Main.Win"), 6f));
    }

    [Fact]
    public void CloudSave_ProgressIsReadAtStartAndWrittenBackInTheSameText()
    {
        string progress = "finishedLevels,name,Jungle 1,bestTime,12.5,totalShots,5,lessFailedHits,1,lessDistanceWalked,2,maxCombo,3," +
                          "name,Jungle 10,bestTime,40,totalShots,9,lessFailedHits,0,lessDistanceWalked,0,maxCombo,2;" +
                          "cookieCharge,2;";
        string rest = "lastPlayedLevel,Jungle 1;softCurrency,250;currentSelectedSkin,Gold;,isFirstTimeCookie,False;boughtItemIds,Gold;";
        // The odd row beginning with a comma is written back unchanged as well.
        Play.BootWithSave("version,1.0.0;" + progress + "rateStartups,2;" + rest);

        Assert.Equal("250", Play.Text("Main.Title/Seeds"));
        // Jungle 10 is finished, so the rate prompt counts down on load and the save is rewritten.
        Assert.Equal("version,1.0.3;" + progress + "rateStartups,1;" + rest, Play.SavedText());
        // The load lock is gone once the save has been read.
        Assert.False(Play.Find("Main.Title/Load Lock").gameObject.activeSelf);
    }

    [Fact]
    public void Win_SavesTheBestComboOfTheRun()
    {
        Play.Boot();
        WinJungle1WithThreeHits();

        // Three hits with no misses or walking, and the combo reached 3.
        Assert.Contains(",totalShots,3,lessFailedHits,0,lessDistanceWalked,0,maxCombo,3;", Play.SavedText());
        Assert.Contains("softCurrency,100;", Play.SavedText());
    }

    [Fact]
    public void Win_KeepsTheBetterOfTheSavedAndTheNewResults()
    {
        Play.BootWithSave("finishedLevels,name,Jungle 1,bestTime,2.5,totalShots,9,lessFailedHits,4,lessDistanceWalked,0,maxCombo,7;softCurrency,10;");
        WinJungle1WithThreeHits();

        // Per field the better value wins: bestTime 2.5 and maxCombo 7 are kept, while totalShots
        // 3 and lessFailedHits 0 replace 9 and 4.
        Assert.Contains("finishedLevels,name,Jungle 1,bestTime,2.5,totalShots,3,lessFailedHits,0,lessDistanceWalked,0,maxCombo,7;", Play.SavedText());
        Assert.Contains("softCurrency,110;", Play.SavedText());
        // Seeds add up to 10 + 100 = 110, and Jungle 1 is still one entry, not two.
        Assert.Single(PlayerSaveData.instance.finishedLevels);
    }

    [Theory]
    [InlineData("softCurrency,lots;cookieCharge,x;rateStartups,x;isFirstTimeCookie,maybe;", "0", true, 0)]
    [InlineData(";;lastPlayedLevel;softCurrency,40;;,isFirstTimeCookie,False;boughtItemIds;", "40", false, 0)]
    [InlineData("version;finishedLevels,name,Jungle 2,stars,3;softCurrency,7;isFirstTimeCookie,False", "7", false, 1)]
    public void LoadData_MalformedRowsFallBackToDefaults(string saved, string seeds, bool firstCookie, int finished)
    {
        // Rows: non-numeric values give 0 seeds and the default true cookie flag; empty rows and
        // keys with no value are skipped; an unknown stars field still counts Jungle 2, and a last
        // row with no semicolon is read.
        Play.BootWithSave(saved);

        Assert.Equal(seeds, Play.Text("Main.Title/Seeds"));
        Assert.Equal(firstCookie, PlayerSaveData.instance.isFirstTimeCookie);
        Assert.Equal(finished, PlayerSaveData.instance.finishedLevels.Count);
        // rateStartups falls back to 3 in every row.
        Assert.Equal(3, PlayerSaveData.instance.rateStartups);
        Assert.False(Play.Find("Main.Title/Load Lock").gameObject.activeSelf);
    }
}
