/*
 * Builds the game's scenes in code for Play to drive: Register first creates the assets every
 * scene shares, then hands one builder per scene name to SceneManager. The preloader targets the
 * main scene, whose map nodes name the jungle stage as the scene they load. Small helpers create
 * each object with a RectTransform and its components, so every builder follows the same pattern.
 * The static assets (the localization document, the mixer, sprites, skins and the boss controller)
 * must exist before any builder runs. The object and state names are the paths and "Layer.State"
 * names that Play looks up, so renaming one breaks those lookups.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the game's scene files and assets would hold: the preloader, the main scene
/// (camera, menus, map, HUD, popups, shop, ads and the managers) and the jungle stage.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene names: Play.Boot loads Preloader by this name, the preloader's target is Main, and
    /// each map node's sceneName is Jungle.
    /// </summary>
    public const string Preloader = "Preloader";
    public const string Main = "Main";
    public const string Jungle = "level.jungle";

    // Assets shared by the scenes.
    static LocalizedDocument document;
    /// <summary>
    /// Every sound made by Sound and every snapshot made by Snapshot is attached to this mixer.
    /// </summary>
    static AudioMixer mixer;
    static AudioMixerGroup sfxGroup;
    /// <summary>
    /// One boss controller, built once and given to all three map nodes.
    /// </summary>
    static AnimatorController bossController;
    /// <summary>
    /// In the same order as the shop's ids array in BuildMain: Default, Gold, Fan.
    /// </summary>
    static Skin2DWithEffect[] skins;
    /// <summary>
    /// Each sprite is 100 pixels per world unit, so its pixel size divided by 100 gives its size in
    /// the world, which the Body colliders match.
    /// </summary>
    static Sprite characterSprite, bossSprite, cookieSprite, birdSprite, pictureSprite, blankSprite;

    /// <summary>
    /// Play.Boot calls this on every boot, so each call replaces the shared assets with fresh ones.
    /// </summary>
    public static void Register()
    {
        // The assets come first because the builders, and Item and Sound inside them, read
        // document, mixer, sfxGroup, the sprites and the skins.
        BuildAssets();
        SceneManager.Register(Preloader, BuildPreloader);
        SceneManager.Register(Main, BuildMain);
        SceneManager.Register(Jungle, BuildJungle);
    }

    #region Helpers

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        // Every object gets a RectTransform, including world objects such as the character and the
        // ground. Rect and the RectTransform casts elsewhere depend on this.
        GameObject go = new GameObject(name, typeof(RectTransform));
        // A null parent leaves the object at the scene root.
        if (parent != null) go.transform.parent = parent;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject At(GameObject go, float x, float y)
    {
        // Sets the world position, not the local one. Most parents here sit at the origin, so both
        // come out the same.
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static Sprite Blank(int width, int height)
    {
        // The pivot is at the centre and there are 100 pixels per unit. For example, Blank(300,
        // 400) gives the boss a sprite 3 by 4 units, the same size as its collider.
        return Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 100);
    }

    static LocalizedItem Item(string english, string spanish)
    {
        // Every item shares the one document, so BuildAssets must already have run.
        LocalizedItem item = ScriptableObject.CreateInstance<LocalizedItem>();
        Serialized.Set(item, "m_Document", document);
        // Translations follow the document's language order, English first and Spanish second.
        // Placeholders such as {0} are kept the same in both.
        Serialized.Set(item, "m_Translations", Serialized.Array(typeof(LocalizedItem), "TranslationInfo",
            new object[] { "m_Text", english }, new object[] { "m_Text", spanish }));
        return item;
    }

    static LocalizedText Text(string name, Transform parent, LocalizedItem item)
    {
        // The item may be null, as it is for the speech panel and vignette texts.
        LocalizedText text = Make(name, parent, typeof(LocalizedText)).GetComponent<LocalizedText>();
        text.localizedItem = item;
        return text;
    }

    static Button Button(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        GameObject go = Make(name, parent, typeof(Image), typeof(Button));
        Button button = go.GetComponent<Button>();
        // The button's image is set to the same object's Image, which makes it the target graphic
        // for the Button's states.
        button.image = go.GetComponent<Image>();
        // A null listener leaves onClick empty here. The rate, cookie booster and vignette buttons
        // are built this way.
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static AudioSource Sound(string name, Transform parent, float seconds)
    {
        GameObject go = Make(name, parent, typeof(AudioSource), typeof(AudioSourceWrapper));
        AudioSource source = go.GetComponent<AudioSource>();
        // One mono channel at 44100 samples per second. For example, 0.5 seconds gives 22050
        // samples.
        source.clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        source.outputAudioMixerGroup = sfxGroup;
        // The wrapper points at the source on its own object. Callers that need the wrapper, such
        // as BuildVignettes, get it with GetComponent on the AudioSource that is returned.
        go.GetComponent<AudioSourceWrapper>().source = source;
        return source;
    }

    static RectTransform Rect(string name, Transform parent)
    {
        // This cast cannot fail, because Make always adds a RectTransform.
        return (RectTransform)Make(name, parent).transform;
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Make(name, parent, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
    }

    static GameObject Canvas(string name, Transform parent)
    {
        // Canvases start inactive; the camera states' UIStateMachine behaviours are left to show
        // them.
        return Inactive(Make(name, parent, typeof(Canvas), typeof(CanvasGroup)));
    }

    static GameObject Body(string name, Transform parent, Sprite sprite, float width, float height, string tag)
    {
        // Width and height are the collider's size in world units. They are chosen to match the
        // sprite's size at 100 pixels per unit.
        GameObject go = Make(name, parent, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D));
        go.tag = tag;
        go.GetComponent<SpriteRenderer>().sprite = sprite;
        go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
        return go;
    }

    static T Behaviour<T>(Action<T> setup = null) where T : StateMachineBehaviour
    {
        T b = ScriptableObject.CreateInstance<T>();
        // Setup runs before the behaviour is returned, so it is fully configured by the time
        // AddState receives it.
        if (setup != null) setup(b);
        return b;
    }

    static Animator CameraAnimator
    {
        // Read at call time, so the button lambdas find the camera's animator only when clicked.
        // By then BuildMain has already assigned the controller.
        get { return Camera.main.GetComponent<Animator>(); }
    }

    #endregion

    #region Assets

    static void BuildAssets()
    {
        document = ScriptableObject.CreateInstance<LocalizedDocument>();
        // English uses Roboto and Spanish uses Roboto Slab in bold. Item writes its translations
        // in this same order.
        Serialized.Set(document, "m_SupportedLanguages", Serialized.Array(typeof(LocalizedDocument), "SupportedLanguageInfo",
            new object[] { "m_Language", SystemLanguage.English, "m_Font", new Font("Roboto"), "m_FontStyle", FontStyle.Normal },
            new object[] { "m_Language", SystemLanguage.Spanish, "m_Font", new Font("Roboto Slab"), "m_FontStyle", FontStyle.Bold }));

        mixer = new AudioMixer();
        sfxGroup = new AudioMixerGroup();
        // This is the group Sound routes every effect to.
        sfxGroup.audioMixer = mixer;

        characterSprite = Blank(100, 200);
        bossSprite = Blank(300, 400);
        cookieSprite = Blank(30, 30);
        birdSprite = Blank(300, 200);
        pictureSprite = Blank(1280, 720);
        blankSprite = Blank(10, 10);

        // The arguments are name, buy mode, price, speed, damage and hits. Default costs 0, so it
        // is free.
        skins = new Skin2DWithEffect[] {
            Skin("Default", Skin2DWithEffect.BuyMode.SoftCurrency, 0, 2.3f, 10, 3),
            Skin("Gold", Skin2DWithEffect.BuyMode.SoftCurrency, 150, 2.5f, 20, 3),
            Skin("Fan", Skin2DWithEffect.BuyMode.VisitFacebook, 100, 2.3f, 10, 4),
        };

        // The boss: the base layer turns its colliders on and walks it at its speed; the action
        // layer eats and shakes.
        bossController = new AnimatorController();
        // AddTransition returns the state it was called on, as the chained calls show. In each
        // line below, the inner call gives the new state its way back, and the result becomes the
        // outer call's target.
        AnimatorControllerLayer baseLayer = bossController.AddLayer("Base Layer");
        // Idle lasts 1 second and carries the collider and jump behaviours.
        AnimatorState idle = baseLayer.AddState("Idle", 1f, Behaviour<EnableCollidersBehaviour>(), Behaviour<JumpBehaviour>());
        // Celebrate and Sad each return to Idle only on the Reset trigger.
        idle.AddTransition(baseLayer.AddState("Celebrate").AddTransition(idle, "Reset"), "Celebrate");
        idle.AddTransition(baseLayer.AddState("Sad").AddTransition(idle, "Reset"), "Sad");
        // The second layer runs the eating and shaking alongside the base layer's movement.
        AnimatorControllerLayer actions = bossController.AddLayer("Actions");
        AnimatorState awake = actions.AddState("Awake");
        // Eating and Shake last half a second each. They return to Awake with no trigger.
        awake.AddTransition(actions.AddState("Eating", 0.5f).AddTransition(awake), "Eat");
        awake.AddTransition(actions.AddState("Shake", 0.5f).AddTransition(awake), "Shake");
    }

    /// <summary>
    /// speed, damage and hits are the skin's stats. The three *Fill values are the bars shown in
    /// the shop.
    /// </summary>
    static Skin2DWithEffect Skin(string name, Skin2DWithEffect.BuyMode mode, int price, float speed, int damage, int hits)
    {
        Skin2D skin = ScriptableObject.CreateInstance<Skin2D>();
        skin.name = name;
        // Each skin gets its own 100 by 200 sprite rather than sharing characterSprite.
        Serialized.Set(skin, "_skinSprites", new Sprite[] { Blank(100, 200) });
        Skin2DWithEffect s = ScriptableObject.CreateInstance<Skin2DWithEffect>();
        s.name = name;
        s.buyMode = mode;
        s.price = price;
        s.skin = skin;
        s.preview = blankSprite;
        s.speed = speed;
        s.damage = damage;
        s.hits = hits;
        // speedFill is 3 for every skin. damageFill is damage / 5 in integer division, so damage
        // 10 gives 2 and damage 20 gives 4. hitsFill equals hits.
        s.speedFill = 3;
        s.damageFill = damage / 5;
        s.hitsFill = hits;
        return s;
    }

    #endregion

    #region Preloader

    static void BuildPreloader()
    {
        // The preloader is a root object with its own small animator, separate from the camera's
        // controller.
        GameObject go = Make("Preloader", null, typeof(Animator), typeof(Preloader));
        AnimatorController intro = new AnimatorController();
        AnimatorControllerLayer layer = intro.AddLayer("Base Layer");
        // A 1-second Intro state, followed by Ended with no trigger.
        layer.AddState("Intro", 1f).AddTransition(layer.AddState("Ended"));
        go.GetComponent<Animator>().runtimeAnimatorController = intro;

        Preloader preloader = go.GetComponent<Preloader>();
        preloader.targetSceneName = Main;
        // The text item formats the percentage the same way in both languages, so 42 shows as
        // "42%".
        preloader.textPercent = Text("Percent", go.transform, Item("{0}%", "{0}%"));
        preloader.fillPercent = Make("Fill", go.transform, typeof(Slider)).GetComponent<Slider>();
    }

    #endregion

    #region Main scene

    static void BuildMain()
    {
        // The Menu snapshot is used twice: once as the loader's menu snapshot and once as the
        // vignettes' exit snapshot.
        AudioMixerSnapshot menuSnapshot = Snapshot("Menu"), ingameSnapshot = Snapshot("Ingame");

        GameObject cam = Make("Main Camera", null, typeof(Camera), typeof(CameraShake), typeof(Animator));
        // The MainCamera tag is what makes Camera.main find this camera. Play, the helpers and
        // BuildJungle's screen edges all depend on it.
        cam.tag = "MainCamera";
        // Placed 10 units back so that objects at z 0 lie in front of it.
        cam.transform.position = new Vector3(0, 0, -10);
        // Every canvas is a child of the camera. Play.Find resolves paths such as
        // "Main.Title/Play" from here.
        Transform camT = cam.transform;

        GameObject managers = Make("Managers", null);
        PlayerSaveData save = Make("PlayerSaveData", managers.transform, typeof(PlayerSaveData)).GetComponent<PlayerSaveData>();
        LevelSelectionLoader loader = Make("LevelSelectionLoader", managers.transform, typeof(LevelSelectionLoader)).GetComponent<LevelSelectionLoader>();
        IAPShopping iap = Make("IAPShopping", managers.transform, typeof(IAPShopping)).GetComponent<IAPShopping>();
        Make("ShowAdsInfo", managers.transform, typeof(ShowAdsInfo));
        Make("QualitySelection", managers.transform, typeof(QualitySelection));
        Make("SocialLogin", managers.transform, typeof(SocialLogin));
        NotificationHandler reminders = Make("NotificationHandler", managers.transform, typeof(NotificationHandler)).GetComponent<NotificationHandler>();
        // Each reminder has an English line and a Spanish line.
        reminders.title = Item("The boss is hungry!", "¡El jefe tiene hambre!");
        reminders.message = Item("Come back and feed it some cookies.", "Vuelve y dale galletas.");
        AudioSettings audioSettings = Make("AudioSettings", managers.transform, typeof(AudioSettings)).GetComponent<AudioSettings>();
        audioSettings.audioMixer = mixer;
        audioSettings.AudioSource = Sound("Preview", audioSettings.transform, 0.5f);
        // The name of the mixer parameter that AudioSettings drives.
        audioSettings.Parameter = "SFX Volume";

        // One shared seeds item serves the title, shop, win and lost totals.
        LocalizedItem seedsText = Item("{0}", "{0}");
        AppVersion version = ScriptableObject.CreateInstance<AppVersion>();
        version.strValue = "1.0.3";

        // Title
        GameObject title = Canvas("Main.Title", camT);
        // Play.StartStage presses this button, then waits for the Main.Map state.
        Button("Play", title.transform, () => CameraAnimator.SetTrigger("Map"));
        Button("Shop", title.transform, () => CameraAnimator.SetTrigger("Shop"));
        // The true argument makes the search include inactive children.
        SocialLogin social = managers.GetComponentInChildren<SocialLogin>(true);
        Button("Achievements", title.transform, social.OnShowAchievements);
        Make("Version", title.transform, typeof(Text), typeof(VersionToTextField)).GetComponent<VersionToTextField>().version = version;
        LocalizedText titleSeeds = Text("Seeds", title.transform, seedsText);
        Make("Title Text", title.transform, typeof(Text), typeof(PerLanguageFont)).GetComponent<PerLanguageFont>().pairs =
            new PerLanguageFont.Pair[] { new PerLanguageFont.Pair { language = SystemLanguage.Japanese, font = new Font("Noto Sans JP") } };
        GameObject backgrounds = Make("Backgrounds", title.transform, typeof(BackgroundSelection));
        Make("Jungle Background", backgrounds.transform, typeof(SpriteRenderer), typeof(Animator));
        Make("Savana Background", backgrounds.transform, typeof(SpriteRenderer), typeof(Animator));
        // The two purchase buttons' RectTransforms are kept so they can be handed to IAPShopping
        // at the end of BuildMain.
        RectTransform noAds = (RectTransform)Button("No Ads", title.transform, iap.PurchaseNoAds).transform;
        RectTransform unlockAll = (RectTransform)Button("Unlock Everything", title.transform, iap.PurchaseUnlockEverything).transform;
        Button("Restore", title.transform, iap.RestorePurchases);
        // The load lock is handed to PlayerSaveData as gameLoadLocker at the end of BuildMain.
        RectTransform loadLock = Rect("Load Lock", title.transform);

        // Map
        GameObject map = Canvas("Main.Map", camT);
        Button("Back", map.transform, () => CameraAnimator.SetTrigger("Main Menu"));
        BuildMap(map.transform);

        // Loading
        GameObject loading = Canvas("Main.Loading", camT);
        GameObject progress = Make("Progress", loading.transform, typeof(Slider));
        // "Loading {0}%" and its Spanish form both keep the one placeholder.
        Text("Text", progress.transform, Item("Loading {0}%", "Cargando {0}%"));

        // In-game HUD
        GameObject hudGo = Canvas("Main.Ingame - HUD", camT);
        BuildHud(hudGo, save);

        // Pause menu
        GameObject pause = Canvas("Pause.Paused", camT);
        PauseMenu pauseMenu = pause.AddComponent<PauseMenu>();
        UnityEngine.Events.UnityAction resume = () => CameraAnimator.SetTrigger("Resume");
        // Resume, Retry and Surrender all fire the same Resume trigger here.
        pauseMenu.resume = Button("Resume", pause.transform, resume);
        pauseMenu.retry = Button("Retry", pause.transform, resume);
        pauseMenu.surrender = Button("Surrender", pause.transform, resume);

        // Ads
        GameObject adsGo = Canvas("Main.Ads", camT);
        ShowAds showAds = adsGo.AddComponent<ShowAds>();

        // End popups
        GameObject win = Canvas("Main.Win", camT);
        IngameClosePopup winPopup = win.AddComponent<IngameClosePopup>();
        // The earned and total texts sit under the Seeds container, which gives the paths
        // "Main.Win/Seeds/Earned" and "Main.Win/Seeds/Total".
        winPopup.seedsContainer = Rect("Seeds", win.transform);
        winPopup.earnedSeeds = Text("Earned", winPopup.seedsContainer, Item("+{0}", "+{0}"));
        winPopup.totalSeeds = Text("Total", winPopup.seedsContainer, seedsText);
        // Besides this button, the win popup gets the shared Map, Main Menu and Retry buttons.
        Button("Next Stage", win.transform, winPopup.Close_NextStage);
        PopupButtons(win.transform, winPopup);

        GameObject lost = Canvas("Main.Lost", camT);
        IngameClosePopup lostPopup = lost.AddComponent<IngameClosePopup>();
        // Only the lost popup has a reference to the ads, which it uses for its continue-by-video
        // button.
        lostPopup.showAds = showAds;
        lostPopup.watchVideo = Button("Watch Video", lost.transform, lostPopup.Continue_Video);
        lostPopup.paySeeds = Button("Pay Seeds", lost.transform, lostPopup.Continue_Pay);
        lostPopup.totalSeeds = Text("Total", lost.transform, seedsText);
        PopupButtons(lost.transform, lostPopup);

        // Story pictures
        VignetteController vignettes = BuildVignettes(camT);

        // Shop
        GameObject shop = Canvas("Main.Shop", camT);
        Button("Close", shop.transform, () => CameraAnimator.SetTrigger("Close"));
        LocalizedText shopSeeds = Text("Seeds", shop.transform, seedsText);
        // The preview root sits at the scene root rather than under the camera, and it starts
        // inactive. The activator on the shop canvas holds the reference to it.
        GameObject shopRoot = Inactive(Make("Shop Preview Root", null));
        shop.AddComponent<ShopRenderingActivator>().root = shopRoot;
        LocalizedItem equip = Item("Equip", "Equipar"), money = Item("{0}", "{0}");
        // These ids run parallel to skins, and the loop runs to skins.Length, so this array needs
        // at least as many entries as there are skins.
        string[] ids = { "Default", "Gold", "Fan" };
        for (int i = 0; i < skins.Length; i++)
            ShopButton(shop.transform, ids[i], skins[i], equip, money);

        // Rate dialog
        GameObject rate = Canvas("Main.Rate", camT);
        RateGame rateGame = rate.AddComponent<RateGame>();
        // The rate buttons have no listeners here and are stored in RateGame's fields by name.
        Serialized.Set(rateGame, "rateGame", Button("Rate", rate.transform, null));
        Serialized.Set(rateGame, "remindLater", Button("Later", rate.transform, null));
        Serialized.Set(rateGame, "neverAskAgain", Button("Never", rate.transform, null));

        // The managers' references
        save.version = version;
        save.softCurrencyText = new LocalizedText[] { titleSeeds, shopSeeds };
        save.gameLoadLocker = loadLock;
        loader.menuSnapshot = menuSnapshot;
        loader.ingameSnapshot = ingameSnapshot;
        loader.showAds = showAds;
        vignettes.storySnapshot = Snapshot("Story");
        vignettes.exitSnapshot = menuSnapshot;
        iap.iapNoAdsButton = noAds;
        iap.iapUnlockEverythingButton = unlockAll;
        // Only the title's seeds text is given as a money holder.
        iap.moneyHolders = new RectTransform[] { (RectTransform)titleSeeds.transform };

        // The controller is assigned after every canvas exists.
        cam.GetComponent<Animator>().runtimeAnimatorController = CameraController();
    }

    static AudioMixerSnapshot Snapshot(string name)
    {
        AudioMixerSnapshot snapshot = new AudioMixerSnapshot();
        snapshot.name = name;
        // Snapshots belong to the shared mixer.
        snapshot.audioMixer = mixer;
        return snapshot;
    }

    static void PopupButtons(Transform parent, IngameClosePopup popup)
    {
        // The same three names on both popups give paths such as "Main.Win/Map" and
        // "Main.Lost/Retry".
        Button("Map", parent, popup.Close_ReturnToMap);
        Button("Main Menu", parent, popup.Close_MainMenu);
        Button("Retry", parent, popup.Close_Retry);
    }

    /// <summary>
    /// Three jungle stages; each node links back to the one before it, so finishing a stage unlocks
    /// the next.
    /// </summary>
    static void BuildMap(Transform parent)
    {
        GameObject graphGo = Make("Path Graph", parent, typeof(PathGraph), typeof(Zoom2D));
        AudioSource click = graphGo.AddComponent<AudioSource>();
        // 8820 samples at 44100 Hz makes a 0.2-second click.
        click.clip = AudioClip.Create("Click", 8820, 1, 44100, false);
        graphGo.AddComponent<AudioSourceWrapper>().source = click;
        // The zoom's only target is the graph's own RectTransform.
        Serialized.Set(graphGo.GetComponent<Zoom2D>(), "targets", new RectTransform[] { (RectTransform)graphGo.transform });
        ((RectTransform)parent).sizeDelta = new Vector2(1280, 720);
        ((RectTransform)graphGo.transform).sizeDelta = new Vector2(1280, 720);

        PathGraph graph = graphGo.GetComponent<PathGraph>();
        PathGraphNodeInfo[] stages = new PathGraphNodeInfo[3];
        for (int i = 0; i < stages.Length; i++)
        {
            // Nodes are named "Jungle 1" to "Jungle 3". Play builds the path "Main.Map/Path
            // Graph/" + stage from these names.
            GameObject node = Make("Jungle " + (i + 1), graphGo.transform, typeof(Image), typeof(Button), typeof(PathGraphNodeInfo));
            // The nodes sit at x of -4, 0 and 4.
            node.transform.position = new Vector3(-4 + 4 * i, 0, 0);
            stages[i] = node.GetComponent<PathGraphNodeInfo>();
            // All three stages load the same jungle scene. They differ only in the settings
            // assigned below.
            stages[i].sceneName = Jungle;
            stages[i].bossController = bossController;
            PathGraph.Node n = new PathGraph.Node();
            n.gameObject = node;
            // The Connection's _index is the position of the earlier node in graph.nodes. It lines
            // up because nodes are added in order.
            if (i > 0) n.connections.Add(new PathGraph.Connection { _index = i - 1 });
            graph.nodes.Add(n);
            // Each node's nextStage is set once the next node exists, so the last stage has none.
            if (i > 0) stages[i - 1].nextStage = stages[i];
        }
        // Runs once, after all nodes have been added, so the graph processes the complete list.
        graph.OnAfterDeserialize();

        // Stage 1 opens with two pictures and the first tutorial; stage 2 limits the ammo; stage 3
        // is an escape against the clock. The boss catches a player who stands still after about
        // half a minute, on stage 3 only once the alarm has run out.
        stages[0].vignettesStart = new PathGraphNodeInfo.Vignette[] {
            new PathGraphNodeInfo.Vignette { image = pictureSprite, localizedItem = Item("A hungry gorilla wakes up.", "Un gorila hambriento despierta.") },
            new PathGraphNodeInfo.Vignette { image = pictureSprite, localizedItem = Item("Feed it before it catches you!", "¡Dale de comer antes de que te atrape!") },
        };
        // The tutorial is set through Serialized.Set, since the code never assigns it directly.
        Serialized.Set(stages[0], "tutorial", PathGraphNodeInfo.TutorialType.Startup);
        stages[0].bossSpeed = 0.18f;
        stages[1].bossSpeed = 0.2f;
        // Play.LoseStage overwrites ammoLimit on the node before starting the stage, setting it to
        // 1.
        stages[1].ammoLimit = 6;
        stages[1].softCurrency = 120;
        stages[2].bossSpeed = 0.1f;
        // Stage 3 has the lowest boss speed of the three, with a 45-second limit and an escape
        // distance of 8.
        stages[2].timeToLoose = 45f;
        stages[2].escapeDistance = 8;
        stages[2].softCurrency = 150;
    }

    static void BuildHud(GameObject hudGo, PlayerSaveData save)
    {
        Transform hudT = hudGo.transform;
        IngameHUD hud = hudGo.AddComponent<IngameHUD>();

        hud.life = Rect("LifeBar", hudT);
        // Each HUD element gets a container RectTransform, plus its text and fill children.
        hud.lifeText = Text("Text", hud.life, Item("{0}/{1}", "{0}/{1}"));
        hud.lifeFill = Make("Fill", hud.life, typeof(Image)).GetComponent<Image>();
        hud.ammo = Rect("Ammo", hudT);
        hud.ammoText = Text("Text", hud.ammo, Item("{0}", "{0}"));
        hud.ammoIcon = Make("Icon", hud.ammo, typeof(Image)).GetComponent<Image>();
        hud.alarm = Rect("Alarm", hudT);
        // {1:00} pads to two digits, so 5 seconds of 45 shows as "0:05 / 0:45".
        hud.alarmText = Text("Text", hud.alarm, Item("{0}:{1:00} / {2}:{3:00}", "{0}:{1:00} / {2}:{3:00}"));
        hud.alarmFill = Make("Fill", hud.alarm, typeof(Image)).GetComponent<Image>();
        hud.chrono = Rect("Chrono", hudT);
        hud.chronoText = Text("Text", hud.chrono, Item("{0}:{1:00}", "{0}:{1:00}"));
        hud.distance = Rect("Distance", hudT);
        hud.distanceText = Text("Text", hud.distance, Item("{0}/{1} m", "{0}/{1} m"));
        hud.distanceFill = Make("Fill", hud.distance, typeof(Image)).GetComponent<Image>();
        GameObject combo = Make("Combo", hudT, typeof(Animator));
        hud.comboText = Text("Text", combo.transform, Item("x{0}", "x{0}"));
        Particles("PS.Combo", combo.transform);

        // The booster button has no listener here. Its Fill and Shine sit under it.
        hud.cookieBoosterButton = Button("Cookie Booster", hudT, null);
        Make("Fill", hud.cookieBoosterButton.transform, typeof(Image));
        GameObject shine = Make("Shine", hud.cookieBoosterButton.transform, typeof(UnscaledTimeParticleSystem));
        // The shine's particle object starts inactive, and PlayerSaveData holds the reference to
        // it.
        save.onCookieActiveShine = Inactive(Make("PS", shine.transform, typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        save.onCookieComplete = Sound("Cookie Complete", hudT, 1f);
        // The first-cookie tutorial object starts inactive.
        save.firstTimeCookieTutorial = Inactive(Make("First Cookie", hudT));

        Button pauseButton = Button("Pause", hudT, () => CameraAnimator.SetTrigger("Pause"));
        // LinkActivated on the pause button is given the separate Pause Icon object as its linked
        // object.
        pauseButton.gameObject.AddComponent<LinkActivated>().linkedGameObjects = new GameObject[] { Make("Pause Icon", hudT) };

        Inactive(Make("LeftTouchPanel", hudT));
        Inactive(Make("RightTouchPanel", hudT));
        // Play.StartStage closes this panel if it is active, through "Main.Ingame -
        // HUD/SpeechPanel/Close".
        GameObject speech = Inactive(Make("SpeechPanel", hudT));
        Text("Text", speech.transform, null);
        // CloseSpeech is the trigger that leaves the tutorial layer's Speech state.
        Button("Close", speech.transform, () => CameraAnimator.SetTrigger("CloseSpeech"));
        Inactive(Make("Seed", hudT, typeof(Animator)));

        // Starts inactive. Play.StartStage waits up to 5 seconds for it to be inactive again.
        GameObject hintsGo = Inactive(Make("Hints", hudT));
        IngameHints hints = hintsGo.AddComponent<IngameHints>();
        // Each hint comes as a panel and its arrow, for ammo, life, distance and alarm.
        hints.ammo = Rect("Ammo", hintsGo.transform);
        hints.ammoArrow = Rect("Ammo Arrow", hintsGo.transform);
        hints.life = Rect("Life", hintsGo.transform);
        hints.lifeArrow = Rect("Life Arrow", hintsGo.transform);
        hints.distance = Rect("Distance", hintsGo.transform);
        hints.distanceArrow = Rect("Distance Arrow", hintsGo.transform);
        hints.alarm = Rect("Alarm", hintsGo.transform);
        hints.alarmArrow = Rect("Alarm Arrow", hintsGo.transform);
    }

    static VignetteController BuildVignettes(Transform parent)
    {
        // Starts inactive. Play.StartStage keeps pressing "Story.Vignettes/Next" while this object
        // is active.
        GameObject go = Inactive(Make("Story.Vignettes", parent, typeof(VignetteController)));
        AnimatorController controller = new AnimatorController();
        AnimatorControllerLayer layer = controller.AddLayer("Base Layer");
        layer.AddState("Idle");
        // Idle has the default length, while the five transition states last half a second each.
        foreach (string state in new string[] { "Vignettes In", "Next Vignette", "Prev Vignette", "First Vignette", "Vignettes Out" })
            layer.AddState(state, 0.5f);
        go.GetComponent<Animator>().runtimeAnimatorController = controller;

        VignetteController v = go.GetComponent<VignetteController>();
        v.image1 = Make("Image 1", go.transform, typeof(Image)).GetComponent<Image>();
        v.tip1 = Rect("Tip 1", go.transform);
        // The vignette texts start without an item.
        v.text1 = Text("Text", v.tip1, null);
        v.image2 = Make("Image 2", go.transform, typeof(Image)).GetComponent<Image>();
        v.tip2 = Rect("Tip 2", go.transform);
        v.text2 = Text("Text", v.tip2, null);
        v.nextButton = Button("Next", go.transform, null);
        v.prevButton = Button("Previous", go.transform, null);
        v.nextSprite = Blank(64, 64);
        v.endSprite = Blank(64, 64);
        // These GetComponent calls work because Sound adds the wrapper on the same object as the
        // AudioSource.
        v.sfxPlay = Sound("Play", go.transform, 0.5f).GetComponent<AudioSourceWrapper>();
        v.sfxNext = Sound("Next Sound", go.transform, 0.3f).GetComponent<AudioSourceWrapper>();
        v.sfxBack = Sound("Back Sound", go.transform, 0.3f).GetComponent<AudioSourceWrapper>();
        return v;
    }

    static void ShopButton(Transform parent, string id, Skin2DWithEffect skin, LocalizedItem equip, LocalizedItem money)
    {
        // Objects are named "Skin " + id, for example "Main.Shop/Skin Gold".
        GameObject go = Make("Skin " + id, parent, typeof(ShopButton2D));
        ShopButton2D button = go.GetComponent<ShopButton2D>();
        button.shopItemID = id;
        button.skin2D = skin;
        // Pressing the panel calls the shop button's BuyOrEquip.
        Button panel = Button("Panel", go.transform, button.BuyOrEquip);
        panel.image.sprite = Blank(200, 300);
        // The pressed sprite is a separate blank of the same 200 by 300 size.
        panel.spriteState = new SpriteState { pressedSprite = Blank(200, 300) };
        GameObject preview = Make("Preview", go.transform, typeof(Animator));
        Make("Body", preview.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = characterSprite;
        // The references are stored by field name through Serialized.Set.
        Serialized.Set(button, "panel", panel);
        Serialized.Set(button, "preview", preview.transform);
        Serialized.Set(button, "speedFill", Make("Speed", go.transform, typeof(Image)).GetComponent<Image>());
        Serialized.Set(button, "damageFill", Make("Damage", go.transform, typeof(Image)).GetComponent<Image>());
        Serialized.Set(button, "cookieFill", Make("Cookies", go.transform, typeof(Image)).GetComponent<Image>());
        Serialized.Set(button, "textIcon", Make("Icon", go.transform, typeof(Image)).GetComponent<Image>());
        Serialized.Set(button, "price", Text("Price", go.transform, money));
        Serialized.Set(button, "facebookSprite", Blank(32, 32));
        Serialized.Set(button, "seedSprite", Blank(32, 32));
        Serialized.Set(button, "equipText", equip);
        Serialized.Set(button, "moneyText", money);
    }

    /// <summary>
    /// The camera's states. Layer 0 moves between the menus, the loading screen, the game and its
    /// popups; layer 1 pauses; layer 2 runs the tutorial speech bubbles. Every state with a canvas
    /// shows it through UIStateMachine.
    /// </summary>
    static AnimatorController CameraController()
    {
        // The layers are added as Main, Pause and Tutorial, at indices 0, 1 and 2. Play.LayerOf
        // maps the prefixes of names such as "Main.Title" to these same indices.
        AnimatorController c = new AnimatorController();
        AnimatorControllerLayer main = c.AddLayer("Main");
        // Together with the layer name, each state name gives a full name that matches a canvas
        // name: "Main" plus "Title" gives "Main.Title".
        AnimatorState ads = main.AddState("Ads", 1f, Behaviour<UIStateMachine>());
        AnimatorState adsClosed = main.AddState("Ads Closed", 0.1f);
        AnimatorState title = main.AddState("Title", 1f, Behaviour<UIStateMachine>());
        AnimatorState map = main.AddState("Map", 1f, Behaviour<UIStateMachine>());
        // Entering Loading switches on only life. The HUD state below also turns on walking and
        // aiming, and shows both touch panels.
        AnimatorState loading = main.AddState("Loading", 1f, Behaviour<UIStateMachine>(), Behaviour<SceneLoaderBehaviour>(),
            Behaviour<SetFeaturesBehaviour>(f => f.LifeEnabled = true));
        AnimatorState ingame = main.AddState("Ingame - HUD", 1f, Behaviour<UIStateMachine>(),
            Behaviour<SetFeaturesBehaviour>(f => { f.WalkingEnabled = f.AimingEnabled = f.LifeEnabled = true; f.showPanel = SetFeaturesBehaviour.TouchPanel.Both; }));
        AnimatorState win = main.AddState("Win", 1f, Behaviour<UIStateMachine>());
        AnimatorState lost = main.AddState("Lost", 1f, Behaviour<UIStateMachine>());
        AnimatorState shop = main.AddState("Shop", 1f, Behaviour<UIStateMachine>());
        AnimatorState rate = main.AddState("Rate", 1f, Behaviour<UIStateMachine>());

        // After an ad, "Next" moves to Ads Closed, while "Back" returns straight to the game.
        ads.AddTransition(adsClosed, "Next").AddTransition(ingame, "Back");
        // From Ads Closed, the triggers choose the map, the title or loading. The last transition
        // has no trigger and also leads to the title.
        adsClosed.AddTransition(map, "Map").AddTransition(title, "Main Menu").AddTransition(loading, "Load").AddTransition(title);
        title.AddTransition(map, "Map").AddTransition(shop, "Shop").AddTransition(rate, "RateGame").AddTransition(loading, "Load");
        map.AddTransition(loading, "Load").AddTransition(title, "Main Menu");
        loading.AddTransition(ingame, "Next");
        // The game ends through LevelWin or LevelLost, or leaves through Ingame Exit to the ads.
        ingame.AddTransition(win, "LevelWin").AddTransition(lost, "LevelLost").AddTransition(ads, "Ingame Exit");
        win.AddTransition(ads, "Ingame Exit").AddTransition(ingame, "Back");
        // Both Ingame Exit and Video lead from the lost popup to the ads. "Back" returns to the
        // game.
        lost.AddTransition(ads, "Ingame Exit").AddTransition(ads, "Video").AddTransition(ingame, "Back");
        shop.AddTransition(title, "Close");
        rate.AddTransition(title, "LevelClose");

        AnimatorControllerLayer pause = c.AddLayer("Pause");
        AnimatorState unpaused = pause.AddState("Unpaused");
        // Paused is entered on "Pause", which the HUD's pause button fires, and left on "Resume".
        unpaused.AddTransition(pause.AddState("Paused", 1f, Behaviour<UIStateMachine>()).AddTransition(unpaused, "Resume"), "Pause");

        AnimatorControllerLayer tutorial = c.AddLayer("Tutorial");
        AnimatorState none = tutorial.AddState("No Tutorial");
        LocalizedItem speech = Item("Drag on the left and let go to throw!", "¡Arrastra a la izquierda y suelta para lanzar!");
        // DoTutorial shows the speech state with its throwing hint, and CloseSpeech returns to No
        // Tutorial.
        none.AddTransition(tutorial.AddState("Speech", 1f, Behaviour<ShowSpeechBehaviour>(s => s.speechText = speech)).AddTransition(none, "CloseSpeech"), "DoTutorial");
        return c;
    }

    #endregion

    #region Jungle stage

    static void BuildJungle()
    {
        // Play.StartStage waits for GameplayReceiver.instance to be non-null, along with the HUD
        // state, before it plays.
        GameObject stage = Make("Stage", null, typeof(AudioSource), typeof(AudioSourceWrapper), typeof(GameplayReceiver));
        stage.GetComponent<AudioSourceWrapper>().source = stage.GetComponent<AudioSource>();
        Transform root = stage.transform;
        GameplayReceiver receiver = stage.GetComponent<GameplayReceiver>();
        // Both combo clips are 22050 samples, or 0.5 seconds. The lose clips below are 1 second
        // each.
        receiver.comboClip = new AudioClip[] { AudioClip.Create("Combo 2", 22050, 1, 44100, false), AudioClip.Create("Combo 3", 22050, 1, 44100, false) };
        receiver.randomLoseSounds = new AudioClip[] { AudioClip.Create("Lose A", 44100, 1, 44100, false), AudioClip.Create("Lose B", 44100, 1, 44100, false) };
        // The receiver's disableOnEndOfLevel field holds this 60-second music source.
        receiver.disableOnEndOfLevel = Sound("Music", root, 60f);

        // Prefabs are kept under an inactive holder, so they neither run nor collide.
        Transform prefabs = Inactive(Make("Prefabs", root)).transform;
        ParticleSystem hitBoss = Particles("Hit Boss", prefabs);
        ParticleSystem.MainModule hitBurst = hitBoss.main;
        // MainModule is Unity's access to the system's settings, so assigning through the local
        // copy still changes hitBoss.
        hitBurst.duration = 0.5f;
        Projectile2D cookie = Cookie("Cookie", prefabs, hitBoss);
        // There are two cookie prefabs: the plain one for the weapon and the booster one for the
        // receiver. Only the booster has appliesParallisis set.
        receiver.cookieBulletType = Cookie("Cookie Booster", prefabs, hitBoss);
        receiver.cookieBulletType.appliesParallisis = true;
        Make("Projectile Spawner", root, typeof(ProjectileSpawner));

        // The character, with its weapon.
        GameObject character = At(Body("Character", root, characterSprite, 1, 2, "Player"), -4, -2);
        // Gravity is off, so the body stays at y = -2 where it was placed.
        character.GetComponent<Rigidbody2D>().gravityScale = 0;
        character.AddComponent<Character2D>();
        Controller2D controller = character.AddComponent<Controller2D>();
        controller._renderer = character.GetComponent<SpriteRenderer>();
        character.GetComponent<Animator>().runtimeAnimatorController = CharacterController();
        character.GetComponent<Character2D>().sfxFootStep = Sound("Footstep", character.transform, 0.2f);
        // The weapon sits at (0.5, 0.5) from the character, and its aim point a further (1, 1)
        // from the weapon.
        GameObject weaponGo = Make("Weapon", character.transform, typeof(Weapon2D));
        weaponGo.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
        Weapon2D weapon = weaponGo.GetComponent<Weapon2D>();
        weapon.bulletType = cookie;
        weapon.firePulse = 3f;
        weapon.aimPoint = Make("Aim Point", weaponGo.transform).transform;
        weapon.aimPoint.localPosition = new Vector3(1, 1, 0);
        weapon.aimLaser = Particles("Aim Laser", weaponGo.transform);
        weapon.sfxFire = Sound("Fire", weaponGo.transform, 0.3f);
        controller.weapon = weapon;
        // CharacterClipEvents calls Aim on the weapon each frame the character aims, and Fire on
        // the first frame after aiming stops.
        character.AddComponent<CharacterClipEvents>().weapon = weapon;

        // The boss.
        GameObject bossGo = At(Body("Boss", root, bossSprite, 3, 4, "Enemy"), 4, -1);
        // The controller's default: the boss faces the character.
        bossGo.AddComponent<Animator>().SetFloat("Orientation", -1);
        bossGo.GetComponent<Rigidbody2D>().gravityScale = 0;
        Boss2D boss = bossGo.AddComponent<Boss2D>();
        // The boss's three sounds last half a second each.
        boss.sfxEat = Sound("Eat", bossGo.transform, 0.5f);
        boss.sfxMissed = Sound("Missed", bossGo.transform, 0.5f);
        boss.sfxStomach = Sound("Stomach", bossGo.transform, 0.5f);
        // The camera follows the character; nothing past the stage's right end shows.
        character.AddComponent<FollowCamera2D>().limiterRight = At(Make("Limiter Right", root), 10, 0).transform;

        // The enemy waits by the camera and is left out of the game (Enemy2D turns it off).
        GameObject enemy = At(Make("Enemy", root, typeof(Rigidbody2D), typeof(AttachToCamera), typeof(Enemy2D)), -20, -2);
        // Gravity is off here, as it is for the character, the boss and the bird.
        enemy.GetComponent<Rigidbody2D>().gravityScale = 0;
        enemy.GetComponent<AttachToCamera>().enabled = false;

        receiver.character2D = character.GetComponent<Character2D>();
        receiver.boss2D = boss;
        receiver.enemy2D = enemy.GetComponent<Enemy2D>();

        // Weather.
        receiver.rainRoot = Inactive(Make("Rain", root)).transform;
        // Each weather root starts inactive. Its particles are tagged "Weather".
        Particles("Rain Drops", receiver.rainRoot).gameObject.tag = "Weather";
        receiver.snowRoot = Inactive(Make("Snow", root)).transform;
        Particles("Snow Flakes", receiver.snowRoot).gameObject.tag = "Weather";

        // The bird flies in at the combo and out at the far edge; the hyena laughs after misses.
        GameObject bird = Inactive(At(Make("Bird", root, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Deco2DBird), typeof(BirdClipFlight)), 0, 2));
        // Starts inactive at (0, 2). While active, BirdClipFlight moves it along its right
        // direction at 4 units per second.
        bird.tag = "Deco";
        bird.GetComponent<SpriteRenderer>().sprite = birdSprite;
        // A 3 by 2 collider, the same size as the 300 by 200 bird sprite.
        bird.GetComponent<BoxCollider2D>().size = new Vector2(3, 2);
        bird.GetComponent<Rigidbody2D>().gravityScale = 0;
        bird.GetComponent<Deco2DBird>().sfxHit = Sound("Bird Hit", bird.transform, 0.3f);
        receiver.bird = bird.GetComponent<Deco2DBird>();
        // The screen's edges: triggers kept at the camera's sides (the bird's body lets them meet).
        // AttachToCamera comes last, so it keeps the offset they were placed at.
        foreach (string side in new string[] { "Left", "Right" })
        {
            // Viewport x of 0 or 1 at mid-height places the edges at the camera's left and right
            // sides. Camera.main must already exist, so the main scene's camera has to be present
            // when this stage is built.
            Vector3 at = Camera.main.ViewportToWorldPoint(new Vector3(side == "Left" ? 0 : 1, 0.5f, 0));
            GameObject edge = At(Make(side + " Edge", root, typeof(BoxCollider2D)), at.x, at.y);
            edge.tag = side;
            edge.GetComponent<BoxCollider2D>().isTrigger = true;
            // Each edge is a thin trigger, 0.1 units wide and 20 units tall.
            edge.GetComponent<BoxCollider2D>().size = new Vector2(0.1f, 20);
            edge.AddComponent<AttachToCamera>();
        }
        // The hyena starts inactive at x = -8, with its one show point at x = -7.
        GameObject hyena = Inactive(At(Make("Hyena", root, typeof(SpriteRenderer), typeof(Deco2DHiena)), -8, -2));
        Deco2DHiena hiena = hyena.GetComponent<Deco2DHiena>();
        // The hyena is given the character's transform in m_character2D.
        hiena.m_character2D = character.transform;
        GameObject showPoint = At(Make("Show Point", root), -7, -2);
        Inactive(Make("Hyena Pop", showPoint.transform, typeof(Animator)));
        hiena.m_showPoints = new Transform[] { showPoint.transform };
        hiena.m_sfxShow = Sound("Laugh", hyena.transform, 1f);
        receiver.hiena = hiena;

        // The ground and the scenery.
        GameObject ground = At(Make("Ground", root, typeof(BoxCollider2D)), 0, -3.95f);
        ground.tag = "Ground";
        // Centred at y = -3.95 and 2 units tall, so the top of the ground is at -2.95. It is 400
        // units wide.
        ground.GetComponent<BoxCollider2D>().size = new Vector2(400, 2);
        GameObject parallax = Make("Parallax", root, typeof(Parallaxer2D));
        for (int i = 0; i < 3; i++)
            At(Make("Layer " + i, parallax.transform, typeof(SpriteRenderer)), 0, 3);
        GameObject tiles = Make("Ground Tiles", root, typeof(TilesRotator2D));
        for (int i = 0; i < 5; i++)
        {
            // Tiles are placed at x = -17 + 10i, giving -17, -7, 3, 13 and 23. Each is 1000
            // pixels, or 10 units, wide, so neighbouring tiles meet edge to edge.
            GameObject tile = At(Make("Tile " + i, tiles.transform, typeof(SpriteRenderer), typeof(RendererSortingLayer)), -17 + 10 * i, -4);
            tile.GetComponent<SpriteRenderer>().sprite = Blank(1000, 100);
        }
    }

    static Projectile2D Cookie(string name, Transform parent, ParticleSystem hitBoss)
    {
        // A 0.3-unit body that matches the 30 by 30 cookie sprite. It stays untagged.
        GameObject go = Body(name, parent, cookieSprite, 0.3f, 0.3f, "Untagged");
        Projectile2D projectile = go.AddComponent<Projectile2D>();
        projectile.hitBoss = hitBoss;
        return projectile;
    }

    static AnimatorController CharacterController()
    {
        AnimatorController c = new AnimatorController();
        AnimatorControllerLayer layer = c.AddLayer("Base Layer");
        // Locomotion carries the walking behaviour, and the other states branch off it.
        AnimatorState locomotion = layer.AddState("Locomotion", 1f, Behaviour<WalkBehaviour>());
        foreach (string trigger in new string[] { "Celebrate", "Sad", "Escape" })
            locomotion.AddTransition(layer.AddState(trigger).AddTransition(locomotion, "Reset"), trigger);
        return c;
    }

    #endregion
}
