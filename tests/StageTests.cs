/*
 * Plays stages end to end. Each test boots, with a save if needed, starts a stage, and then
 * throws, walks or waits through Play. Afterwards it checks HUD texts, the game state,
 * PlayerSaveData and the analytics events sent. The tests cover winning by feeding or escaping,
 * the three ways to lose, the cookie booster, the hyena and bird decorations, the boss jump and
 * the ammo limit. Play.Until bounds each awaited event in seconds, and its false result fails the
 * assertion.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class StageTests
{
    const string Hud = "Main.Ingame - HUD/";

    // A save listing Jungle 1 and 2 as finished opens all three stages on the map.
    const string StagesOpen = "finishedLevels,name,Jungle 1,name,Jungle 2;";

    /// <summary>
    /// Node activeSelf tells whether a stage is shown on the map, and its fields, such as
    /// ammoLimit, configure the stage.
    /// </summary>
    static PathGraphNodeInfo Node(string stage)
    {
        return Play.Find("Main.Map/Path Graph/" + stage).GetComponent<PathGraphNodeInfo>();
    }

    [Fact]
    public void Win_FeedingTheBossPaysSeedsKeepsResultsAndOpensTheNextStage()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        Assert.Equal("0/100", Play.Text(Hud + "LifeBar/Text"));

        string[] lives = new string[4];
        bool[] oneHitEffect = new bool[4];
        for (int i = 0; i < 4; i++)
        {
            // Each hit plays the hit effect; the one spent by the last hit is played again.
            Play.ThrowAndWait(() => { Play.ThrowAtBoss(); oneHitEffect[i] = Play.Until(() => HitEffects().Length == 1 && HitEffects()[0].GetComponent<ParticleSystem>() != null, 1.5f); });
            lives[i] = Play.Text(Hud + "LifeBar/Text");
        }
        // Hits add 10, 20, 30 and 40, so the fourth fills the bar at 100.
        Assert.Equal(new[] { "10/100", "30/100", "60/100", "100/100" }, lives);
        Assert.Equal(new[] { true, true, true, true }, oneHitEffect);
        Assert.True(Play.Until(() => Play.InState("Main.Win"), 6f));
        // Lets the win screen run eight seconds before its seed total is read.
        Play.Frames(8f);

        Assert.Equal("100", Play.Text("Main.Win/Seeds/Total"));
        var stats = PlayerSaveData.instance.finishedLevels.Single();
        Assert.Equal("Jungle 1", stats.name);
        // Four shots with no misses are recorded as the single finished entry.
        Assert.Equal(4, stats.totalShots);
        Assert.Equal(0, stats.lessFailedHits);
        // Finishing Jungle 1 reveals Jungle 2 only.
        Assert.True(Node("Jungle 2").gameObject.activeSelf);
        Assert.False(Node("Jungle 3").gameObject.activeSelf);
    }

    static Transform[] HitEffects()
    {
        // Searches the whole scene for clones of the hit effect by name.
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == "Hit Boss(Clone)").ToArray();
    }

    [Fact]
    public void Win_ReachingTheEscapeDistance()
    {
        Play.BootWithSave(StagesOpen);
        Play.StartStage("Jungle 3");

        // Five seconds of walking covers the 8 m escape distance shown on the HUD.
        Play.Walk(5f);

        Assert.Equal("8/8 m", Play.Text(Hud + "Distance/Text"));
        Assert.True(Play.Until(() => Play.InState("Main.Win"), 5f));
        Assert.Contains(PlayerSaveData.instance.finishedLevels, s => s.name == "Jungle 3");
        // Escaping Jungle 3 pays 150 seeds from an empty balance.
        Assert.Equal(150f, PlayerSaveData.instance.currency);
    }

    [Theory]
    [InlineData("OutOfAmmo")]
    [InlineData("Timeout")]
    [InlineData("Die")]
    public void Lose_PlaysALoseSoundAndShowsTheLostPopup(string reason)
    {
        Play.BootWithSave(StagesOpen);
        // Each branch brings about one lose reason; the checks after the branches are shared.
        if (reason == "OutOfAmmo")
        {
            Play.StartStage("Jungle 2");
            // Six short throws use up Jungle 2's ammo without reaching the boss.
            for (int i = 0; i < 6; i++) Play.ThrowAndWait(Play.ThrowShort);
            Assert.Equal("0", Play.Text(Hud + "Ammo/Text"));
        }
        else if (reason == "Timeout")
        {
            Play.StartStage("Jungle 3");
            Play.Frames(45f);
            Assert.Equal("0:00 / 0:45", Play.Text(Hud + "Alarm/Text"));
        }
        else
        {
            // Standing still: the boss walks up and catches the character after half a minute.
            Play.StartStage("Jungle 1");
            Assert.False(Play.Until(() => Play.InState("Main.Lost"), 25f));
        }

        // Up to 20 more seconds are allowed for the lost popup; for "Die" that follows the 25 s
        // without a loss.
        Assert.True(Play.Until(() => Play.InState("Main.Lost"), 20f));
        // The Reason of the last level_finish event must equal the case name.
        Assert.Equal(reason, Analytics.sent.Last(e => e.Key == "level_finish").Value["Reason"]);
        Assert.StartsWith("Lose", GameplayReceiver.instance.GetComponent<AudioSource>().clip.name);
        // A loss keeps the two finished stages from the save and pays nothing.
        Assert.Equal(2, PlayerSaveData.instance.finishedLevels.Count);
        Assert.Equal(0f, PlayerSaveData.instance.currency);
    }

    [Fact]
    public void Booster_HitsFillItAndTheButtonLoadsTheCookieBullet()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        var fill = Play.Find(Hud + "Cookie Booster/Fill").GetComponent<UnityEngine.UI.Image>();
        Weapon2D weapon = GameplayReceiver.instance.character2D.GetComponent<Controller2D>().weapon;

        Play.ThrowAndWait(Play.ThrowAtBoss);
        // Each boss hit adds a third; clicking with the bar partly full leaves the normal bullet
        // queued.
        Assert.Equal(1f / 3f, fill.fillAmount, 3);
        Play.Click(Hud + "Cookie Booster");
        Assert.Same(weapon.bulletType, weapon.nextBulletType);

        Play.ThrowAndWait(Play.ThrowAtBoss);
        Play.ThrowAndWait(Play.ThrowAtBoss);
        Assert.Equal(1f, fill.fillAmount);
        Play.Click(Hud + "Cookie Booster");

        // A full bar loads the cookie bullet and empties the bar.
        Assert.Same(GameplayReceiver.instance.cookieBulletType, weapon.nextBulletType);
        Assert.Equal(0f, fill.fillAmount);
    }

    [Fact]
    public void BirdAndHyena_TheHyenaLaughsAfterThreeMissesAndTheBirdAtComboThreeGivesASeed()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        Deco2DHiena hyena = GameplayReceiver.instance.hiena;
        // The hyena appears only on the third miss, popping at its first show point.
        Play.ThrowAndWait(Play.ThrowShort);
        Play.ThrowAndWait(Play.ThrowShort);
        Assert.False(hyena.gameObject.activeSelf);
        Play.ThrowAndWait(Play.ThrowShort);
        Assert.True(hyena.gameObject.activeSelf);
        Assert.True(hyena.m_showPoints[0].Find("Hyena Pop").gameObject.activeSelf);

        // Three hits in a row make the combo of three read back as "x3" below.
        for (int i = 0; i < 3; i++) Play.ThrowAndWait(Play.ThrowAtBoss);
        Deco2DBird bird = GameplayReceiver.instance.bird;
        // It rolls a wait of 1 to 20 seconds before it shows up.
        Assert.True(Play.Until(() => bird.gameObject.activeSelf, 20f));
        // A steep throw reaches the bird's height at x -2.6 about half a second after the finger
        // goes down: let go when the bird is that far off.
        float ahead = bird.GetComponent<BirdClipFlight>().speed * 0.53f;
        // transform.right.x is the bird's flight direction, so the product is its signed distance
        // past x -2.6, negative while approaching; with a speed of 4 the wait ends 2.12 units
        // before it arrives.
        Assert.True(Play.Until(() => bird.transform.right.x * (bird.transform.position.x + 2.6f) >= -ahead, 6f));
        Play.Throw(-36, -144);
        Play.Frames(1.5f);

        // Hitting the bird gives one seed.
        Assert.Equal(1f, PlayerSaveData.instance.currency);
        Assert.True(Play.Find(Hud + "Seed").gameObject.activeSelf);
        Assert.Equal("x3", Play.Text(Hud + "Combo/Text"));
        // It flies on and turns itself off at the far edge.
        Assert.True(Play.Until(() => !bird.gameObject.activeSelf, 8f));
        // Before it switches off, it must be more than 8 units past the camera centre along its
        // flight direction.
        Assert.True(bird.transform.right.x * (bird.transform.position.x - Camera.main.transform.position.x) > 8f);
    }

    [Fact]
    public void Boss_AJumpHeightOfMinusOneSendsItDown()
    {
        Play.Boot();
        Play.StartStage("Jungle 1");
        Rigidbody2D body = GameplayReceiver.instance.boss2D.GetComponent<Rigidbody2D>();
        Animator animator = body.GetComponent<Animator>();
        // Turns gravity on and replays Idle from its start with JumpHeight -1; one frame later the
        // body must be falling faster than 4 units per second.
        body.gravityScale = 1;
        animator.SetFloat("JumpHeight", -1);
        animator.Play("Idle", 0, 0);
        Play.Frames(Play.FrameTime);
        Assert.True(body.velocity.y < -4f);
    }

    [Theory]
    [InlineData(4, "Main.Win")]
    [InlineData(3, "Main.Lost")]
    public void Ammo_TheLastCookieCanStillFeedTheBoss(int ammo, string end)
    {
        Play.Boot();
        // Set on the map node before the stage starts, so the HUD shows the limit.
        Node("Jungle 1").ammoLimit = ammo;
        Play.StartStage("Jungle 1");
        Assert.Equal(ammo.ToString(), Play.Text(Hud + "Ammo/Text"));

        for (int i = 0; i < ammo; i++) Play.ThrowAndWait(Play.ThrowAtBoss);

        Assert.Equal("0", Play.Text(Hud + "Ammo/Text"));
        // Four cookies reach 10+20+30+40 = 100 and win even at zero ammo; three reach only 60/100
        // and lose.
        Assert.True(Play.Until(() => Play.InState(end), 5f));
    }
}
