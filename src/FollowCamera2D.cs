/*
 * Keeps the main camera at the x offset from this object captured at Start, then pulls it back
 * when the right limiter would appear inside the view.
 */
using UnityEngine;

public class FollowCamera2D : MonoBehaviour
{
	public Transform limiterRight;

	private Camera _camera;
	Vector3 _anchor;
	
	// Use this for initialization
	void Start()
	{
		_anchor = Camera.main.transform.position - transform.position;
        _camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update()
	{
		Vector3 p = Camera.main.transform.position;
		p.x = transform.position.x + _anchor.x;
		Camera.main.transform.position = p;
        Vector3 vpos = _camera.WorldToViewportPoint( limiterRight.position );
        // A viewport x below 1 means the limiter lies left of the right edge; shifting by the gap
        // puts it on that edge.
        if ( vpos.x < 1.0f )
        {
            vpos.x = 1.0f;
            Vector3 pos = _camera.ViewportToWorldPoint( vpos );
            Vector3 offset = limiterRight.position - pos;
            Camera.main.transform.position += offset;
        }
	}
}
