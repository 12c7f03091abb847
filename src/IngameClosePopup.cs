/*
 * Drives an in-game popup whose buttons pass on to LevelSelectionLoader. On enable it allows
 * paying only when saved currency covers the node's replay cost. Unless the unlock-everything
 * purchase is owned, it also counts the level's seed reward into the shown total. The three close
 * actions that leave the level first play the VignetteController's vignettes when it has any,
 * deferring the unload to its end callback. Update keeps the video button in step with ad
 * readiness.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IngameClosePopup : MonoBehaviour {

    public ShowAds showAds;

    public Button watchVideo;

    public Button paySeeds;
    
    public RectTransform seedsContainer;

    public LocalizedText earnedSeeds;

    public LocalizedText totalSeeds;

    int seedsToAdd = 0;

    int totalCurrency = 0;

    void OnEnable() {
        if (paySeeds != null) {
            paySeeds.interactable = PlayerSaveData.instance.currency >= LevelSelectionLoader.instance.nodeInfo.replaySeeds;
        }
        // True when the unlock-everything purchase is not owned, which is when the seeds counter
        // is shown.
        bool unlockedStore = !IAPShopping.instance.Owned(IAPShopping.IAPUnlockEverything);
        if (seedsContainer != null) {
            seedsContainer.gameObject.SetActive(unlockedStore);
            if (unlockedStore) {
                seedsToAdd = LevelSelectionLoader.instance.nodeInfo.softCurrency;
                // The count starts at the saved currency minus the reward and climbs back to it.
                // With 250 saved and 100 reward, the display goes 150 to 250.
                totalCurrency = (int)PlayerSaveData.instance.currency - seedsToAdd;
                earnedSeeds.formatArguments = new object[] { seedsToAdd };
                totalSeeds.formatArguments = new object[] { totalCurrency };
                StartCoroutine(UpdateSeeds());
            }
        } else if (totalSeeds != null) {
            totalSeeds.formatArguments = new object[] { (int)PlayerSaveData.instance.currency };
        }
    }

    public void OnDisable() {
        // Stops a running count; the next OnEnable recomputes both values and starts again.
        StopAllCoroutines();
    }

    void Update() {
        if (showAds == null) {
            return;
        }
        // Checked every frame because readiness can change while the popup is open.
        watchVideo.interactable = showAds.IsVideoReady;
    }

    IEnumerator UpdateSeeds() {
        // Realtime waits keep counting when timeScale is 0. A reward of 100 finishes about 5 s
        // after the 1 s pause.
        yield return new WaitForSecondsRealtime(1.0f);
        while (seedsToAdd > 0) {
            seedsToAdd--;
            totalCurrency++;
            earnedSeeds.formatArguments = new object[] { seedsToAdd };
            totalSeeds.formatArguments = new object[] { totalCurrency };
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }

    public void Close_MainMenu() {
        // Activating the controller starts its vignettes. It calls onEndCallback after its out
        // animation, so the unload waits until then.
        if (VignetteController.instance.vignettes != null && VignetteController.instance.vignettes.Length > 0) {
            VignetteController.instance.onEndCallback = () => {
                LevelSelectionLoader.instance.Unload();
            };
            VignetteController.instance.gameObject.SetActive(true);
        } else {
            LevelSelectionLoader.instance.Unload();
        }
    }

    public void Continue_Video() {
        LevelSelectionLoader.instance.Watch_Rewarded();
    }

    public void Continue_Pay() {
        LevelSelectionLoader.instance.Continue_Pay();
    }

    public void Close_NextStage() {
        // Same deferral as Close_MainMenu, ending in UnloadToNextStage.
        if (VignetteController.instance.vignettes != null && VignetteController.instance.vignettes.Length > 0) {
            VignetteController.instance.onEndCallback = () => {
                LevelSelectionLoader.instance.UnloadToNextStage();
            };
            VignetteController.instance.gameObject.SetActive(true);
        } else {
            LevelSelectionLoader.instance.UnloadToNextStage();
        }
    }

    public void Close_ReturnToMap() {
        // Same deferral as Close_MainMenu, ending in UnloadToMap.
        if (VignetteController.instance.vignettes != null && VignetteController.instance.vignettes.Length > 0) {
            VignetteController.instance.onEndCallback = () => {
                LevelSelectionLoader.instance.UnloadToMap();
            };
            VignetteController.instance.gameObject.SetActive(true);
        } else {
            LevelSelectionLoader.instance.UnloadToMap();
        }     
    }

    public void Close_Retry() {
        // Retry unloads at once, with no vignettes.
        LevelSelectionLoader.instance.UnloadRetry();
    }

}
