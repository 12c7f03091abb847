/*
 * Shows a Chartboost rewarded video or interstitial whenever this component is enabled and routes
 * the SDK callbacks back into the game flow. Callers set RequestVideo or RequestAdd before
 * enabling, and OnEnable picks one and mutes audio while an ad is up. When an interstitial ends,
 * the camera's Next trigger fires. A completed video calls Continue_Rewarded, while a video closed
 * unfinished sets a flag that Update turns into one UnloadExtraTrigger call.
 */
using UnityEngine;
using ChartboostSDK;

public class ShowAds : MonoBehaviour
{
    /// <summary>
    /// Request flags are read and cleared in OnEnable, so each show needs a fresh request.
    /// </summary>
    public bool RequestAdd { get; set; }

    public bool RequestVideo { get; set; }

    /// <summary>
    /// Reports whether Chartboost has an interstitial cached for that location.
    /// </summary>
    public bool IsInterstitialReady
    {
        get { return Chartboost.hasInterstitial(ShowAdsInfo.kInterstitial); }
    }

    public bool IsVideoReady
    {
        get { return Chartboost.hasRewardedVideo(ShowAdsInfo.kRewardedVideo); }
    }

    public bool IsVideoCompleted { get; set; }

    /// <summary>
    /// A click on the interstitial ends it the same way as a close.
    /// </summary>
    private void OnClicked(CBLocation location)
    {
        OnClosed(location);
    }

    private void OnClosed(CBLocation location)
    {
        RequestAdd = false;
        Camera.main.GetComponent<Animator>().SetTrigger("Next");
    }

    /// <summary>
    /// Caches the next interstitial and restores the audio that OnDisplayed muted.
    /// </summary>
    private void OnDismissed(CBLocation location)
    {
        OnClosed(location);
        Chartboost.cacheInterstitial(location);
        AudioListener.volume = 1.0f;
    }

    private void OnDisplayed(CBLocation location)
    {
        AudioListener.volume = 0.0f;
    }

    private void OnFailedLoad(CBLocation location, CBImpressionError error)
    {
        OnClosed(location);
    }

    void OnVideoClicked(CBLocation location)
    {
        //in this example, pass in 0 as the round as there are no dynamic rewards for Unity games.
        OnVideoCompleted(location, 0);
    }

    /// <summary>
    /// Skipped once the video has completed, so a finished video takes only the reward path and
    /// never the unload path.
    /// </summary>
    void OnVideoClosed(CBLocation location)
    {
        if(!IsVideoCompleted)
        {
            RequestVideo = false;
            _requestAction_ = true;
            _actionPerformed_ = false;
        }
        
    }

    void OnVideoDismissed(CBLocation location)
    {
        OnVideoClosed(location);
        Chartboost.cacheRewardedVideo(location);
        AudioListener.volume = 1.0f;
    }
    
    void OnVideoDisplayed(CBLocation location)
    {
        AudioListener.volume = 0.0f;
    }
    
    /// <summary>
    /// A failed load takes the dismissal path: unload flag, re-cache, and audio back on.
    /// </summary>
    void OnVideoFailedLoad(CBLocation location, CBImpressionError error)
    {
        OnVideoDismissed(location);
    }

    /// <summary>
    /// The reward is ignored.
    /// </summary>
    void OnVideoCompleted(CBLocation location, int reward)
    {
        // Set before Continue_Rewarded so that a later close callback does not also raise the
        // unload action.
        IsVideoCompleted = true;
        LevelSelectionLoader.instance.Continue_Rewarded();
    }

    /// <summary>
    /// Subscribed in Start and removed in OnDestroy, so callbacks keep arriving while the component
    /// is disabled; each += needs its matching -= in RemoveHandlers.
    /// </summary>
    private void AddHandlers()
    {
        //ads
        Chartboost.didClickInterstitial += OnClicked;
        Chartboost.didCloseInterstitial += OnClosed;
        Chartboost.didDismissInterstitial += OnDismissed;
        Chartboost.didDisplayInterstitial += OnDisplayed;
        Chartboost.didFailToLoadInterstitial += OnFailedLoad;
        //videos
        Chartboost.didClickRewardedVideo += OnVideoClicked;
        Chartboost.didCompleteRewardedVideo += OnVideoCompleted;
        Chartboost.didCloseRewardedVideo += OnVideoClosed;
        Chartboost.didDismissRewardedVideo += OnVideoDismissed;
        Chartboost.didFailToLoadRewardedVideo += OnVideoFailedLoad;
        Chartboost.didDisplayRewardedVideo += OnVideoDisplayed;
    }

    private void RemoveHandlers()
    {
        //ads
        Chartboost.didClickInterstitial -= OnClicked;
        Chartboost.didCloseInterstitial -= OnClosed;
        Chartboost.didDismissInterstitial -= OnDismissed;
        Chartboost.didDisplayInterstitial -= OnDisplayed;
        Chartboost.didFailToLoadInterstitial -= OnFailedLoad;
        //videos
        Chartboost.didClickRewardedVideo -= OnVideoClicked;
        Chartboost.didCompleteRewardedVideo -= OnVideoCompleted;
        Chartboost.didCloseRewardedVideo -= OnVideoClosed;
        Chartboost.didDismissRewardedVideo -= OnVideoDismissed;
        Chartboost.didFailToLoadRewardedVideo -= OnVideoFailedLoad;
        Chartboost.didDisplayRewardedVideo -= OnVideoDisplayed;
    }

    private void Start()
    {
        AddHandlers();
    }

    private void OnEnable()
    {
        // Per-show state is reset here, so each enable cycle starts with no pending action.
        IsVideoCompleted = false;
        _actionPerformed_ = false;
        _requestAction_ = false;

        AudioListener.volume = 0.0f;

        // A video request wins over an interstitial when both are set and cached.
        if (RequestVideo && Chartboost.hasRewardedVideo(ShowAdsInfo.kRewardedVideo))
        {
            Chartboost.showRewardedVideo(ShowAdsInfo.kRewardedVideo);
        }
        else if (RequestAdd && Chartboost.hasInterstitial(ShowAdsInfo.kInterstitial))
        {
            Chartboost.showInterstitial(ShowAdsInfo.kInterstitial);
        }
        else
        {
            // With nothing requested or cached, the close paths run so the flow still advances:
            // a requested video that cannot show raises the action that Update runs. No ad shows,
            // so the audio comes back at once.
            AudioListener.volume = 1.0f;
            OnClosed(CBLocation.Default);
            if (RequestVideo)
                OnVideoClosed(CBLocation.Default);
        }

        RequestAdd = false;
        RequestVideo = false;
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        RemoveHandlers();
    }
    
    bool _actionPerformed_;
    bool _requestAction_;

    private void Update()
    {
        // _actionPerformed_ makes the action run once per request rather than every frame.
        if(!_actionPerformed_ && _requestAction_)
        {
            _actionPerformed_ = true;
            LevelSelectionLoader.instance.UnloadExtraTrigger("Next", false);
            // Switches to the menu snapshot immediately, with no blend time.
            LevelSelectionLoader.instance.menuSnapshot.TransitionTo(0);
        }
    }
}
