/*
 * Checks the sound and cheat settings in the running game. Each test boots through Play, makes the
 * same calls a volume slider or cheat button would, and then reads back three things: the mixer's
 * decibels, the stages shown on the map, and the saved text. The helpers look objects up in the
 * loaded scene, so each test boots before it uses them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Reads the exposed "SFX Volume" mixer parameter from the scene's AudioSettings; Single throws
    /// if there are none or several.
    /// </summary>
    static float SfxVolume()
    {
        float db;
        Object.FindObjectsOfType<AudioSettings>().Single().audioMixer.GetFloat("SFX Volume", out db);
        return db;
    }

    static string[] ShownStages()
    {
        // Passing false skips inactive nodes, so hidden stages are left out; names come back in
        // hierarchy order, which the array asserts depend on.
        return Play.Find("Main.Map/Path Graph").GetComponentsInChildren<PathGraphNodeInfo>(false).Select(n => n.name).ToArray();
    }

    [Fact]
    public void Sound_VolumeSetsDecibelsWithPreviewAndEffectsPlay()
    {
        Play.Boot();
        // The call a volume slider makes.
        AudioSettings settings = Object.FindObjectsOfType<AudioSettings>().Single();
        settings.SetFloat(0.5f);

        // 0.5 linear gives 20·log10(0.5) ≈ -6.02 dB, compared to two decimal places.
        Assert.Equal(-6.02f, SfxVolume(), 2);
        Assert.True(settings.AudioSource.isPlaying);

        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        Play.Click("Main.Map/Path Graph/Jungle 1");
        Assert.True(Play.Find("Main.Map/Path Graph").GetComponent<AudioSource>().isPlaying);
    }

    /// <summary>
    /// 20·log10(0.00001) would be -100, so the cases with 0 and 0.00001 expect the mapping to stop
    /// at -80 rather than follow the logarithm down.
    /// </summary>
    [Theory]
    [InlineData(1f, 0f)]
    [InlineData(0.5f, -6.02f)]
    [InlineData(0f, -80f)]
    [InlineData(0.00001f, -80f)]
    public void Sound_SliderMapsToDecibels(float linear, float db)
    {
        Play.Boot();
        Object.FindObjectsOfType<AudioSettings>().Single().SetFloat(linear);
        Assert.Equal(db, SfxVolume(), 2);
    }

    [Fact]
    public void Cheats_UnlockAndMoneyAreNotSavedUntilResetProgress()
    {
        Play.Boot();
        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        // A default save shows only the starting stage.
        Assert.Equal(new[] { "Jungle 1" }, ShownStages());

        // No cheat menu in the scene: the methods a cheat button would call.
        PlayerSaveData.instance.UnlockAllLevelsCheat();
        PlayerSaveData.instance.AddMoneyCheat();
        PlayerSaveData.instance.SaveGame();
        Play.Frames(0.1f);
        // The cheats change the live map and seed count at once, yet the saved text still lacks
        // the cheated 1000 even after SaveGame.
        Assert.Equal(new[] { "Jungle 1", "Jungle 2", "Jungle 3" }, ShownStages());
        Assert.Equal("1000", Play.Text("Main.Title/Seeds"));
        Assert.DoesNotContain("1000", Play.SavedText());

        // Resetting writes an empty finished list and zero currency back into the save.
        PlayerSaveData.instance.ResetProgress();
        PlayerSaveData.instance.ResetPurchases();
        Play.Frames(0.1f);
        Assert.Equal(new[] { "Jungle 1" }, ShownStages());
        Assert.Equal("0", Play.Text("Main.Title/Seeds"));
        Assert.Contains("finishedLevels;", Play.SavedText());
        Assert.Contains("softCurrency,0;", Play.SavedText());
    }

    [Theory]
    [InlineData("", new[] { "Jungle 1" })]
    [InlineData("Jungle 1", new[] { "Jungle 1", "Jungle 2" })]
    [InlineData("Jungle 3", new[] { "Jungle 1", "Jungle 3" })]
    public void Map_ShowsStartFinishedAndNextToFinished(string finished, string[] shown)
    {
        // An empty name becomes an empty finishedLevels record, otherwise a one-entry list;
        // finishing only Jungle 3 leaves Jungle 2 hidden.
        Play.BootWithSave(finished == "" ? "finishedLevels;" : "finishedLevels,name," + finished + ";");
        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);

        Assert.Equal(shown, ShownStages());
    }
}
