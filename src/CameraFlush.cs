/*
 * SetFlush makes the image opaque white, and Update fades it toward clear by a deltaTime fraction
 * each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraFlush : MonoBehaviour {

	[SerializeField] private Image m_FlushImage = null;

	private void Update () {

		if (m_FlushImage.color.a > 0.0f) {
			m_FlushImage.color = Color.Lerp (m_FlushImage.color, Color.clear, Time.deltaTime);
		}
	}

	public void SetFlush () {
		m_FlushImage.color = Color.white;
	}
}
