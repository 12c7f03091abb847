/*
 * Shifts each child by a growing fraction of the camera's movement since Start, so children later
 * in the hierarchy follow the camera more closely.
 */
using UnityEngine;

public class Parallaxer2D : MonoBehaviour {

	private Vector3 _start;
	private Vector3[] _startChilds;

	private void Start(){
		_start = Camera.main.transform.position;
		_startChilds = new Vector3[this.transform.childCount];
		for(int i=0; i<_startChilds.Length; i++){
			_startChilds[i] = this.transform.GetChild (i).position;
		}
	}

	private void Update() {
		var diff = Camera.main.transform.position - _start;
		// With 3 children coef is 0.5: child 0 stays put, child 1 moves half the camera offset,
		// and child 2 moves fully; a single child stays fixed.
		float coef = _startChilds.Length > 1 ? 1/(_startChilds.Length - 1f) : 0f;
		for(int i=0; i<_startChilds.Length; i++){
			Transform child = this.transform.GetChild (i);
			child.position = _startChilds [i] + diff * i * coef;
		}
	}
}
