/*
 * Makes an avatar model clickable through a trigger sphere collider, loops an idle and Tremble
 * animation, and adds or removes cakeslice outlines on all its skinned meshes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cakeslice;

public class CameraAvatar : MonoBehaviour {

	private bool m_IsAnimation = false;

	private Animator m_AvatarAnimator;

	private SkinnedMeshRenderer[] m_Renderers;

	private List<cakeslice.Outline> m_Outlines;

	void Awake() {

		// Raycastにヒットするように
		var collider = gameObject.AddComponent<SphereCollider>();
		collider.radius = 0.5f;
		collider.center = new Vector3(0f, 0.3f, 0f);
		collider.isTrigger = true;

		m_Outlines = new List<Outline>();

		// この先Renderer操作が必要なので一括で取得
		m_Renderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

		m_AvatarAnimator = gameObject.GetComponentInChildren<Animator>();
		m_IsAnimation = true;
		StartCoroutine( AvatarAnimation() );
	}
	
	void OnDestroy() {
		// Clearing the flag ends the loop at its next while check.
		m_IsAnimation = false;
		StopCoroutine( AvatarAnimation() );
	}

	/// <summary>
	/// 4秒間隔でAnimationさせる処理
	/// </summary>
	/// <returns>The animation.</returns>
	private IEnumerator AvatarAnimation() {
		
		while( m_IsAnimation ) {

			m_AvatarAnimator.Play("Default");
			yield return new WaitForSeconds(4f);
			m_AvatarAnimator.Play("Tremble");
			yield return null;
			// The one-frame wait lets the animator enter Tremble, so the state length read here is
			// that clip's and not Default's.
			yield return new WaitForSeconds( m_AvatarAnimator.GetCurrentAnimatorStateInfo(0).length );
		}
	}

	/// <summary>
	/// アバターにアウトラインを表示する
	/// </summary>
	public void SetOutline() {

		// Guards against adding a second Outline to the same renderers; ClearOutline must run
		// before outlines can be added again.
		if( m_Outlines.Count != 0 ) {
			return;
		}

		for( int i = 0; i < m_Renderers.Length; ++i ) {
			Outline outline = m_Renderers[i].gameObject.AddComponent<Outline>();
			m_Outlines.Add( outline );
		}
	}

	public List<Outline> GetOutline() {

		// Returns the live list, so callers see later additions and the Clear done in
		// ClearOutline.
		return m_Outlines;
	}

	/// <summary>
	/// アバターのアウトラインを消す
	/// </summary>
	public void ClearOutline() {

		if( m_Outlines.Count == 0 ) {
			return;
		}

		for( int i = 0; i < m_Outlines.Count; ++i ) {
			Outline outline = m_Outlines[i];
			GameObject.Destroy(outline);
		}

		m_Outlines.Clear();
	}
}
