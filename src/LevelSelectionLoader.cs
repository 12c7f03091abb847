using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the chosen stage through the camera animator's loading state, and unloads it to the menu,
/// the map, a retry or the next stage.
/// </summary>
public class LevelSelectionLoader : MonoBehaviour
{
    public static LevelSelectionLoader instance;

    public PathGraphNodeInfo nodeInfo;

    public AudioMixerSnapshot menuSnapshot;

    public AudioMixerSnapshot ingameSnapshot;

    public ShowAds showAds;

    /// <summary>
    /// The pending unload; SceneLoaderBehaviour waits for it before loading the next stage.
    /// </summary>
    [HideInInspector]
    public AsyncOperation _unloadSceneOperation_;

    public LevelSelectionLoader()
    {
        instance = this;
    }

    Animator CameraAnimator
    {
        get { return Camera.main.GetComponent<Animator>(); }
    }

    public void Load()
    {
        Animator animator = CameraAnimator;
        animator.GetBehaviour<SceneLoaderBehaviour>().nodeInfo = nodeInfo;
        ingameSnapshot.TransitionTo(0.01f);
        animator.SetTrigger("Load");
    }

    /// <summary>
    /// An interstitial is requested only when asked and the no-ads product is not owned.
    /// </summary>
    public void UnloadExtraTrigger(string trigger, bool requestAd)
    {
        _unloadSceneOperation_ = SceneManager.UnloadSceneAsync(nodeInfo.sceneName);
        if (requestAd && !IAPShopping.instance.Owned(IAPShopping.IAPNoAds))
        {
            showAds.RequestAdd = true;
        }
        Animator animator = CameraAnimator;
        animator.SetTrigger("Ingame Exit");
        animator.SetTrigger(trigger);
    }

    public void Unload()
    {
        UnloadExtraTrigger("Main Menu", true);
        menuSnapshot.TransitionTo(0.01f);
    }

    public void UnloadToMap()
    {
        UnloadExtraTrigger("Map", true);
        menuSnapshot.TransitionTo(0.01f);
    }

    public void UnloadRetry()
    {
        UnloadExtraTrigger("Retry", true);
        Load();
    }

    /// <summary>
    /// Opens the next stage the way a pick on the map does: its opening vignettes first, if any.
    /// </summary>
    public void UnloadToNextStage()
    {
        UnloadExtraTrigger("Next Stage", true);
        nodeInfo = nodeInfo.nextStage;
        PathGraphNodeInfo.waitingForLoad = nodeInfo;
        if (!PathGraphNodeInfo.LoadClip())
        {
            Load();
        }
        PathGraphNodeInfo.waitingForLoad = null;
    }

    public void Watch_Rewarded()
    {
        showAds.RequestVideo = true;
        CameraAnimator.SetTrigger("Video");
    }

    public void Continue_Rewarded()
    {
        GameplayReceiver.instance.Reset();
    }

    public void Continue_Pay()
    {
        PlayerSaveData.instance.currency -= nodeInfo.replaySeeds;
        PlayerSaveData.instance.SaveGame();
        GameplayReceiver.instance.Reset();
    }
}
