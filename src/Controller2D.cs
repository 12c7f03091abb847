/*
 * Turns touch drags into aiming and walking for a 2D character, and keeps its sprite from leaving
 * the left screen edge. Each Update first runs TouchControl, which tracks one finger per screen
 * half, then SnapToCameraBounds. A left-half drag stores its start and current points in
 * _mouseDown and _mouseUp, from which AimDir derives a clamped launch vector for weapon.aimDir. A
 * right-half finger sets Character2D.Orientation. Bools on the main camera's Animator gate both
 * aiming and walking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Controller2D : MonoBehaviour
{
    public bool invertTouchControls;
    static int P_WalkingEnabled = Animator.StringToHash("WalkingEnabled");
    static int P_AimingEnabled = Animator.StringToHash("AimingEnabled");

    private Animator _camAnimator;

    /// <summary>
    /// Reads the main camera Animator's bool, so whatever drives that Animator decides when walking
    /// and aiming are allowed; it works only after Start has cached the Animator.
    /// </summary>
    bool WalkingEnabled
    {
        get { return _camAnimator.GetBool( P_WalkingEnabled ); }
    }

    bool AimingEnabled
    {
        get { return _camAnimator.GetBool( P_AimingEnabled ); }
    }

	[Tooltip("SpriteRenderer for the object")]
	public SpriteRenderer _renderer;
	[Tooltip("Weapon2D used for aiming and firing")]
	public Weapon2D weapon;
	private Character2D _character;
	[Range( 0, 100 )]
	[Tooltip("Minimum distance screen slide to detect as swipe")]
	public float minSwipeDistance;

    //GUI
    bool _isDraggingCharacter;

    //TAP
    Vector3 _mouseDown;
    Vector3 _mouseUp;
    public float minThrowForce = 1f;
    public float maxThrowForce = 5f;
    public Vector2 throwStartDirection = new Vector2( 1f, 1.0f );

    Vector2 MoveDir
    {
        get { 
            return invertTouchControls ?
                (Vector2)_mouseDown - (Vector2)_mouseUp : 
                    (Vector2)_mouseUp - (Vector2)_mouseDown; }
    }

    Vector2 AimDir
    {
        get
        {
            // With default controls, from is the press point and to is the current point, so from
            // minus to points opposite the drag, like pulling back a slingshot.
            Vector2 from = (Vector2)Camera.main.ScreenToWorldPoint( invertTouchControls ? _mouseUp : _mouseDown );
            Vector2 to = (Vector2)Camera.main.ScreenToWorldPoint( invertTouchControls ? _mouseDown : _mouseUp );
            // The component-wise max keeps both axes at least 0.2. With start direction (1,1),
            // dragging 2 units left gives (2,0), so the result is (3,1); dragging 3 right and 3 up
            // gives (-2,-2), raised to (0.2,0.2).
            Vector2 result = Vector2.Max( new Vector2( 0.2f, 0.2f ), throwStartDirection + ( from - to ) );
            if (result.sqrMagnitude == 0.0f)
                result = throwStartDirection;
            // Length is clamped to [minThrowForce, maxThrowForce], so with the defaults (3,1), of
            // length about 3.16, stays as it is, while (0.2,0.2), about 0.28 long, is stretched to
            // length 1.
            result = result.normalized * Mathf.Max( minThrowForce, Mathf.Min( result.magnitude, maxThrowForce ) );
            return result;
        }
    }

	void OnCollisionEnter2D( Collision2D c )
	{
		if (c.gameObject.tag == "Ground")
		{
			_character.Grounded = true;
		}
	}

	void OnCollisionExit2D( Collision2D c )
	{
		if (c.gameObject.tag == "Ground")
		{
			_character.Grounded = false;
			_character.IsJump = false;
		}
	}

	void Start()
	{
        _camAnimator = Camera.main.GetComponent<Animator>();
		_character = GetComponentInChildren<Character2D>(true);
	}
	
	void Update()
	{
        TouchControl();

	    SnapToCameraBounds();
	}

    void MouseDown()
    {
        bool onUI = EventSystem.current.IsPointerOverGameObject();
        if ( Input.GetMouseButtonDown( 0 ) && !onUI )
        {
            _mouseDown = Input.mousePosition;
            _mouseUp = Input.mousePosition;

            if ( invertTouchControls )
            {
                // When inverted, drags start in the right half, otherwise in the left half; a
                // press exactly on the midpoint counts as a drag in both modes.
                _isDraggingCharacter = _mouseDown.x >= Screen.width * 0.5f;
                if ( _isDraggingCharacter )
                    _character.IsAim = AimingEnabled;
            }
            else
            {
                _isDraggingCharacter = _mouseDown.x <= Screen.width * 0.5f;
                if ( _isDraggingCharacter )
                    _character.IsAim = AimingEnabled;
            }
        }
    }

    void MouseMove()
    {
        if ( Input.GetMouseButton( 0 ) && _isDraggingCharacter )
        {
            _mouseUp = Input.mousePosition;

            Vector2 launchDir = AimDir;
            launchDir = launchDir.normalized * Mathf.Clamp( launchDir.magnitude, minThrowForce, maxThrowForce );

            weapon.aimDir = launchDir;
        }
    }

    int _leftSideTouchID = -1;
    int _rightSideTouchID = -1;
    void TouchControl()
    {
        // The first pass frees the slots of fingers that ended or were cancelled, so a touch
        // beginning in the same frame can claim the freed side.
        for ( int i = 0; i < Input.touchCount; ++i )
        {
            Touch touch = Input.GetTouch( i );
            if (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended )
            {
                if ( _leftSideTouchID == touch.fingerId ) _leftSideTouchID = -1;
                if ( _rightSideTouchID == touch.fingerId ) _rightSideTouchID = -1;
            }
        }

        for ( int i = 0; i < Input.touchCount; ++i )
        {
            Touch touch = Input.GetTouch( i );
            switch ( touch.phase )
            {
            case TouchPhase.Began:
                {
                    bool onUI = EventSystem.current.IsPointerOverGameObject( touch.fingerId );
                    if ( !onUI )
                    {
                        // Only one finger per half is tracked, and x equal to half the width
                        // counts as left. A new left touch resets both drag points, so aiming
                        // starts where the finger landed.
                        if ( touch.position.x <= Screen.width * 0.5f && _leftSideTouchID < 0 )
                        {
                            _mouseDown = touch.position;
                            _mouseUp = touch.position;
                            _leftSideTouchID = touch.fingerId;
                        }
                        else if ( touch.position.x > Screen.width * 0.5f && _rightSideTouchID < 0 )
                        {
                            _rightSideTouchID = touch.fingerId;
                        }
                    }
                }
                break;
            case TouchPhase.Moved:
                if ( touch.fingerId == _leftSideTouchID ) _mouseUp = touch.position;
                break;
            }
        }

        // Aiming is recomputed every frame from the slots, so it stops in the frame in which the
        // left finger's touch ends.
        _isDraggingCharacter = _leftSideTouchID > -1;
        _character.IsAim = _isDraggingCharacter && AimingEnabled;
        if ( _character.IsAim )
        {
            Vector2 launchDir = AimDir;
            launchDir = launchDir.normalized * Mathf.Clamp( launchDir.magnitude, minThrowForce, maxThrowForce );
            weapon.aimDir = launchDir;
        }

        // Walking needs a right finger and the Animator flag, and it is suppressed while aiming;
        // Orientation is -1 while walking and 0 otherwise.
        bool walk = _rightSideTouchID > -1 && WalkingEnabled && !_character.IsAim;
        _character.Orientation = walk? -1 : 0;
    }

    /// <summary>
    /// Mouse form of the controls: a press outside the drag half starts walking when allowed, and a
    /// release ends either the aim or the walk.
    /// </summary>
    void TapControl()
    {
        MouseDown();
        MouseMove();

        bool onUI = EventSystem.current.IsPointerOverGameObject();

        //Walk control
        if ( !_isDraggingCharacter && Input.GetMouseButtonDown( 0 ) && !onUI )
        {
            _character.Orientation = WalkingEnabled ? -1 : 0;
        }
        else if ( Input.GetMouseButtonUp( 0 ) )
        {
            if ( _isDraggingCharacter )
            {
                _isDraggingCharacter = false;
                _character.IsAim = false;
            }
            else
                _character.Orientation = 0;
        }
    }

	/// <summary>
	/// Moves the sprite's bottom-left corner to screen space and clamps its x at the left edge. The
	/// object is then moved by the world distance back, so only the left edge is enforced.
	/// </summary>
	void SnapToCameraBounds()
	{
	    Bounds bounds = _renderer.bounds;

        Vector3 v = Camera.main.WorldToScreenPoint( bounds.min );
        if ( v.x < 0.0f ) v.x = 0.0f;
        Vector3 p = Camera.main.ScreenToWorldPoint( v );
        Vector3 offset = p - bounds.min;

        transform.position += offset;
	}
}
