/*
 * Runs one level of a shooting game: it reads the level's settings, sets up the HUD, characters
 * and weather, and then tracks shots, hits, combos, distance and time. Each frame Update advances
 * the timers and copies them onto the boss, which reacts to them. The projectile, player and
 * pause-menu callbacks update the score and can start EndGameReason. EndGameReason sets gameEnded,
 * removes the button listeners, saves stats on a win, sends analytics and, after three seconds,
 * unloads or plays the win or lose camera sequence. Reset only sets a flag, and the next Update
 * restores the counters and listeners for another attempt.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;

using System.Linq;
using System.Collections.Generic;

public class GameplayReceiver : MonoBehaviour
{
    /// <summary>
    /// Combo sounds by combo size, where index 0 is used for a combo of 2; PlayCombo reuses the
    /// last clip for any combo beyond the array.
    /// </summary>
    public AudioClip[] comboClip;
    /// <summary>
    /// Pool that PlayLoseSound steps through in order, starting from a random point.
    /// </summary>
    public AudioClip[] randomLoseSounds;
    /// <summary>
    /// Level audio: stopped by EndGameReason and started again by ApplyReset.
    /// </summary>
    public AudioSource disableOnEndOfLevel;
    public Deco2DBird bird;
    public Deco2DHiena hiena;

    /// <summary>
    /// Misses since the last good hit. ShowHiena compares it with the hyena's threshold.
    /// </summary>
    private int m_consecutiveFailedHits;
    /// <summary>
    /// Despite the name, this holds the Time.time of the most recent miss, not an elapsed duration.
    /// </summary>
    private float m_timeSinceLastFailedHit;

    /// <summary>
    /// Set in the constructor, so it points at the most recently created receiver.
    /// </summary>
    public static GameplayReceiver instance;

    /// <summary>
    /// Why a level attempt ended. EndGameReason picks the animations, sounds, saving and scene
    /// change from it.
    /// </summary>
    public enum Reason { Retry, Surrender, Timeout, OutOfAmmo, KillBoss, Die, DistanceReached }

    public GameplayReceiver() { instance = this; }

    #region Animals  

    private void ShowHiena()
    {
        if(hiena==null){ return; }
        
        // timeSinceLastHit is seconds since the last good hit, and m_timeSinceLastFailedHit is the
        // Time.time of the previous miss. If no good hit came since that miss, the run continues;
        // otherwise this miss starts a new run at 1.
        if (timeSinceLastHit > Time.time - m_timeSinceLastFailedHit) { m_consecutiveFailedHits++; }
        else { m_consecutiveFailedHits = 1; }
        m_timeSinceLastFailedHit = Time.time;

        // Equality rather than >= shows the hyena once per run of misses. With m_hitsForShow = 3,
        // the third miss in a row shows it, and a fourth miss does not show it again.
        if (m_consecutiveFailedHits == hiena.m_hitsForShow)
        {
            hiena.ShowHiena();
        }
    }

    private void PlayCombo()
    {
        // combo is -1 once the game has been decided, so this guard also keeps any combo sound
        // from playing after that.
        if (combo >= 2 && comboClip != null && comboClip.Length > 0)
        {
            // First combo is at 2 (as we only show combos in acert and if combo == 1 is just an acert).

            int comboIndex = combo - 2; // so for combo 2 we play index 0

            // but if clips has less then combo quantitiy we just play the last clip
            comboIndex = Mathf.Min(comboIndex, comboClip.Length - 1);

            AudioClip selectedClip = comboClip[comboIndex];

            // The clip is placed on this object's AudioSource and then played through the
            // AudioSourceWrapper on the same object. Both components must be present. Example:
            // combo 5 with three clips gives min(3, 2) = 2, the last clip.
            AudioSource clipPlayer = GetComponent<AudioSource>();
            clipPlayer.clip = selectedClip;

            GetComponent<AudioSourceWrapper>().Play();

            // if jungle and combo 3 bird

            if (isJungle && combo == 3)
            {
                // The bird gets its chance at a different combo count per biome: 3 in the jungle,
                // 6 in the savana, 9 in the mountains. The coroutine is started only if
                // AllowBirdToShowUp returns one.
                IEnumerator birdCo = bird.AllowBirdToShowUp();
                if (birdCo != null) StartCoroutine(birdCo);
            }
            else if (isSavana && combo == 6)
            {
                IEnumerator birdCo = bird.AllowBirdToShowUp();
                if (birdCo != null) StartCoroutine(birdCo);
            }
            else if (isMountain && combo == 9)
            {
                IEnumerator birdCo = bird.AllowBirdToShowUp();
                if (birdCo != null) StartCoroutine(birdCo);
            }
        }
    }

    /// <summary>
    /// Static, so the position in the lose-sound cycle is kept across instances and scene reloads.
    /// -1 means no lose sound has been played yet.
    /// </summary>
    static int _lastPlayedSound = -1;

    private void PlayLoseSound()
    {
        if (this.randomLoseSounds!=null && this.randomLoseSounds.Length>0)
        {
            // The first call seeds the cycle from Random.Range. After that each call moves one
            // step forward and wraps. Example: with 4 clips and a seed of 1, the calls play index
            // 2, then 3, then 0.
            if (GameplayReceiver._lastPlayedSound == -1)
            {
                GameplayReceiver._lastPlayedSound = UnityEngine.Random.Range(0, randomLoseSounds.Length - 1);
            }

            int loseWhoosh = (++GameplayReceiver._lastPlayedSound) % randomLoseSounds.Length;

            AudioClip selectedClip = randomLoseSounds[loseWhoosh];

            AudioSource clipPlayer = GetComponent<AudioSource>();
            clipPlayer.clip = selectedClip;

            GetComponent<AudioSourceWrapper>().Play();
        }
    }
    #endregion
    #region Definitions

    IngameHUD hud { get { return IngameHUD.instance; } }
    IngameHints hints { get { return IngameHints.instance; } }

    /// <summary>
    /// A level setting of -1 turns that mechanic off. Any other value turns it on and gives its
    /// limit.
    /// </summary>
    bool isAmmoActive { get { return nodeInfo.ammoLimit > -1; } }
    bool isDistanceActive { get { return nodeInfo.escapeDistance > -1; } }
    bool isAlarmActive { get { return nodeInfo.timeToLoose > -1; } }
    /// <summary>
    /// The stopwatch is shown only when the level has no distance goal and no countdown alarm.
    /// </summary>
    bool isChronoActive { get { return !isDistanceActive && !isAlarmActive; } }
    bool isLifeActive
    {
        get
        {
            // Life also needs the camera animator's "LifeEnabled" bool. A level with enemyLife set
            // therefore still has no life bar unless the camera state allows it.
            return nodeInfo.enemyLife > -1 &&
                   Camera.main.GetComponent<Animator>().GetBool("LifeEnabled");
        }
    }

    public Character2D character2D;
    public Boss2D boss2D;
    public Enemy2D enemy2D;

    //ingame extra (rain/snow)
    public Transform rainRoot;
    public Transform snowRoot;
    ParticleSystem[] rainPS;
    ParticleSystem[] snowPS;

    public Projectile2D cookieBulletType;

    #endregion

    //stats for result
    Vector3 characterStart;
    /// <summary>
    /// The *Replayed fields add up earlier attempts of this level, from ApplyReset, so the end
    /// analytics can report totals across retries.
    /// </summary>
    float timeSinceStartReplayed = 0f;
    float timeSinceStart = 0f;
    float timeSinceLastShot = 0f;
    float maxTimeSinceLastShot = 0f;
    /// <summary>
    /// Seconds since the last good hit. It is reset on enemy hits and read by ShowHiena to tell
    /// whether a miss continues a run.
    /// </summary>
    float timeSinceLastHit = 0f;
    float maxTimeSinceLastHit = 0f;
    int shotsHit = 0;
    int shotsFailed = 0;
    int totalShotsReplayed = 0;
    int totalShots = 0;
    int life = 0;
    /// <summary>
    /// Current streak of good hits. It is 0 after a miss, and -1 once a hit has decided the game,
    /// which stops further hit scoring.
    /// </summary>
    int combo = 0;
    int maxCombo = 0;
    bool gameEnded = false;
    bool didShowHints = false;
    PathGraphNodeInfo nodeInfo;
    Animator m_cameraAnimator;
    Animator m_characterAnimator;
    Animator m_bossAnimator;
    Controller2D m_characterController;
    Transform m_bossTransform;
    Transform m_characterTransform;

    /// <summary>
    /// Set by Reset and used in the next Update, so the reset runs on the main update loop and not
    /// inside the caller.
    /// </summary>
    bool doApplyReset = false;
    int distance_walked_notified;

    #region Setup
    Button PauseExitButton { get { return PauseMenu.instance.surrender; } }
    Button PauseRetryButton { get { return PauseMenu.instance.retry; } }
    Button CookieBoosterButton { get { return IngameHUD.instance.cookieBoosterButton; } }

    void ActivateTutorial()
    {        
        m_cameraAnimator = Camera.main.GetComponent<Animator>();
        // TutorialID is always written, so -1 tells the camera animator there is no tutorial. The
        // other triggers are cleared only when a tutorial will run, so stale triggers from an
        // earlier play do not skip its steps.
        m_cameraAnimator.SetInteger("TutorialID", nodeInfo.tutorialID);

        if (nodeInfo.tutorialID > -1)
        {
            m_cameraAnimator.ResetTrigger("AfterEating");
            m_cameraAnimator.ResetTrigger("CloseSpeech");
            m_cameraAnimator.ResetTrigger("Combo Hit");
            m_cameraAnimator.SetTrigger("DoTutorial");
        }
    }

    void SetupHUD()
    {
        // Each HUD widget is shown only when its mechanic is active. Counters start at the level's
        // ammo limit or at zero.
        hud.ammo.gameObject.SetActive(isAmmoActive);
        hud.chrono.gameObject.SetActive(isChronoActive);
        hud.distance.gameObject.SetActive(isDistanceActive);
        hud.alarm.gameObject.SetActive(isAlarmActive);
        hud.life.gameObject.SetActive(isLifeActive);

        hud.alarmTotal    = nodeInfo.timeToLoose;
        hud.distanceTotal = nodeInfo.escapeDistance;
        hud.lifeTotal     = nodeInfo.enemyLife;

        if (isAmmoActive) hud.Ammo = nodeInfo.ammoLimit;
        if (isChronoActive) hud.Chrono = 0;
        if (isAlarmActive) hud.Alarm = 0;
        if (isDistanceActive) hud.Distance = 0;
        hud.cookieBoosterButton.gameObject.SetActive(nodeInfo.enableCookieBooster);

        // Life always starts at 0 and counts up toward nodeInfo.enemyLife as good hits land.
        life = 0; hud.Life = 0;

        Controller2D characterController = character2D.GetComponent<Controller2D>();
        Weapon2D weapon = characterController.weapon;
        Projectile2D currentBulletType = weapon.bulletType;
        SpriteRenderer sr = currentBulletType.GetComponent<SpriteRenderer>();
        // The ammo icon comes from the sprite of the bullet type of the character's weapon at
        // setup, so it follows the equipped weapon.
        hud.AmmoIcon = sr.sprite;

        hints.gameObject.SetActive(false);
    }

    void SetupCharacters()
    {
        PlayerSaveData save = PlayerSaveData.instance;

        //CHARACTER
        characterStart = character2D.transform.position;
        // A level-specific skin overrides the player's chosen skin. UpdateCookieFill below is
        // passed whichever skin was used.
        character2D.skin2D = nodeInfo.playerSkin ?? save.SelectedSkin;

        character2D.GetComponent<Controller2D>().invertTouchControls = nodeInfo.invertCharacterTouchControls;

        //BOSS
        boss2D.GetComponent<Animator>().runtimeAnimatorController = nodeInfo.bossController;
        boss2D.DisableColliders();
        // Multiplies the current scale, so it is applied on top of whatever scale the boss has in
        // the scene.
        boss2D.transform.localScale *= nodeInfo.enemyScale;
        boss2D.speed = nodeInfo.bossSpeed;
        if (nodeInfo.bossSkin != null) { boss2D.skin2D = nodeInfo.bossSkin; }

        boss2D.chargeSpeed = nodeInfo.bossChargeSpeed;

        //ENEMY
        enemy2D.waitTime = nodeInfo.enemyTimeWait;
        if (nodeInfo.enemySkin != null) { enemy2D.skin2D = nodeInfo.enemySkin; }
        PlayerSaveData.instance.UpdateCookieFill(character2D.skin2D);

        //SAVE GAME
        save.lastPlayedLevel = nodeInfo.gameObject.name;
        save.SaveGame();
    }

    #endregion

    /// <summary>
    /// Biome checks use case-insensitive prefixes of the scene name. Analytics labels try them in
    /// order jungle, savana, mountain, valley and use "unknown" when none matches.
    /// </summary>
    bool isJungle { get { return nodeInfo.sceneName.StartsWith("level.jungle", System.StringComparison.OrdinalIgnoreCase); } }
    bool isSavana { get { return nodeInfo.sceneName.StartsWith("level.savana", System.StringComparison.OrdinalIgnoreCase); } }
    bool isMountain { get { return nodeInfo.sceneName.StartsWith("level.mountain", System.StringComparison.OrdinalIgnoreCase); } }
    bool isValley { get { return nodeInfo.sceneName.StartsWith("level.valley", System.StringComparison.OrdinalIgnoreCase); } }
    
    void EventTrackingStart()
    {
        var analyticsResult = new Dictionary<string, object>() {
            { "scene", isJungle ? "jungle" : isSavana ? "savana" : isMountain ? "mountain" : isValley ? "valley" : "unknown" },
        };
        Analytics.CustomEvent("enter_scene", analyticsResult);
    }

    void EventTrackingHits(bool didHit, Projectile2D.Hit hit)
    {
        // The hit is labelled no_damage when the collider it reached is tagged "EnemyDisabled",
        // damage for any other good hit, and grounded for a miss.
        bool silexReached = hit.collision2D.collider.gameObject.tag == "EnemyDisabled";

        var analyticsResult = new Dictionary<string, object>() {
            { "animal", isJungle ? "gorilla" : isSavana ? "lion" : isMountain ? "mammuth" : isValley ? "bear" : "unknown" },
            { "type", didHit && silexReached ? "no_damage" : didHit ? "damage" : "grounded" },
        };
        Analytics.CustomEvent("hit", analyticsResult);
    }

    void EventTrackingEndGame(bool win)
    {
        var analyticsResult = new Dictionary<string, object>() {
            { "scene", isJungle ? "jungle" : isSavana ? "savana" : isMountain ? "mountain" : isValley ? "valley" : "unknown" },
            { "animal", isJungle ? "gorilla" : isSavana ? "lion" : isMountain ? "mammuth" : isValley ? "bear" : "unknown" },
            { "status", win ? "win" : "lose" },
        };
        Analytics.CustomEvent("game_result", analyticsResult);
    }

    #region Scene Unity methods

    void Start()
    {
        // prepare vars
        m_cameraAnimator = Camera.main.GetComponent<Animator>();
        // Clears an exit trigger that may still be set from an earlier run of the scene.
        m_cameraAnimator.ResetTrigger("Ingame Exit");//in case scene re-started

        m_bossAnimator = boss2D.GetComponent<Animator>();
        m_characterAnimator = character2D.GetComponent<Animator>();
        m_characterController = character2D.GetComponent<Controller2D>();

        m_characterTransform = character2D.transform;
        m_bossTransform = boss2D.transform;

        // unpausing game
        Time.timeScale = 1;

        // load level
        nodeInfo = LevelSelectionLoader.instance.nodeInfo;

        EventTrackingStart();

        // EndGameReason removes these listeners and ApplyReset adds them back, so the buttons only
        // work while a level is in progress.
        PauseExitButton.onClick.AddListener(this.OnSurrender);
        PauseRetryButton.onClick.AddListener(this.OnRetry);

        // configure ingame
        SetupHUD();
        ActivateTutorial();
        SetupWeather();
        SetupCharacters();

        CookieBoosterButton.onClick.AddListener(this.Booster_Cookie);
    }

    void ApplyReset()
    {
        // update for stats
        totalShotsReplayed += totalShots;
        timeSinceStartReplayed += timeSinceStart;

        timeSinceStart = 0f;
        timeSinceLastShot = 0f;
        timeSinceLastHit = 0f;
        shotsHit = 0;
        shotsFailed = 0;
        totalShots = 0;
        combo = 0;
        if (isAmmoActive) hud.Ammo = nodeInfo.ammoLimit;

        // reset states
        m_characterAnimator.SetTrigger("Reset");
        m_bossAnimator.SetTrigger("Reset");
        m_cameraAnimator.SetTrigger("Back");

        // reset button events
        PauseExitButton.onClick.AddListener(this.OnSurrender);
        PauseRetryButton.onClick.AddListener(this.OnRetry);
        CookieBoosterButton.onClick.AddListener(this.Booster_Cookie);
        // Restores the skin's normal speed after a Die ending, which slows the character down.
        character2D.speed = character2D.skin2D.speed;

        if(disableOnEndOfLevel != null) disableOnEndOfLevel.Play();

        // Switches back to the in-game audio mixer snapshot almost at once.
        LevelSelectionLoader.instance.ingameSnapshot.TransitionTo(0.01f);

        // gameEnded is cleared last, so Update resumes the stats from this same frame.
        gameEnded = false;

        doApplyReset = false;
    }

    public void Reset()
    {
        doApplyReset = true;
    }

    public void Booster_Cookie()
    {
        Weapon2D bow = m_characterController.weapon;

        // The bullet type is checked first so a cookie is not spent when the cookie bullet is
        // already queued. UseCookie is called only when the swap would change something, and the
        // swap happens only if it returns true.
        if(bow.nextBulletType != cookieBulletType &&
            PlayerSaveData.instance.UseCookie(character2D.skin2D))
            bow.nextBulletType = cookieBulletType;
    }

    void SetupWeather()
    {
        // Update rain speed
        rainRoot.gameObject.SetActive(true);
        // Child particle systems are collected once, including inactive ones, and only those
        // tagged "Weather" are kept. Later calls reuse the cached list.
        if (rainPS == null)
        {
            List<ParticleSystem> rainList = new List<ParticleSystem>();
            rainPS = rainRoot.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < rainPS.Length; i++)
            {
                if(rainPS[i].tag  == "Weather") rainList.Add(rainPS[i]);
            }
            rainPS = rainList.ToArray();
        }
        if (rainPS != null)
        {
            for (int i = 0; i < rainPS.Length; i++)
            {
                // EmissionModule is a struct, but its setters write through to the particle
                // system, so the emission rate is applied without storing the module back.
                ParticleSystem.EmissionModule EM = rainPS[i].emission;
                EM.rateOverTime = nodeInfo.rainScale;
            }
        }

        // Update snow speed
        snowRoot.gameObject.SetActive(true);
        if (snowPS == null)
        {
            List<ParticleSystem> snowList = new List<ParticleSystem>();
            snowPS = snowRoot.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < snowPS.Length; i++)
            {
                if(snowPS[i].tag == "Weather") snowList.Add(snowPS[i]);
            }
            snowPS = snowList.ToArray();
        }
        if (snowPS != null)
        {
            for (int i = 0; i < snowPS.Length; i++)
            {
                ParticleSystem.EmissionModule EM = snowPS[i].emission;
                EM.rateOverTime = nodeInfo.snowScale;
            }
        }
    }

    void Update() //ingame
    {
        // This check comes before the gameEnded check, so a reset requested after the game ended
        // can still run, and ApplyReset clears gameEnded.
        if (doApplyReset)
            ApplyReset();

        if (gameEnded) return;

        // update stats
        timeSinceStart += Time.deltaTime;
        // The boss gets fresh timing and distance values every frame, and its behaviour can depend
        // on them.
        boss2D.CurrentTime = timeSinceStart;
        timeSinceLastShot += Time.deltaTime;
        maxTimeSinceLastShot = Mathf.Max(timeSinceLastShot, maxTimeSinceLastShot);
        boss2D.TimeSinceLastShot = timeSinceLastShot;
        timeSinceLastHit += Time.deltaTime;
        maxTimeSinceLastHit = Mathf.Max(timeSinceLastHit, maxTimeSinceLastHit);
        boss2D.TimeSinceLastHit = timeSinceLastHit;

        float distanceToPlayer = (m_characterTransform.position - m_bossTransform.position).magnitude;
        boss2D.DistanceToPlayer = distanceToPlayer;
        // Straight-line distance from the start position, rounded down to whole units, not the
        // length of the path walked.
        int distanceWalked = Mathf.FloorToInt((m_characterTransform.position - characterStart).magnitude);
        boss2D.CurrentDistance = distanceWalked;

        m_cameraAnimator.SetFloat("CurrentDistance", distanceWalked);

        if (isDistanceActive)
        {
            // Example: escapeDistance 50 with 20 walked gives 0.4 of the way and 30 remaining. At
            // 50 or more the level ends as DistanceReached.
            float distancePercent = (float)distanceWalked / nodeInfo.escapeDistance;
            int remainingDistance = nodeInfo.escapeDistance - distanceWalked;
            float remainingDistancePercent = 1f - distancePercent;

            boss2D.CurrentDistancePercent = distancePercent;

            boss2D.RemainingDistance = remainingDistance;
            boss2D.RemainingDistancePercent = remainingDistancePercent;

            hud.Distance = distanceWalked;

            if (distanceWalked >= nodeInfo.escapeDistance)
            {
                // EndGameReason sets gameEnded before its first yield. The next frame therefore
                // returns early and does not start the ending again.
                StartCoroutine(EndGameReason(Reason.DistanceReached));
            }
        }

        if (isAlarmActive)
        {
            // Example: timeToLoose 60 at 15 seconds gives 0.25 elapsed, 45 seconds left and 0.75
            // remaining.
            float percent = timeSinceStart / nodeInfo.timeToLoose;
            float remaining = nodeInfo.timeToLoose - timeSinceStart;

            boss2D.CurrentTimePercent = percent;
            boss2D.RemainingTime = remaining;
            boss2D.RemainingTimePercent = 1f - percent;

            hud.Alarm = timeSinceStart;

            if (timeSinceStart >= nodeInfo.timeToLoose)
            {
                StartCoroutine(EndGameReason(Reason.Timeout));
            }
        }

        if (isChronoActive)
        {
            hud.Chrono = timeSinceStart;
        }

        // hints
        if (!didShowHints && timeSinceStart >= hints.enabledDelaySeconds)
        {
            didShowHints = true;
            hints.ShowHints(isAmmoActive, isLifeActive, isDistanceActive, isAlarmActive);
        }
    }

    void OnProjectileHit(Projectile2D.Hit hit)
    {
        // A projectile that hits an Enemy2D object takes one back off the shot count and resets
        // the good-hit timer, but it does not count as a hit or a miss.
        Enemy2D hitEnemy = hit.collision2D.gameObject.GetComponent<Enemy2D>();
        if (hitEnemy != null)
        {
            totalShots--;
            boss2D.TotalShots = totalShots;

            timeSinceLastHit = 0;
            boss2D.TimeSinceLastHit = timeSinceLastHit;
        }

        if (combo != -1 && hitEnemy == null)
        {
            // A good hit must land on a collider tagged "Enemy" while the boss is not eating, or
            // while it is sleeping. Anything else goes to the Deco or miss branch.
            if (hit.collision2D.collider.gameObject.tag == "Enemy" && (!boss2D.isEating || boss2D.isSleeping))
            {
                EventTrackingHits(true, hit);

                timeSinceLastHit = 0;
                boss2D.TimeSinceLastHit = timeSinceLastHit;
                shotsHit ++;
                boss2D.Hits = shotsHit;

                // Only ammo projectiles that hit an awake boss give the player a cookie.
                if (!boss2D.isSleeping && hit.projectile2D.isAmmo)
                {
                    PlayerSaveData.instance.AddCookie(character2D.skin2D);
                }

                // A wild combo appears!!!!
                combo++;
                PlayCombo();
                maxCombo = Mathf.Max(combo, maxCombo);
                boss2D.Combo = combo;
                hud.Combo = combo;
                boss2D.Eat();

                if (isLifeActive && hit.projectile2D.appliesDamage)
                {
                    // life += knockOutBase + combo on hit bonus
                    float comboBonus = (character2D.skin2D != null) ? character2D.skin2D.damage : 10; //replacing from 10 to Skin Damage
                    life += Mathf.FloorToInt(comboBonus + 10 * (combo - 1));

                    boss2D.CurrentSatisfaction = life;
                    boss2D.CurrentSatisfactionPercent = (float)life / nodeInfo.enemyLife;
                    boss2D.RemainingSatisfaction = nodeInfo.enemyLife - life;
                    boss2D.RemainingSatisfactionPercent = (float)(nodeInfo.enemyLife - life) / nodeInfo.enemyLife;

                    hud.Life = life;

                    // Uses the distance the boss last received from Update. When a distance goal
                    // is active, winning needs both the distance and full life.
                    bool distanceReached = boss2D.CurrentDistance >= nodeInfo.escapeDistance;
                    bool lifeReached     = life >= nodeInfo.enemyLife;

                    // limit to max 100% life
                    life = Mathf.Min(life, nodeInfo.enemyLife);

                    if ((isDistanceActive && distanceReached && lifeReached) || 
                        (!isDistanceActive && lifeReached))
                    {
                        // combo is set to -1 before the coroutine starts, so hits still in flight
                        // cannot score again.
                        combo = -1;
                        StartCoroutine(EndGameReason(Reason.KillBoss));
                    }
                    else if (isAmmoActive && totalShots >= nodeInfo.ammoLimit)
                    {
                        combo = -1;
                        StartCoroutine(EndGameReason(Reason.OutOfAmmo));
                    }
                }

                Destroy(hit.projectile2D.gameObject);
            }
            else
            {
                // Hits on objects tagged "Deco" count toward accuracy, but they do not build or
                // break a combo.
                if (hit.collision2D.gameObject.tag == "Deco")
                {
                    shotsHit++;
                    boss2D.Hits = shotsHit;
                }
                else
                {
                    EventTrackingHits(false, hit);
                    ShowHiena();
                    combo = 0;
                    hud.Combo = 0;
                    shotsFailed ++;
                    boss2D.FailedShots = shotsFailed;

                    // The last shot missing ends the level as OutOfAmmo, once totalShots has
                    // reached the limit.
                    if (isAmmoActive && totalShots >= nodeInfo.ammoLimit)
                    {
                        combo = -1;
                        StartCoroutine(EndGameReason(Reason.OutOfAmmo));
                    }
                }
            }

            // Both ratios use totalShots, which enemy hits reduce. They are refreshed after every
            // hit that is handled while the game is live.
            boss2D.Accuracy = (float)shotsHit / totalShots;
            boss2D.FailedShotsPercent = (float)shotsFailed / totalShots;
        }
    }

    void OnProjectileFire(Projectile2D projectile)
    {
        // Only ammo projectiles are counted. With an ammo limit, shots past the limit are ignored
        // here.
        if (!projectile.isAmmo) return;
        if (totalShots < nodeInfo.ammoLimit || !isAmmoActive)
        {
            var analyticsResult = new Dictionary<string, object>() {
                { "scene", isJungle ? "jungle" : isSavana ? "savana" : isMountain ? "mountain" : isValley ? "valley" : "unknown" },
            };
            Analytics.CustomEvent("fire", analyticsResult);

            totalShots++;
            timeSinceLastShot = 0;
            boss2D.TimeSinceLastShot = timeSinceLastShot;
            boss2D.TotalShots = totalShots;
            boss2D.TotalShotsPercent = (float)totalShots / nodeInfo.ammoLimit;

            if (isAmmoActive)
            {
                // Example: an ammoLimit of 10 with 3 fired leaves 7 shots, which is 0.7 remaining.
                boss2D.RemainingAmmo = nodeInfo.ammoLimit - totalShots;
                boss2D.RemainingAmmoPercent = (float)(nodeInfo.ammoLimit - totalShots) / nodeInfo.ammoLimit;

                hud.Ammo = nodeInfo.ammoLimit - totalShots;
            }
        }
    }

    void OnKillPlayer(Boss2D boss)
    {
        if(!gameEnded) StartCoroutine(EndGameReason(Reason.Die));
    }

    void OnHurtPlayer()
    {
        // Any hurt to the player ends the level as Die.
        OnKillPlayer(null);
    }

    void OnSurrender()
    {
        if (!gameEnded) StartCoroutine(EndGameReason(Reason.Surrender));
    }

    void OnRetry()
    {
        if (!gameEnded) StartCoroutine(EndGameReason(Reason.Retry));
    }

    IEnumerator EndGameReason(Reason reason)
    {
        // Set before anything else so Update stops and the player and pause handlers ignore
        // further events.
        gameEnded = true;

        m_cameraAnimator.SetInteger("TutorialID", -1); //to make sure all tutorials are out

        // The pause-menu and booster buttons do nothing until ApplyReset adds these listeners
        // back.
        PauseExitButton.onClick.RemoveListener(this.OnSurrender);
        PauseRetryButton.onClick.RemoveListener(this.OnRetry);
        CookieBoosterButton.onClick.RemoveListener(this.Booster_Cookie);

        enemy2D.Flee();

        if(disableOnEndOfLevel != null) disableOnEndOfLevel.Stop();

        // Only DistanceReached and KillBoss count as finishing the level.
        bool didFinishLevel = false;

        switch (reason)
        {
            case Reason.Die:
                character2D.Escape();
                boss2D.Celebrate();
                character2D.speed = 2; //to slow down, let's play Chase me Silex
                break;
            case Reason.DistanceReached:
                didFinishLevel = true;
                character2D.Celebrate();
                boss2D.Sad();
                break;
            case Reason.KillBoss:
                didFinishLevel = true;
                character2D.Celebrate();
                boss2D.Sad();
                break;
            case Reason.OutOfAmmo:
                character2D.Sad();
                boss2D.Celebrate();
                break;
            case Reason.Timeout:
                character2D.Sad();
                boss2D.Celebrate();
                break;
            case Reason.Surrender:
                character2D.Sad();
                boss2D.Celebrate();
                break;
            case Reason.Retry:
                var analyticsResult = new Dictionary<string, object>() {
                    { "scene", isJungle ? "jungle" : isSavana ? "savana" : isMountain ? "mountain" : isValley ? "valley" : "unknown" },
                };
                Analytics.CustomEvent("retry", analyticsResult);
                character2D.Sad();
                boss2D.Celebrate();
                break;
        }
        
        // Losses the player chose, Retry and Surrender, play no lose sound. Die, OutOfAmmo and
        // Timeout do.
        if (!didFinishLevel &&
            reason != Reason.Retry &&
            reason != Reason.Surrender)
        {
            PlayLoseSound();
        }

        if (didFinishLevel)
        {
            // save game stats
            PlayerSaveData data = PlayerSaveData.instance;
            // Soft currency is given on every finish, including repeats of a level already
            // finished.
            data.currency += nodeInfo.softCurrency;

            // Looks up this level's statistics entry by node name and creates one on the first
            // finish.
            PlayerSaveData.FinishLevelStatistics stats = data.finishedLevels.Find(x => x.name == nodeInfo.gameObject.name);
            if (stats == null)
            {
                stats = new PlayerSaveData.FinishLevelStatistics(nodeInfo.gameObject.name);
                data.finishedLevels.Add(stats);
            }

            // Each setter keeps the better of this run and the earlier entries.
            stats.bestTime = timeSinceStart;
            stats.lessFailedHits = shotsFailed;
            stats.lessDistanceWalked = Mathf.FloorToInt((character2D.transform.position - characterStart).magnitude);
            stats.maxCombo = maxCombo;
            stats.totalShots = totalShots;
            
            data.SaveGame();

            // update map state
            PathGraphNodeInfo[] levels = Camera.main.GetComponentsInChildren<PathGraphNodeInfo>(true);
            System.Array.ForEach(levels, x => x.OnMapProgressUpdate());

            data.CheckAchievements();
        }
        
        EventTrackingEndGame(didFinishLevel);

        Dictionary<string, object> analytics = new Dictionary<string, object>();
        analytics["Level"] = nodeInfo.name;
        analytics["Reason"] = reason.ToString();
        analytics["Walked_Distance"] = Mathf.RoundToInt((character2D.transform.position - characterStart).magnitude);
        // Shots include earlier attempts kept by ApplyReset. The other values come from the
        // current attempt or from the running maxima.
        analytics["Total_Shots"] = totalShots + totalShotsReplayed;
        analytics["Total_Hits"] = shotsHit;
        analytics["Life"] = life;
        analytics["Max_Time_Between_Shots"] = maxTimeSinceLastShot;
        analytics["Max_Time_Since_Last_Hit"] = maxTimeSinceLastHit;
        analytics["Max_Combo"] = maxCombo;

        Analytics.CustomEvent("level_finish", analytics);

        hud.Combo = 0;

        // seconds to last enemy action
        yield return new WaitForSeconds(3);
        
        // Retry and Surrender unload the level. A win shows the level's closing vignettes, and a
        // loss clears them before the lose sequence.
        if (reason == Reason.Retry)
        {
            LevelSelectionLoader.instance.UnloadRetry();
        }
        else if (reason == Reason.Surrender)
        {
            LevelSelectionLoader.instance.Unload();
        }
        else if (didFinishLevel)
        {
            VignetteController.instance.vignettes = nodeInfo.vignettesEnd;
            Camera.main.GetComponent<Animator>().SetTrigger("LevelWin");
        }
        else if (reason == Reason.Die ||
                 reason == Reason.DistanceReached ||
                 reason == Reason.OutOfAmmo ||
                 reason == Reason.Timeout)
        {
            VignetteController.instance.vignettes = null;
            Camera.main.GetComponent<Animator>().SetTrigger("LevelLost");
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // has to ensure pause works !!!
            Time.timeScale = 0;

            // The Pause trigger is set only when layer 1 of the camera animator is in the
            // "Unpaused" state, so it is not triggered again while already paused.
            if (m_cameraAnimator.GetCurrentAnimatorStateInfo(1).shortNameHash == Animator.StringToHash("Unpaused"))
            {
                m_cameraAnimator.SetTrigger("Pause");
            }
        }
    }

    public void OnShakeCamera()
    {
        // Copies this level's shake strength and duration into the camera's CameraShake before
        // each shake.
        CameraShake camshake = Camera.main.GetComponent<CameraShake>();
        camshake.shakeStrength = nodeInfo.shakeStrength; 
        camshake.shakeTime = nodeInfo.shakeTime; 

        camshake.Shake();
    }
    #endregion
}
