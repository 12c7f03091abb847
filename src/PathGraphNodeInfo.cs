/*
 * Holds one map node's level settings: scene, start and end vignettes, skins, limits, speeds and
 * rewards. The node stays active only while Unlocked holds. A click plays a sound and records this
 * node plus the click time in static fields. On a later frame, the first instance whose Update
 * runs passes it to LevelSelectionLoader, through the start vignettes when it has any. The loading
 * state is static, so only one pending load exists at a time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PathGraphNodeInfo : MonoBehaviour {

    public enum TutorialType {
        /// <summary>
        /// tutorialID exposes these values as ints, so None reads as -1.
        /// </summary>
        None = -1,
        Startup = 0,
        RunDistance = 1,
        LimitedTime = 2,
        LimitedAmmo = 3,
        Shop = 4
    }

    public PathGraphNodeInfo nextStage;

	public string sceneName;

    public Vignette[] vignettesStart;

    public Vignette[] vignettesEnd;

    public RuntimeAnimatorController bossController;
    public Skin2DWithEffect playerSkin;
    public Skin2DWithEffect bossSkin;
    public Skin2DWithEffect enemySkin;

    public int ammoLimit = -1;
    
    public float timeToLoose = -1f;

    public int enemyLife = 100;

    public int escapeDistance = -1;

    public int softCurrency = 100;

    [SerializeField]
    private TutorialType tutorial = TutorialType.None;

    public float enemyScale = 1f;
    public float enemyTimeWait = -1f;
    public float characterSpeed = 1.9f;
    public float bossSpeed = 2.5f;
    public float bossChargeSpeed = 2.5f;
    public int replaySeeds = 10;
    [Range(0,  0.3f)]
    public float shakeStrength = 0.1f;
    [Range(0f, 0.4f)]
    public float shakeTime = 0.2f;
    public bool invertCharacterTouchControls;
    public float rainScale = 100f;
    public float snowScale = 100f;

    public bool enableCookieBooster = true;

    /// <summary>
    /// -1 means no load pending; any value above 0 marks a pending load for whichever node updates
    /// first.
    /// </summary>
    static float loadTime = -1;

    /// <summary>
    /// Set on click and cleared once the load is handed off; LoadClip reads it, so it must be set
    /// before that call.
    /// </summary>
    public static PathGraphNodeInfo waitingForLoad;

    public int tutorialID { get { return (int)tutorial; } }

    public bool Unlocked {
        get {
            var save = PlayerSaveData.instance;
            // Takes the first PathGraph among the ancestors, inactive ones included, and needs at
            // least one.
            var pg = GetComponentsInParent<PathGraph>(true)[0];
            var current = pg.nodes.Find(n => n.gameObject == gameObject);
            bool unlocked = false;
            // Nodes are matched by GameObject name. If node B connects to A and A appears in
            // finishedLevels, B is unlocked.
            foreach (var con in current.connections)
                unlocked = unlocked || save.finishedLevels.FindIndex(x => x.name == con.target.gameObject.name) > -1;
            unlocked = unlocked || save.finishedLevels.FindIndex(x => x.name == gameObject.name) > -1;
            // Otherwise the node is unlocked when it is finished itself or is the graph's start
            // node.
            return unlocked || current == pg.start;
        }
    }

    private void TravellerReachedNode() { }

    private void TravellerStepsNode() { }

    private void SetTravelTarget() { }

    void Start() {
        Button button = GetComponent<Button>();
        // Needs a Button on this object; a click only queues the load.
        button.onClick.AddListener(LoadThisLevel);
    }

    void OnEnable() { 
        // Re-checked on every enable, so a locked node turns itself off straight away.
        OnMapProgressUpdate();
    }

    public void OnMapProgressUpdate() {
        gameObject.SetActive(Unlocked);
    }

    public static bool LoadClip() {
        // Resetting vignettes also resets the controller's index, so playback starts at the first
        // picture. Returning true tells the caller the load waits for onEndCallback.
        if (waitingForLoad.vignettesStart != null && waitingForLoad.vignettesStart.Length > 0) {
            VignetteController.instance.onEndCallback = () => {
                LevelSelectionLoader.instance.Load();
            };
            VignetteController.instance.vignettes = waitingForLoad.vignettesStart;
            VignetteController.instance.gameObject.SetActive(true);
            return true;
        }
        return false;
    }

    void Update() {
        // loadTime holds the click time, so this fires on the next Update that runs, at least one
        // frame after the click.
        if (loadTime > 0 && Time.unscaledTime >= loadTime) {
            LevelSelectionLoader loader = LevelSelectionLoader.instance;
            // Set before LoadClip so the loader knows the level on both the direct and the
            // deferred path.
            loader.nodeInfo = waitingForLoad;
            if (!LoadClip()) {
                loader.Load();
            }
            // Cleared so the load fires only once.
            loadTime = -1f;
            waitingForLoad = null;
        } 
    }

    private void LoadThisLevel(){
        waitingForLoad = this;
        AudioSource gs = GetComponentInParent<AudioSource>();
        // Needs an AudioSource among the ancestors with an AudioSourceWrapper on the same object.
        gs.GetComponent<AudioSourceWrapper>().Play();
        loadTime = Time.unscaledTime;
        
    }

	[Serializable]
	public struct Vignette {
		public Sprite image;
		public LocalizedItem localizedItem;
	}

}
