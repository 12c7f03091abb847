/*
 * Drives a sprite character through its Animator and keeps its skin applied. Each frame the
 * character's speed is written to the "Speed" float, scaled by 100, and JumpHeight is written once
 * at start. Orientation, jump, duck, aim and grounded are properties that read and write the
 * Animator directly, so they need Start to have cached it first. After animation each frame, the
 * assigned skin is re-applied to the cached sprite renderers. Assigning a new skin also replaces
 * speed with the skin's own speed.
 */
using UnityEngine;

[RequireComponent (typeof(Animator))]
public class Character2D : MonoBehaviour
{
	[SerializeField]
	private Skin2DWithEffect _skin2D;

	SpriteRenderer[] m_renderers;
	
	public float speed = 0.25f;
	public float jumpHeight = 5.0f;

	public AudioSource sfxFootStep;

	public Skin2DWithEffect skin2D {
		get { return _skin2D; }
		set {
			_skin2D = value;
			// A null skin sets speed to zero, so Update then feeds the Animator a Speed of 0.
			speed = (_skin2D != null) ? _skin2D.speed : 0.0f;
		}
	}

	/// <summary>
	/// Hashed once for the class so the setters below avoid string lookups.
	/// </summary>
	static int P_Orientation = Animator.StringToHash ("Orientation");
	static int P_IsJump = Animator.StringToHash ("IsJump");
	static int P_IsDuck = Animator.StringToHash ("IsDuck");
	static int P_IsAim = Animator.StringToHash ("IsAim");
	static int P_Grounded = Animator.StringToHash ("Grounded");

	static int P_Celebrate = Animator.StringToHash ("Celebrate");
	static int P_Sad = Animator.StringToHash ("Sad");
	static int P_Escape = Animator.StringToHash ("Escape");

	void OnValidate ()
	{
		// Inspector edits re-apply the skin through the same path as play mode.
		LateUpdate ();
	}

	void LateUpdate ()
	{
		if ((skin2D != null) && (skin2D.skin != null)) {
			// LateUpdate runs after the Animator has evaluated, so the skin is applied on top of
			// that frame's animated sprites.
			skin2D.skin.Apply (m_renderers);
		}
	}

	public void SFX_FootStep ()
	{
		if (sfxFootStep != null) {
			sfxFootStep.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}

	private Animator _animator;

	void Start ()
	{
		_animator = GetComponent<Animator> ();

		// Passing true includes inactive children, so renderers that are switched on later still
		// get the skin.
		m_renderers = GetComponentsInChildren<SpriteRenderer> (true);
		
		// Written only once, so later changes to jumpHeight do not reach the Animator.
		_animator.SetFloat ("JumpHeight", jumpHeight);
	}

	void Update ()
	{
		// The walk and jump behaviours multiply Speed by 0.01. A speed of 0.25 becomes 25 here and
		// then a horizontal velocity of 0.25.
		_animator.SetFloat ("Speed", speed * 100);
	}

	public void Celebrate ()
	{
		_animator.SetTrigger (P_Celebrate);
	}

	public void Sad ()
	{
		_animator.SetTrigger (P_Sad);
	}

	public void Escape ()
	{
		_animator.SetTrigger (P_Escape);
	}

	public int Orientation {
		set { _animator.SetFloat (P_Orientation, value); }
		// The Animator stores orientation as a float, and the cast truncates it on read.
		get { return (int)_animator.GetFloat (P_Orientation); }
	}

	public bool IsJump {
		set { _animator.SetBool (P_IsJump, value); }
		get { return _animator.GetBool (P_IsJump); }
	}

	public bool IsDuck {
		set { _animator.SetBool (P_IsDuck, value); }
		get { return _animator.GetBool (P_IsDuck); }
	}

	public bool IsAim {
		set { _animator.SetBool (P_IsAim, value); }
		get { return _animator.GetBool (P_IsAim); }
	}

	public bool Grounded {
		get { return _animator.GetBool (P_Grounded); }
		set { _animator.SetBool (P_Grounded, value); }
	}
}
