/*
 * Loading-screen state. Each update waits until LevelSelectionLoader's unload operation is
 * finished, or until there is none. It then starts loading nodeInfo.sceneName additively, once per
 * state entry. While the load runs, progress is shown on the "Progress" slider and its "Text"
 * label as a whole percent. When the load is done, the "Next" trigger fires.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoaderBehaviour : StateMachineBehaviour
{
	public PathGraphNodeInfo nodeInfo;
	public LocalizedItem percentProgress;

	AsyncOperation asyncOperation = null;
	bool loaded = false;

	Canvas FindChildByHash (Animator animator, AnimatorStateInfo info)
	{
		Canvas[] canvases = animator.GetComponentsInChildren<Canvas> (true);

		for (int i = 0; i < canvases.Length; i++) {
			// A canvas matches only when its name hashes to the state's full path, meaning layer
			// name and state name joined.
			if (info.fullPathHash == Animator.StringToHash (canvases [i].name)) {
				return canvases [i];
			}
		}

		return null;
	}

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		loaded = false;
	}

	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		LevelSelectionLoader l = LevelSelectionLoader.instance;
		AsyncOperation a = l._unloadSceneOperation_;

		// The loaded flag, reset on entry, keeps either branch from starting a second load.
		if (((a != null) && a.isDone && (asyncOperation == null) && !loaded) || (!loaded && (a == null))) {
			loaded = true;
			asyncOperation = SceneManager.LoadSceneAsync (nodeInfo.sceneName, LoadSceneMode.Additive);
		}

		if (asyncOperation != null) {

			Canvas canvas = FindChildByHash (animator, stateInfo);
			Slider slider = canvas.transform.Find ("Progress").GetComponent<Slider> ();
			LocalizedText text = slider.transform.Find ("Text").GetComponent<LocalizedText> ();

			slider.value = asyncOperation.progress;

			// Progress 0.5 is shown as 50.
			text.formatArguments = new object[]{ Mathf.RoundToInt (asyncOperation.progress * 100) };

			if (asyncOperation.isDone) {
				// Cleared before firing Next, so later updates skip the progress display.
				asyncOperation = null;
				animator.SetTrigger ("Next");
			}
		}
	}
}
