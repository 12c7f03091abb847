/*
 * Drives a 2D boss's Animator and sound effects. Each frame it scales the movement parameters
 * depending on whether the boss is eating or shaking. Write-only properties push game stats into
 * Animator parameters through hashes cached once per class. Collisions toggle the Grounded
 * parameter and notify the player on contact. Projectile hits on colliders tagged Enemy start
 * eating and play a pooled particle effect, which is returned to the spawner after its duration.
 * The Animator is fetched in Awake, so every trigger, property and sound check below needs Awake
 * to have run.
 */
using UnityEngine;
using System.Collections;

public class Boss2D : MonoBehaviour
{
	[SerializeField] private Skin2DWithEffect _skin2D;
	public Skin2DWithEffect skin2D {
		get {
			return _skin2D;
		}
		// Assigning through this property also copies the skin's speed into speed, or 0 when null;
		// the inspector writes _skin2D directly and skips that copy.
		set {
			_skin2D = value;
			speed = _skin2D != null ? _skin2D.speed : 0f;
		}
	}
	
	/// <summary>
	/// Filled in Start with every child SpriteRenderer, inactive ones included; it is null until
	/// then, so an earlier Apply receives null.
	/// </summary>
	private SpriteRenderer[] m_renderers;
	
	void LateUpdate ()
	{
		// Runs in LateUpdate, after the Animator has posed the sprites this frame, so the skin is
		// applied on top of the animated result.
		if (skin2D != null && skin2D.skin != null) {
			skin2D.skin.Apply (m_renderers);
		}
	}
	
	void OnValidate ()
	{
		// Called in the editor when inspector values change, possibly before Start has filled
		// m_renderers.
		LateUpdate ();
	}
	
	public AudioSource sfxEat;
	public AudioSource sfxStompChest;
	public AudioSource sfxStompChestRoar;
	public AudioSource sfxStepA;
	public AudioSource sfxStepB;
	public AudioSource sfxChargeRoar;
	public AudioSource sfxOpenMouth;
	public AudioSource sfxStomach;
	public void PlayEat ()
	{
		if (sfxEat != null) {
			// Every Play method goes through an AudioSourceWrapper that must sit on the same
			// GameObject as the AudioSource.
			sfxEat.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}

	/// <summary>
	/// Checks layer 1 of the Animator, while isSleeping checks layer 0, so both can be true at
	/// once.
	/// </summary>
	public bool isEating {
		get {
			return _animator.GetCurrentAnimatorStateInfo (1).IsName ("Eating");
		}
	}

	public bool isSleeping {
		get {
			return _animator.GetCurrentAnimatorStateInfo (0).IsName ("Sleep Open Mouth");
		}
	}

	public void PlayStompChest ()
	{
		// Chest, roar and open-mouth sounds are muted while eating; step, eat, stomach and missed
		// sounds always play when assigned.
		if (!isEating && sfxStompChest != null) {
			sfxStompChest.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}
	
	public void PlayStompChestRoar ()
	{
		if (!isEating && sfxStompChestRoar != null) {
			sfxStompChestRoar.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}
	
	public void PlayStepA ()
	{
		if (sfxStepA != null) {
			sfxStepA.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}
	
	public void PlayStepB ()
	{
		if (sfxStepB != null) {
			sfxStepB.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}
	
	public void PlayChargeRoar ()
	{
		if (!isEating && sfxChargeRoar != null) {
			sfxChargeRoar.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}

	public void PlayOpenMouth ()
	{
		if (!isEating && sfxOpenMouth != null) {
			sfxOpenMouth.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}
	
	public void PlayStomach ()
	{
		if (sfxStomach != null) {
			sfxStomach.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}
	
	public AudioSource sfxMissed;
	
	public void PlayHitMissed ()
	{
		if (sfxMissed != null) {
			sfxMissed.GetComponent<AudioSourceWrapper> ().Play ();
		}
	}

	/// <summary>
	/// Clones sfxMissed as a template under this transform, swaps in the clip and destroys the
	/// clone after clip.length seconds, so sfxMissed must be assigned even though a different clip
	/// plays.
	/// </summary>
	public void PlayAudioClip (AudioClip clip)
	{
		if (clip != null) {
			AudioSource newAudioSource = GameObject.Instantiate (sfxMissed, transform);
			newAudioSource.clip = clip;
			newAudioSource.Play ();
			GameObject.Destroy (newAudioSource.gameObject, clip.length);
		}
	}
	
	private Animator _animator;
	
	public float speed = 0.25f;
	public float jumpHeight = 5f;
	public float jumpSpeed = 0.25f;
	public float chargeSpeed = 0.25f;
	
	/// <summary>
	/// Parameter hashes are computed once in static initializers, so the setters below do no string
	/// hashing per call.
	/// </summary>
	private static int P_Eat = Animator.StringToHash ("Eat");
	public void Eat ()
	{
		_animator.SetTrigger (P_Eat);
	}
	
	private static int P_Celebrate = Animator.StringToHash ("Celebrate");
	public void Celebrate ()
	{
		_animator.SetTrigger (P_Celebrate);
	}
	
	private static int P_Sad = Animator.StringToHash ("Sad");
	public void Sad ()
	{
		// Sad fires its trigger and also plays the stomach sound; the other trigger methods play
		// no sound.
		_animator.SetTrigger (P_Sad);
		PlayStomach ();
	}
	
	private static int P_Grounded = Animator.StringToHash ("Grounded");
	public bool Grounded {
		get {
			return _animator.GetBool (P_Grounded);
		}
		set {
			_animator.SetBool (P_Grounded, value);
		}
	}
	
	private static int P_Shake = Animator.StringToHash ("Shake");
	public void Shake ()
	{
		_animator.SetTrigger (P_Shake);
	}
	
	/// <summary>
	/// Fraction removed from the speeds while layer 1 is in the Shake state; 0.15 leaves 85%.
	/// </summary>
	[Range(0,1)]
	[Tooltip("Speed Reduction Effect % taken out from original value!")]
	public float shakeReductionPercent = 0.15f;
	[Range(0,1)]
	[Tooltip("Speed Reduction Effect % taken out from original value!")]
	public float eatReductionPercent = 0.4f;
	
	/// <summary>
	/// These setters only forward values; the quoted names, including the ones ending in " %", must
	/// match the controller's parameter names exactly.
	/// </summary>
	private static int P_DistanceToPlayer = Animator.StringToHash ("DistanceToPlayer");
	public float DistanceToPlayer {
		set {
			_animator.SetFloat (P_DistanceToPlayer, value);
		}
	}
	
	private static int P_CurrentTime = Animator.StringToHash ("CurrentTime");
	public float CurrentTime {
		set {
			_animator.SetFloat (P_CurrentTime, value);
		}
	}
	
	private static int P_RemainingTime = Animator.StringToHash ("RemainingTime");
	public float RemainingTime {
		set {
			_animator.SetFloat (P_RemainingTime, value);
		}
	}
	
	private static int P_CurrentTimePercent = Animator.StringToHash ("CurrentTime %");
	public float CurrentTimePercent {
		set {
			_animator.SetFloat (P_CurrentTimePercent, value);
		}
	}
	
	private static int P_RemainingTimePercent = Animator.StringToHash ("RemainingTime %");
	public float RemainingTimePercent {
		set {
			_animator.SetFloat (P_RemainingTimePercent, value);
		}
	}
	
	private static int P_CurrentDistance = Animator.StringToHash ("CurrentDistance");
	public int CurrentDistance {
		get {
			return _animator.GetInteger (P_CurrentDistance);
		}
		set {
			_animator.SetInteger (P_CurrentDistance, value);
		}
	}
	
	private static int P_RemainingDistance = Animator.StringToHash ("RemainingDistance");
	public int RemainingDistance {
		set {
			_animator.SetInteger (P_RemainingDistance, value);
		}
	}
	
	private static int P_CurrentDistancePercent = Animator.StringToHash ("CurrentDistance %");
	public float CurrentDistancePercent {
		set {
			_animator.SetFloat (P_CurrentDistancePercent, value);
		}
	}
	
	private static int P_RemainingDistancePercent = Animator.StringToHash ("RemainingDistance %");
	public float RemainingDistancePercent {
		set {
			_animator.SetFloat (P_RemainingDistancePercent, value);
		}
	}

	private static int P_CurrentSatisfaction = Animator.StringToHash ("CurrentSatisfaction");
	public int CurrentSatisfaction {
		set {
			_animator.SetInteger (P_CurrentSatisfaction, value);
		}
	}

	private static int P_RemainingSatisfaction = Animator.StringToHash ("RemainingSatisfaction");
	public int RemainingSatisfaction {
		set {
			_animator.SetInteger (P_RemainingSatisfaction, value);
		}
	}

	private static int P_CurrentSatisfactionPercent = Animator.StringToHash ("CurrentSatisfaction %");
	public float CurrentSatisfactionPercent {
		set {
			_animator.SetFloat (P_CurrentSatisfactionPercent, value);
		}
	}

	private static int P_RemainingSatisfactionPercent = Animator.StringToHash ("RemainingSatisfaction %");
	public float RemainingSatisfactionPercent {
		set {
			_animator.SetFloat (P_RemainingSatisfactionPercent, value);
		}
	}
	
	private static int P_Combo = Animator.StringToHash ("Combo");
	public int Combo {
		set {
			_animator.SetInteger (P_Combo, value);
		}
	}
	
	private static int P_TotalShots = Animator.StringToHash ("TotalShots");
	public int TotalShots {
		set {
			_animator.SetInteger (P_TotalShots, value);
		}
	}
	
	private static int P_TotalShotsPercent = Animator.StringToHash ("TotalShots %");
	public float TotalShotsPercent {
		set {
			_animator.SetFloat (P_TotalShotsPercent, value);
		}
	}
	
	private static int P_FailedShots = Animator.StringToHash ("FailedShots");
	public int FailedShots {
		set {
			_animator.SetInteger (P_FailedShots, value);
		}
	}
	
	private static int P_FailedShotsPercent = Animator.StringToHash ("FailedShots %");
	public float FailedShotsPercent {
		set {
			_animator.SetFloat (P_FailedShotsPercent, value);
		}
	}
	
	private static int P_Hits = Animator.StringToHash ("Hits");
	public int Hits {
		set {
			_animator.SetInteger (P_Hits, value);
		}
	}
	
	private static int P_Accuracy = Animator.StringToHash ("Accuracy");
	public float Accuracy {
		set {
			_animator.SetFloat (P_Accuracy, value);
		}
	}
	
	private static int P_RemainingAmmo = Animator.StringToHash ("RemainingAmmo");
	public int RemainingAmmo {
		set {
			_animator.SetInteger (P_RemainingAmmo, value);
		}
	}
	
	private static int P_RemainingAmmoPercent = Animator.StringToHash ("RemainingAmmo %");
	public float RemainingAmmoPercent {
		set {
			_animator.SetFloat (P_RemainingAmmoPercent, value);
		}
	}
	
	private static int P_TimeSinceLastHit = Animator.StringToHash ("TimeSinceLastHit");
	public float TimeSinceLastHit {
		set {
			_animator.SetFloat (P_TimeSinceLastHit, value);
		}
	}
	
	private static int P_TimeSinceLastShot = Animator.StringToHash ("TimeSinceLastShot");
	public float TimeSinceLastShot {
		set {
			_animator.SetFloat (P_TimeSinceLastShot, value);
		}
	}
	
	private static int P_Paralized = Animator.StringToHash ("Paralized");
    public void Paralized()
    {
        _animator.SetTrigger(P_Paralized);
    }
	
	public void FinishedEating ()
	{
		// Requires an Animator on the main camera, with an AfterEating trigger, for the game to
		// continue after eating.
		Animator camAnimator = Camera.main.GetComponent<Animator> ();
		camAnimator.SetTrigger ("AfterEating");
	}
	
	public void DisableColliders ()
	{
		// Collider switching lives in a state machine behaviour on the controller; without one on
		// the controller, nothing happens.
		EnableCollidersBehaviour enableCollidersBehaviour = _animator.GetBehaviour<EnableCollidersBehaviour> ();
		if (enableCollidersBehaviour != null) {
			enableCollidersBehaviour.SetColliderValue (_animator, false);
		}
	}
	
	void Awake ()
	{
		_animator = GetComponent<Animator> ();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Colliders start disabled, and the controller's states are left to enable them.
		DisableColliders ();
		m_renderers = GetComponentsInChildren<SpriteRenderer> (true);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Layer 1 carries the Eating and Shake states; unlike isEating, this hashes the state
		// names on every frame.
		AnimatorStateInfo currentBaseState = _animator.GetCurrentAnimatorStateInfo (1);
		
		bool isEating = currentBaseState.shortNameHash == Animator.StringToHash ("Eating");
		bool isShaking = currentBaseState.shortNameHash == Animator.StringToHash ("Shake");
		
		// Speeds are scaled by 100 for the Animator. With speed 0.25 the value is 25; eating at
		// 0.4 gives 15, and shaking as well at 0.15 gives 12.75, since the two cuts compound.
		float totalJumpSpeed = speed * 100f;
		float totalChargeSpeed = chargeSpeed * 100f;
		
		if (isEating) {
			totalJumpSpeed -= totalJumpSpeed * eatReductionPercent;
			totalChargeSpeed -= totalChargeSpeed * eatReductionPercent;
		}
		if (isShaking) {
			totalJumpSpeed -= totalJumpSpeed * shakeReductionPercent;
			totalChargeSpeed -= totalChargeSpeed * shakeReductionPercent;
		}
		
		_animator.SetFloat ("Speed", totalJumpSpeed);
		// JumpSpeed and JumpHeight are never reduced by eating or shaking.
		_animator.SetFloat ("JumpSpeed", jumpSpeed * 100f);
		_animator.SetFloat ("ChargeSpeed", totalChargeSpeed);
		_animator.SetFloat ("JumpHeight", jumpHeight);
	}
	
	void OnCollisionEnter2D (Collision2D c)
	{
		// Grounded is set on any Ground contact and cleared on any Ground exit, so leaving one
		// ground collider clears it even while another is still touched.
		if (c.gameObject.tag == "Ground" && !Grounded) {
			Grounded = true;
		}
		if (c.gameObject.tag == "Player") {
			// Passes this boss to OnKillPlayer on the player and its parents; DontRequireReceiver
			// avoids an error when nothing handles it.
			c.gameObject.SendMessageUpwards ("OnKillPlayer", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnCollisionExit2D (Collision2D c)
	{
		if (c.gameObject.tag == "Ground") {
			Grounded = false;
		}
	}
	
	public void ShakeCamera ()
	{
		// Uses the default options, so Unity logs an error if no OnShakeCamera receiver exists up
		// the hierarchy.
		SendMessageUpwards ("OnShakeCamera");
	}

	/// <summary>
	/// Hands the hit effect back to the spawner once it has played, so the next hit reuses it.
	/// </summary>
	IEnumerator RecicleAfter (GameObject effect, float seconds)
	{
		yield return new WaitForSeconds (seconds);
		ProjectileSpawner.Instance.Recicle (effect);
	}

	/// <summary>
	/// Reacts only when the boss is not eating, or when it is sleeping; hits during eating while
	/// awake are ignored.
	/// </summary>
	void OnProjectileHit (Projectile2D.Hit hit)
	{
		if (!isEating || isSleeping) {
			if (hit.collision2D.collider.gameObject.tag == "Enemy") {

                // The paralysis trigger is set before Eat, so the Animator receives both triggers
                // in the same frame.
                if (hit.projectile2D.appliesParallisis) Paralized();
				Eat ();
				PlayEat ();
				
				// The effect is the projectile's hitBoss prefab, taken from the spawner pool and
				// placed at the projectile's position and rotation. It is recycled after its main
				// duration, and it needs a ParticleSystem component.
				GameObject projectile = ProjectileSpawner.Instance.Spawn(hit.projectile2D.hitBoss.gameObject);
				Transform projectileTransform = projectile.transform;
				projectileTransform.position = hit.projectile2D.transform.position;
				projectileTransform.rotation = hit.projectile2D.transform.rotation;
				ParticleSystem projectilePS = projectile.GetComponent<ParticleSystem> ();
				projectilePS.Play ();
				StartCoroutine (RecicleAfter (projectile, projectilePS.main.duration));
			} else if (hit.collision2D.collider.gameObject.tag == "EnemyDisabled") {
				// Hits on colliders tagged EnemyDisabled only shake the boss, with no eating or
				// effect.
				Shake ();
			}
		}
	}
}
