/*
 * While the state is active, the HUD speech panel is shown. On entry, its Text label is pointed at
 * speechText, and on exit the panel is hidden.
 */
using UnityEngine;

public class ShowSpeechBehaviour : StateMachineBehaviour
{
	static string pathToSpeechPanel = "Main.Ingame - HUD/SpeechPanel";
	static string pathToSpeechText = "Text";

	public LocalizedItem speechText;

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Transform speechPanel = animator.transform.Find (pathToSpeechPanel);
		Transform speechTextTransform = speechPanel.Find (pathToSpeechText);
		LocalizedText t = speechTextTransform.GetComponent<LocalizedText> ();

		t.localizedItem = speechText;
		speechPanel.gameObject.SetActive (true);
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Transform speechPanel = animator.transform.Find (pathToSpeechPanel);
		// Only the panel is hidden; its label keeps the last item until the next entry.
		speechPanel.gameObject.SetActive (false);
	}
}
