/*
 * Covers the world map, path finding between map nodes and the story pictures shown before a
 * stage. The map tests click from the title through the pictures to the loading screen and the
 * HUD, stepping half a second between clicks so each screen is up before the next click. The path
 * test edits the node graph directly and calls PathTo with an empty working list and a list to
 * collect paths into.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// GetComponentsInChildren(false) skips inactive nodes, so this lists only the stages shown on
    /// the map.
    /// </summary>
    static string[] ShownStages()
    {
        return Play.Find("Main.Map/Path Graph").GetComponentsInChildren<PathGraphNodeInfo>(false).Select(n => n.name).ToArray();
    }

    [Fact]
    public void WorldMap_PickingAStageLoadsItWithAProgressBarAndStartsPlay()
    {
        Play.Boot();
        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        // A fresh save shows only the first stage.
        Assert.Equal(new[] { "Jungle 1" }, ShownStages());

        Play.Click("Main.Map/Path Graph/Jungle 1");
        Assert.True(Play.Until(() => Play.Find("Story.Vignettes").gameObject.activeSelf, 1f));
        Play.Frames(0.5f);
        Play.Click("Story.Vignettes/Next");
        Play.Frames(0.5f);
        Play.Click("Story.Vignettes/Next");

        List<string> progress = new List<string>();
        // Samples the loading text on every frame spent in Main.Loading until the HUD state is
        // reached.
        Assert.True(Play.Until(() => {
            if (Play.InState("Main.Loading")) progress.Add(Play.Text("Main.Loading/Progress/Text"));
            return Play.InState("Main.Ingame - HUD");
        }, 5f));
        Assert.Contains("Loading 90%", progress);
        Assert.Equal("Jungle 1", LevelSelectionLoader.instance.nodeInfo.name);
        Assert.Single(Object.FindObjectsOfType<GameplayReceiver>());
        Play.Frames(0.5f);
        // The chrono reads 0:00 half a second in and 0:01 one second later.
        Assert.Equal("0:00", Play.Text("Main.Ingame - HUD/Chrono/Text"));
        Play.Frames(1f);
        Assert.Equal("0:01", Play.Text("Main.Ingame - HUD/Chrono/Text"));
    }

    [Fact]
    public void WorldMap_PathsToAStageKeepTheDirectLinkBesideTheLongWay()
    {
        Play.Boot();
        PathGraph graph = Play.Find("Main.Map/Path Graph").GetComponent<PathGraph>();
        List<PathGraph.Node> n = graph.nodes;
        // Adds a direct link from the third node to the first, ahead of its existing connections.
        n[2].connections.Insert(0, new PathGraph.Connection { target = n[0] });

        List<List<PathGraph.Node>> paths = new List<List<PathGraph.Node>>();
        // Each collected path starts at the second argument and ends at the first, as the expected
        // sequences show; both the direct link and the way through n[1] must be found.
        graph.PathTo(n[0], n[2], new List<PathGraph.Node>(), paths);

        Assert.Equal(2, paths.Count);
        Assert.Contains(paths, p => p.SequenceEqual(new[] { n[2], n[1], n[0] }));
        Assert.Contains(paths, p => p.SequenceEqual(new[] { n[2], n[0] }));
    }

    [Fact]
    public void StoryPictures_NextPreviousAndTheEndCallback()
    {
        Play.Boot();
        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        Play.Click("Main.Map/Path Graph/Jungle 1");
        Play.Frames(0.5f);
        VignetteController story = VignetteController.instance;
        Assert.Equal("A hungry gorilla wakes up.", story.text1.text);
        // The Next button shows nextSprite on the first picture and endSprite on the last.
        Assert.Same(story.nextSprite, story.nextButton.image.sprite);

        Play.Click("Story.Vignettes/Next");
        Assert.Equal("Feed it before it catches you!", story.text2.text);
        Assert.Same(story.endSprite, story.nextButton.image.sprite);
        Play.Frames(0.5f);
        Play.Click("Story.Vignettes/Previous");
        Assert.Equal("A hungry gorilla wakes up.", story.text1.text);
        Assert.True(story.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("First Vignette"));
        // Going back to the first picture does not start loading.
        Assert.False(Play.InState("Main.Loading"));

        Play.Click("Story.Vignettes/Next");
        Play.Frames(0.5f);
        Play.Click("Story.Vignettes/Next");
        // The exit animation (half a second) plays out before the pictures hide and the stage
        // starts loading.
        Play.Frames(0.35f);
        // 0.35 s into the exit the pictures are still shown; they hide within the next half second
        // and loading follows.
        Assert.True(story.gameObject.activeSelf);
        Assert.True(Play.Until(() => !story.gameObject.activeSelf, 0.5f));
        Assert.True(Play.Until(() => Play.InState("Main.Loading"), 0.5f));
    }

    [Fact]
    public void StoryPictures_PreviousOnTheFirstPictureChangesNothing()
    {
        Play.Boot();
        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        Play.Click("Main.Map/Path Graph/Jungle 1");
        Play.Frames(0.5f);
        Play.Click("Story.Vignettes/Previous");
        Assert.Equal("A hungry gorilla wakes up.", VignetteController.instance.text1.text);
        // The animator is still in its entry state, so Previous changed nothing.
        Assert.True(VignetteController.instance.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Vignettes In"));
    }
}
