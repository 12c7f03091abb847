using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void Scenery_TitleMapAndJungleCameraFollowShakeAndGround()
    {
        Play.Boot();
        Assert.Equal("Version:1.0.3", Play.Text("Main.Title/Version"));
        Assert.Single(Play.Find("Main.Title/Backgrounds").GetComponentsInChildren<SpriteRenderer>(false));

        Play.Click("Main.Title/Play");
        Play.Frames(0.5f);
        // The map's zoom is an animated value; set it as the animation would.
        Serialized.Set(Play.Find("Main.Map/Path Graph").GetComponent<Zoom2D>(), "_zoom_", 1.5f);
        Play.Frames(0.1f);
        Assert.Equal(1.5f, Play.Find("Main.Map/Path Graph").localScale.x);

        Play.StartStage("Jungle 1");
        Assert.True(Play.Find("Main.Ingame - HUD/Pause Icon").gameObject.activeSelf);

        // Three hits fill the booster; its shine plays on unscaled time while the game stands still.
        ParticleSystem shine = Play.Find("Main.Ingame - HUD/Cookie Booster/Shine/PS").GetComponent<ParticleSystem>();
        for (int i = 0; i < 3 && !shine.gameObject.activeSelf; i++) { Play.ThrowAtBoss(); Play.Frames(1.5f); }
        Assert.Equal(0f, Time.timeScale);
        float shineTime = shine.time;
        Play.Frames(0.5f);
        Assert.True(shine.time > shineTime + 0.4f);
        Play.Until(() => Time.timeScale > 0, 4f);

        Transform cam = Camera.main.transform;
        float y = cam.position.y;
        GameplayReceiver.instance.boss2D.ShakeCamera();
        Play.Frames(Play.FrameTime);
        Assert.NotEqual(y, cam.position.y);
        Play.Frames(0.5f);
        Assert.Equal(y, cam.position.y);

        Transform stage = GameplayReceiver.instance.transform;
        Transform character = GameplayReceiver.instance.character2D.transform;
        float behind = cam.position.x - character.position.x;
        Play.Walk(3f);
        // The camera follows the character left; the stage's right end stays out of view.
        Assert.True(cam.position.x < -1f);
        Assert.Equal(behind, cam.position.x - character.position.x, 2);
        Assert.True(Camera.main.WorldToViewportPoint(stage.Find("Limiter Right").position).x > 1f);
        Assert.Equal(0f, stage.Find("Parallax/Layer 0").position.x, 2);
        Assert.Equal(cam.position.x / 2, stage.Find("Parallax/Layer 1").position.x, 2);
        Assert.Equal(cam.position.x, stage.Find("Parallax/Layer 2").position.x, 2);
        // Endless ground: half of the tiles stay wholly on each side of the camera.
        SpriteRenderer[] tiles = stage.Find("Ground Tiles").GetComponentsInChildren<SpriteRenderer>();
        Assert.True(tiles.Count(t => t.bounds.max.x < cam.position.x) >= tiles.Length / 2);
        Assert.True(tiles.Count(t => t.bounds.min.x > cam.position.x) >= tiles.Length / 2);

        Play.Click("Main.Ingame - HUD/Pause");
        Play.Click("Pause.Paused/Surrender");
        Play.Until(() => !Play.InState("Main.Ingame - HUD"), 6f);
        Assert.False(Play.Find("Main.Ingame - HUD/Pause Icon").gameObject.activeSelf);
    }
}
