/*
 * Walks through the menus from title to a running stage and checks what each state shows and
 * allows: the map fading in, the loading screen with input off, the tutorial speech, and walking
 * that follows the camera animator's WalkingEnabled flag.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    static bool Shown(string path)
    {
        return Play.Find(path).gameObject.activeSelf;
    }

    [Fact]
    public void Menus_CanvasesFadeInSpeechShowsAndFeaturesFollowState()
    {
        Play.Boot();
        Play.Click("Main.Title/Play");
        Play.Frames(0.2f);
        CanvasGroup map = Play.Find("Main.Map").GetComponent<CanvasGroup>();
        Assert.False(Shown("Main.Title"));
        Assert.True(Shown("Main.Map"));
        // 0.2 s after Play the map is mid-fade: alpha lies between 0.1 and 0.5, and passes 0.9 a
        // second later.
        Assert.InRange(map.alpha, 0.1f, 0.5f);
        Play.Frames(1f);
        Assert.True(map.alpha > 0.9f);

        Play.Click("Main.Map/Path Graph/Jungle 1");
        Play.Frames(0.5f);
        // Clicks through however many pictures the stage has, waiting up to half a second for
        // loading after each click.
        while (Shown("Story.Vignettes"))
        {
            Play.Click("Story.Vignettes/Next");
            Play.Until(() => Play.InState("Main.Loading"), 0.5f);
        }
        Assert.True(Play.InState("Main.Loading"));
        // While loading, walking is off in the camera animator and the left touch panel is hidden.
        Assert.False(Play.CameraAnimator.GetBool("WalkingEnabled"));
        Assert.False(Shown("Main.Ingame - HUD/LeftTouchPanel"));

        // The tutorial speech appears only once the HUD is up.
        Assert.True(Play.Until(() => Play.InState("Main.Ingame - HUD") && Shown("Main.Ingame - HUD/SpeechPanel"), 10f));
        Assert.Equal("Drag on the left and let go to throw!", Play.Text("Main.Ingame - HUD/SpeechPanel/Text"));
        Assert.True(Shown("Main.Ingame - HUD/LeftTouchPanel") && Shown("Main.Ingame - HUD/RightTouchPanel"));
        Assert.True(Shown("Main.Ingame - HUD/LifeBar"));
        Play.Click("Main.Ingame - HUD/SpeechPanel/Close");
        Assert.False(Shown("Main.Ingame - HUD/SpeechPanel"));

        Play.Frames(1.2f);
        Play.Until(() => !Shown("Main.Ingame - HUD/Hints"), 5f);
        Transform character = GameplayReceiver.instance.character2D.transform;
        float x = character.position.x;
        Play.Walk(1f);
        // One second of walking moves the character more than one unit to the left.
        Assert.True(character.position.x < x - 1f);
        // A state that turns walking off, as SetFeaturesBehaviour would.
        Play.CameraAnimator.SetBool("WalkingEnabled", false);
        x = character.position.x;
        Play.Walk(1f);
        // With WalkingEnabled false the x position stays equal to two decimal places.
        Assert.Equal(x, character.position.x, 2);
    }
}
