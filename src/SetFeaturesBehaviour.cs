/*
 * Sets up the HUD for a game phase. On entry, the three toggles are copied into Animator
 * parameters, the life bar is shown or hidden, and the touch panels chosen by showPanel are
 * switched on. On exit, only those same panels are switched off again. Paths are found under the
 * Animator's transform, so each panel must exist there.
 */
using UnityEngine;

public class SetFeaturesBehaviour : StateMachineBehaviour
{
	/// <summary>
	/// Chooses which touch panels this state switches; None leaves both panels untouched.
	/// </summary>
	public enum TouchPanel
	{
		None,
		Left,
		Right,
		Both
	}

	static int P_WalkingEnabled = Animator.StringToHash ("WalkingEnabled");
	static int P_AimingEnabled = Animator.StringToHash ("AimingEnabled");
	static int P_LifeBar = Animator.StringToHash ("LifeEnabled");
	
	static string pathToLeftTouchPanel = "Main.Ingame - HUD/LeftTouchPanel";
	static string pathToRightTouchPanel = "Main.Ingame - HUD/RightTouchPanel";
	static string pathToLifePanel = "Main.Ingame - HUD/LifeBar";

	public bool WalkingEnabled;
	public bool AimingEnabled;
	public bool LifeEnabled;
	
	public TouchPanel showPanel;

	void SetupTouchPanels (Animator animator, bool activate)
	{
		if (showPanel == TouchPanel.Left || showPanel == TouchPanel.Both) {
			Transform leftTouchPanel = animator.transform.Find (pathToLeftTouchPanel);
			leftTouchPanel.gameObject.SetActive (activate);
		}

		if (showPanel == TouchPanel.Right || showPanel == TouchPanel.Both) {
			Transform rightTouchPanel = animator.transform.Find (pathToRightTouchPanel);
			rightTouchPanel.gameObject.SetActive (activate);
		}
	}
	
	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.SetBool (P_WalkingEnabled, WalkingEnabled);
		animator.SetBool (P_AimingEnabled, AimingEnabled);
		animator.SetBool (P_LifeBar, LifeEnabled);

		// The life bar follows LifeEnabled on entry and is not restored on exit.
		animator.transform.Find (pathToLifePanel).gameObject.SetActive (LifeEnabled);

		SetupTouchPanels (animator, true);
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit (animator, stateInfo, layerIndex);
		// Panels outside showPanel keep whatever state they had.
		SetupTouchPanels (animator, false);
	}
}
