/*
 * Each frame, even in edit mode, this unparents, sets the scale, then reparents so world scale
 * stays _lossyScale.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LossyScaler : MonoBehaviour {
	public Vector3 _lossyScale = new Vector3(1f, 1f, 1f);

	private void Update() {
		var p = transform.parent;
		transform.SetParent(null);
		transform.localScale = _lossyScale;
		transform.SetParent(p, true);
	}
}
