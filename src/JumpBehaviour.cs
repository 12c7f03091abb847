/*
 * Jump state: on entry, the configured parameter names are hashed and the Rigidbody2D is cached. A
 * horizontal velocity is set from Orientation times Speed, and a vertical launch velocity from
 * JumpHeight. Each later update in the state rewrites only the horizontal part, so the vertical
 * motion is left to gravity. Because the names are hashed on every entry, edits to them take
 * effect the next time the state is entered.
 */
using UnityEngine;

public class JumpBehaviour : StateMachineBehaviour
{
	[Tooltip("Name of a float parameter. value/100 ms.")]
	[SerializeField] string speedParameterName = "Speed";
	[Tooltip("Name of a float parameter. [-1, 0, 1] to control direction.")]
	[SerializeField] string orientationParameterName = "Orientation";
	[Tooltip("Name of a float parameter. [-1, 0, 1] to control Jump Height.")]
	[SerializeField] string jumpHeightParameterName = "JumpHeight";

	int P_Orientation;
	int P_JumpHeight;
	int P_Speed;

	Rigidbody2D _rigidbody2D;

	static float GetFloatParameter (Animator animator, int P_Hash, float defaultValue = 0)
	{
		return animator.GetFloat (P_Hash);
	}

	override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		P_Orientation = Animator.StringToHash (orientationParameterName);
		P_Speed = Animator.StringToHash (speedParameterName);
		P_JumpHeight = Animator.StringToHash (jumpHeightParameterName);

		_rigidbody2D = animator.GetComponent<Rigidbody2D> ();

		Vector2 v = _rigidbody2D.velocity;
		// Orientation 1 with Speed 25 gives x = 1 * 25 * 0.01 = 0.25. Orientation -1 gives -0.25.
		v.x = (Vector2.right * (GetFloatParameter (animator, P_Orientation) * GetFloatParameter (animator, P_Speed) * 0.01f)).x;
		// Takeoff speed from v = sqrt(2 * g * h), so the jump peaks at JumpHeight units; with g
		// 9.81 and height 5 this is about 9.9. A negative JumpHeight sends the body down as fast.
		float jumpHeight = GetFloatParameter (animator, P_JumpHeight);
		// gravityScale is included so the peak matches this body's own gravity. A JumpHeight of 0
		// gives no vertical speed.
		v.y = Mathf.Sign (jumpHeight) * Mathf.Sqrt (2 * -Physics2D.gravity.y * _rigidbody2D.gravityScale * Mathf.Abs (jumpHeight));

		_rigidbody2D.velocity = v;
	}


	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Vector2 v = _rigidbody2D.velocity;
		// Refreshed every frame so a change of direction or speed steers the body in mid-air,
		// while y is kept as is.
		v.x = (Vector2.right * (GetFloatParameter (animator, P_Orientation) * GetFloatParameter (animator, P_Speed) * 0.01f)).x;

		_rigidbody2D.velocity = v;
	}
}
