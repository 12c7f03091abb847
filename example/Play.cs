using System;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's and the player's part: runs frames, presses buttons and drags on the screen.
/// </summary>
public static class Play
{
    public const float FrameTime = 1f / 30f;

    /// <summary>
    /// Starts the game from the preloader, as the phone would (keepSaves: the same phone again).
    /// </summary>
    public static void Boot(bool keepSaves = false, Action<int> onFrame = null)
    {
        Engine.Reset(keepSaves);
        Scenes.Register();
        SceneManager.LoadSceneAsync(Scenes.Preloader);
        Until(() => { if (onFrame != null) onFrame(0); return InState("Main.Title"); }, 30f);
        Frames(0.5f);
    }

    /// <summary>
    /// The cloud saved game's name, as PlayerSaveData keeps it.
    /// </summary>
    public static readonly string SaveFile = (string)typeof(PlayerSaveData)
        .GetField("saveGameFileName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    /// <summary>
    /// Starts the game on a new phone whose cloud save already holds the text, as an earlier
    /// session elsewhere would have left it.
    /// </summary>
    public static void BootWithSave(string text)
    {
        Engine.Reset();
        PlayGamesSavedGameClient.WriteSaved(SaveFile, Encoding.ASCII.GetBytes(text), TimeSpan.Zero);
        Boot(true);
    }

    /// <summary>
    /// The saved game's text; empty when nothing was saved.
    /// </summary>
    public static string SavedText()
    {
        byte[] saved = PlayGamesSavedGameClient.ReadSaved(SaveFile);
        return saved == null ? string.Empty : Encoding.ASCII.GetString(saved);
    }

    public static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
            Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Runs frames until done holds, for at most the given seconds; false when it never held.
    /// </summary>
    public static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds; t += FrameTime)
        {
            if (done()) return true;
            Engine.Frame(FrameTime);
        }
        return done();
    }

    public static Animator CameraAnimator
    {
        get { return Camera.main.GetComponent<Animator>(); }
    }

    /// <summary>
    /// True while the camera animator is in the state, given as "Layer.State".
    /// </summary>
    public static bool InState(string fullName)
    {
        return Camera.main != null && CameraAnimator.GetCurrentAnimatorStateInfo(LayerOf(fullName)).IsName(fullName);
    }

    static int LayerOf(string fullName)
    {
        string layer = fullName.Substring(0, fullName.IndexOf('.'));
        return layer == "Pause" ? 1 : layer == "Tutorial" ? 2 : 0;
    }

    /// <summary>
    /// The object at a path under the camera, e.g. "Main.Title/Play".
    /// </summary>
    public static Transform Find(string path)
    {
        return Camera.main.transform.Find(path);
    }

    /// <summary>
    /// Presses a button under the camera, then lets a frame pass.
    /// </summary>
    public static void Click(string path)
    {
        Transform button = Find(path);
        if (button == null || !button.gameObject.activeInHierarchy || !button.GetComponent<Button>().interactable)
            throw new InvalidOperationException("No button to press at " + path);
        button.GetComponent<Button>().onClick.Invoke();
        Frames(FrameTime);
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Picks a stage on the map, steps through its opening pictures and waits until play begins.
    /// </summary>
    public static void StartStage(string stage)
    {
        if (!InState("Main.Map")) Click("Main.Title/Play");
        Until(() => InState("Main.Map"), 2f);
        Frames(0.5f);
        Click("Main.Map/Path Graph/" + stage);
        Frames(0.5f);
        while (Find("Story.Vignettes").gameObject.activeSelf)
        {
            Click("Story.Vignettes/Next");
            Frames(0.5f);
        }
        if (!Until(() => InState("Main.Ingame - HUD") && GameplayReceiver.instance != null, 10f))
            throw new InvalidOperationException("The stage did not start");
        // The hints pause the game for a moment after the first second.
        Frames(1.2f);
        Until(() => !Find("Main.Ingame - HUD/Hints").gameObject.activeSelf, 5f);
        if (Find("Main.Ingame - HUD/SpeechPanel").gameObject.activeSelf)
            Click("Main.Ingame - HUD/SpeechPanel/Close");
    }

    /// <summary>
    /// One finger on the left half of the screen, dragged by (dx, dy) pixels and let go: a throw.
    /// </summary>
    public static void Throw(float dx, float dy)
    {
        Vector2 start = new Vector2(Screen.width * 0.25f, Screen.height * 0.5f);
        Touch(new Touch(1, start, TouchPhase.Began));
        for (int i = 1; i <= 5; i++)
            Touch(new Touch(1, start + new Vector2(dx, dy) * (i / 5f), TouchPhase.Moved));
        Touch(new Touch(1, start + new Vector2(dx, dy), TouchPhase.Ended));
        Input.SetTouches();
    }

    /// <summary>
    /// A throw that lands on the boss.
    /// </summary>
    public static void ThrowAtBoss()
    {
        Throw(-120, -40);
    }

    /// <summary>
    /// A throw that falls short, onto the ground.
    /// </summary>
    public static void ThrowShort()
    {
        Throw(100, 0);
    }

    /// <summary>
    /// A throw, then the time the boss takes to eat; the first full cookie booster also stops the
    /// game for a moment.
    /// </summary>
    public static void ThrowAndWait(Action throwIt)
    {
        throwIt();
        Frames(1.5f);
        Until(() => Time.timeScale > 0, 4f);
    }

    /// <summary>
    /// Feeds the boss until the stage is won; false when it never is.
    /// </summary>
    public static bool WinStage()
    {
        for (int shot = 0; shot < 12 && !InState("Main.Win"); shot++)
        {
            ThrowAtBoss();
            if (Until(() => InState("Main.Win"), 1.5f)) return true;
            Until(() => Time.timeScale > 0, 4f);
        }
        return Until(() => InState("Main.Win"), 5f);
    }

    /// <summary>
    /// Plays the stage with a single cookie and throws it short: out of ammo, the lost popup.
    /// </summary>
    public static bool LoseStage(string stage)
    {
        Find("Main.Map/Path Graph/" + stage).GetComponent<PathGraphNodeInfo>().ammoLimit = 1;
        StartStage(stage);
        ThrowShort();
        bool lost = Until(() => InState("Main.Lost"), 6f);
        Frames(0.5f);
        return lost;
    }

    static void Touch(Touch touch)
    {
        Input.SetTouches(touch);
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// The right half of the screen held for the given seconds: the character walks.
    /// </summary>
    public static void Walk(float seconds)
    {
        Vector2 at = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f);
        Touch(new Touch(2, at, TouchPhase.Began));
        Input.SetTouches(new Touch(2, at, TouchPhase.Stationary));
        Frames(seconds);
        Touch(new Touch(2, at, TouchPhase.Ended));
        Input.SetTouches();
    }
}
