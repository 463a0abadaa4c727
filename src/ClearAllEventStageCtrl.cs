/*
 * Loads an area-lock sprite from an asset bundle and plays a clear-all animation showing the
 * player's avatar, with the shared UI blocked while it runs. Callers run both methods as
 * coroutines.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class ClearAllEventStageCtrl : MonoBehaviour {

	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private Image m_AreaLockImage;

	[SerializeField]
	private Image m_Avatar;



	public IEnumerator loadImageAsync(string iImageName)
	{
		AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(
			Path.Combine(ResourcePath.selectStage._eventAreaLockImagesRoot, iImageName));
		yield return request;

		Sprite sprite = request.GetAsset<Sprite>();
		yield return sprite;
		
		// A missing sprite leaves the current image untouched; otherwise the image is refitted to
		// its existing rect size.
		if (sprite != null) {
			m_AreaLockImage.sprite = sprite;
			RectTransform rect = m_AreaLockImage.rectTransform;
			ImageSizeFitter.Fit(m_AreaLockImage, rect.sizeDelta.x, rect.sizeDelta.y);
		}
	}

	public IEnumerator playAsync(Sprite iAvatarImage)
	{
		m_Avatar.gameObject.SetActive(true);
		BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(false);

		m_Avatar.sprite = iAvatarImage;
		m_Animator.Play("ClearAllEventStage");
		
		// Waits one frame so the Animator has entered the state before the loop checks it.
		yield return 0;
		
		// Loops while the state is playing or being transitioned into; the shared UI is re-enabled
		// only after the Animator has left it.
		while (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("ClearAllEventStage")
			|| m_Animator.GetNextAnimatorStateInfo(0).IsName("ClearAllEventStage"))
		{
			yield return 0;
		}

		BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI.setEnable(true);
	}
}
