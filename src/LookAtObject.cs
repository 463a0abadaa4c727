/*
 * Turns this object toward _target after movement each frame, keeping every unchecked axis at this
 * object's own coordinate.
 */
using UnityEngine;

public class LookAtObject : MonoBehaviour {
	public Transform _target;
	public bool _x = true;
	public bool _y = true;
	public bool _z = true;

	private void LateUpdate() {
		var pos = _target.position;
		if (!_x) pos.x = transform.position.x;
		if (!_y) pos.y = transform.position.y;
		if (!_z) pos.z = transform.position.z;
		transform.LookAt(pos);
	}
}
