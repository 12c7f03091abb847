/*
 * Moves an enemy sideways at a speed taken from its skin, pausing it in camera-attached waits.
 * While the WaitUntilAttackTime coroutine's handle _coroutineWait is set, FixedUpdate leaves the
 * body alone; when a wait ends, orientation becomes 1 and velocity and mirroring resume. Triggers
 * restart the wait, projectile hits and Flee turn it round, and touching the Player stops it and
 * sends OnHurtPlayer.
 */
using System.Collections;
using UnityEngine;

public class Enemy2D : MonoBehaviour
{
	static bool useEnemy = false;

#pragma warning disable 0649

	[SerializeField]
	private Skin2DWithEffect _skin2D;

#pragma warning restore 0649

	public Skin2DWithEffect skin2D 
	{ 
		get { 
			return _skin2D; 
		}
		set {
			_skin2D = value;
			speed = (_skin2D!=null)? _skin2D.speed : 0.0f;
		}
	}
	
	public float speed = 3.0f;
	public float orientation = 1.0f;
	
	public bool invertOrientation = true;
	public bool invertScale = true;

	public bool fleeing;

	private Rigidbody2D _rigidbody;
	private float _waitTime = 1.0f;
	private Coroutine _coroutineWait;
	private AttachToCamera _attachToCamera;

	private void LateUpdate()
	{
		if (skin2D != null && skin2D.skin!=null ) 
			skin2D.skin.Apply( GetComponentsInChildren<SpriteRenderer>(true) );
	}

	public void Flee()
	{
		fleeing = true;
		orientation = -Mathf.Abs( orientation );
	}

	public float waitTime
	{
		get { return _waitTime; }
		// A positive time restarts the wait and enables the component; zero or less disables it,
		// which halts FixedUpdate and LateUpdate.
		set {
			StopAllCoroutines();
			_waitTime = value;
			if ( _waitTime > 0.0f ) 
			{
				enabled = true;
				StartCoroutine( WaitUntilAttackTime() );
			}
			else
				enabled = false;
		}
	}

    void Start()
    {
		// While the static flag is false, every enemy deactivates itself on start.
		if ( !useEnemy )
		{
			gameObject.SetActive( false );
			return;
		}

        _rigidbody = GetComponent<Rigidbody2D>();

		_attachToCamera = GetComponent<AttachToCamera>();
		_coroutineWait = StartCoroutine( WaitUntilAttackTime() );
    }

    void FixedUpdate()
    {
		if (_coroutineWait != null) return;

		float dir = invertOrientation ? -orientation : orientation;
		float newVelX = speed * dir;
		Vector2 v = _rigidbody.velocity;
		v.x = newVelX;
		_rigidbody.velocity = v;

		//Mirror enemy
		Vector3 scale = transform.localScale;
		// With defaults, orientation 1 inverted gives a velocity of -3, so scale x becomes -|x|
		// and invertScale flips it positive. Mathf.Sign(0) is 1, so a stopped enemy takes the
		// moving-right facing.
		scale.x = Mathf.Abs(scale.x) * Mathf.Sign(v.x);
		if ( invertScale ) scale.x = -scale.x;
		transform.localScale = scale;
    }
	
	IEnumerator WaitUntilAttackTime()
	{
		_attachToCamera.enabled = true;
		orientation = 0.0f;
		if ( !fleeing )
			yield return new WaitForSeconds( waitTime ); 
		else
			yield return new WaitForSeconds( 10000.0f ); 
		_coroutineWait = null;
		orientation = 1.0f;
		_attachToCamera.enabled = false;
	}
	
	void OnTriggerEnter2D( Collider2D c )
	{
		if ( _coroutineWait == null ) //If not executing wait
		{
			_coroutineWait = StartCoroutine( WaitUntilAttackTime() );
		}
	}
	
	void OnProjectileHit( Projectile2D.Hit hit )
	{
		orientation = -1.0f;
	}

	void OnCollisionEnter2D( Collision2D c )
	{
		if (c.gameObject.tag == "Player")
		{
			orientation = 0.0f;
			c.gameObject.SendMessageUpwards("OnHurtPlayer",SendMessageOptions.DontRequireReceiver);
		}
	}

	public void PlayEat(){}
	public void PlayStompChest(){}
	public void PlayStompChestRoar(){}
	public void PlayStepA(){}
	public void PlayStepB(){}
	public void PlayChargeRoar(){}
}
