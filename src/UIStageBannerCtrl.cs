/*
 * A banner of the stage's end (clear or failure): playAsync plays its SE and animation and waits
 * the animation's length.
 */
using System.Collections;
using UnityEngine;
using BR.SoundManagement;

public class UIStageBannerCtrl : MonoBehaviour
{
	[SerializeField] private Animator m_Animator;
	[SerializeField] private string m_SeName;			// 再生するSE
	[SerializeField] private float m_Duration = 1.5f;	// 演出時間

	public IEnumerator playAsync()
	{
		if (m_Animator != null) m_Animator.Play("Play");
		if (!string.IsNullOrEmpty(m_SeName)) SoundManager.instance.playSE(m_SeName);
		yield return new WaitForSeconds(m_Duration);
	}
}
