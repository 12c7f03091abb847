/*
 * Walk state: on entry, the parameter hashes and the Rigidbody2D are cached. Each update then sets
 * horizontal velocity from Orientation times Speed, leaving vertical velocity to gravity.
 */
using UnityEngine;

public class WalkBehaviour : StateMachineBehaviour
{
	[Tooltip("Name of a float parameter. value/100 ms.")]
	[SerializeField] string speedParameterName = "Speed";
	[Tooltip("Name of a float parameter. [-1, 0, 1] to control direction.")]
	[SerializeField] string orientationParameterName = "Orientation";

	int P_Speed;
	int P_Orientation;

	Rigidbody2D _rigidbody2D;

	static float GetFloatParameter (Animator animator, int P_Hash, float defaultValue = 0)
	{
		return animator.GetFloat (P_Hash);
	}

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		_rigidbody2D = animator.GetComponent<Rigidbody2D> ();

		P_Speed = Animator.StringToHash (speedParameterName);
		P_Orientation = Animator.StringToHash (orientationParameterName);
	}

	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Vector2 v = _rigidbody2D.velocity;
		// Orientation -1 with Speed 50 gives x = -1 * 50 * 0.01 = -0.5.
		v.x = (Vector2.right * (GetFloatParameter (animator, P_Orientation) * GetFloatParameter (animator, P_Speed) * 0.01f)).x;

		_rigidbody2D.velocity = v;
	}
}
