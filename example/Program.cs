/*
 * Plays one session from boot to result and prints what the game shows along the way. A callback
 * passed to Boot runs on each frame and prints every new preloader percentage. The run then clicks
 * from the title to the map, lists the unlocked stages and starts Jungle 1. It throws at the boss
 * until the life bar reads full or twelve throws pass, waits for the result, prints the seeds and
 * the saved text, and returns 0 on a win and 1 otherwise.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: boots the game, picks the first stage on the map, steps through its pictures and
/// throws cookies until the boss is fed, printing what the game shows and keeps.
/// </summary>
public static class Program
{
    public static int Main()
    {
        string lastPercent = null;
        Play.Boot(false, frame => {
            Preloader preloader = UnityEngine.Object.FindObjectsOfType<Preloader>().FirstOrDefault();
            // Nothing is printed before the preloader exists, when the text repeats the last
            // printed value, or when the text contains '{'.
            if (preloader == null || preloader.textPercent.text == lastPercent || preloader.textPercent.text.Contains("{")) return;
            lastPercent = preloader.textPercent.text;
            Console.WriteLine("Preloader: " + lastPercent);
        });
        Console.WriteLine("Title: " + Play.Text("Main.Title/Version") + ", seeds " + Play.Text("Main.Title/Seeds"));

        Play.Click("Main.Title/Play");
        Play.Until(() => Play.InState("Main.Map"), 2f);
        var unlocked = Play.Find("Main.Map/Path Graph").GetComponentsInChildren<PathGraphNodeInfo>(false).Select(n => n.name);
        Console.WriteLine("Unlocked stages: " + string.Join(", ", unlocked));

        Play.StartStage("Jungle 1");
        Console.WriteLine("Playing: " + LevelSelectionLoader.instance.nodeInfo.name);

        // The loop stops once the life bar text equals enemyLife on both sides of a slash; for
        // example, enemyLife 10 gives "10/10".
        string fed = LevelSelectionLoader.instance.nodeInfo.enemyLife + "/" + LevelSelectionLoader.instance.nodeInfo.enemyLife;
        for (int shot = 1; shot <= 12 && Play.Text("Main.Ingame - HUD/LifeBar/Text") != fed; shot++)
        {
            Play.ThrowAtBoss();
            Play.Frames(1.5f);
            Console.WriteLine("Throw " + shot + ": life " + Play.Text("Main.Ingame - HUD/LifeBar/Text") +
                              ", combo " + Play.Text("Main.Ingame - HUD/Combo/Text") +
                              ", time " + Play.Text("Main.Ingame - HUD/Chrono/Text"));
            // The first full cookie booster stops the game for a moment.
            Play.Until(() => Time.timeScale > 0, 4f);
        }
        Play.Until(() => Play.InState("Main.Win"), 6f);
        Console.WriteLine("Result: " + (Play.InState("Main.Win") ? "won" : Play.InState("Main.Lost") ? "lost" : "undecided"));
        // These eight seconds let the win screen run before its seed texts are read.
        Play.Frames(8f);
        Console.WriteLine("Seeds: " + Play.Text("Main.Win/Seeds/Earned") + ", total " + Play.Text("Main.Win/Seeds/Total"));

        Console.WriteLine("Saved game: " + Play.SavedText());
        return Play.InState("Main.Win") ? 0 : 1;
    }
}
