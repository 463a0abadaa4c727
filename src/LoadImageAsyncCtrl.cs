/*
 * Loads a sprite into the Image on the same object without holding up the caller: startLoad reads
 * the sprite from the asset bundles (the no-image texture from Resources when there is none) and
 * assigns it when it arrives; it can hide the image until then. Abort stops a load under way and
 * leaves the image as it is, so a caller that aborts restores the colour itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

[RequireComponent(typeof(Image))]
public class LoadImageAsyncCtrl : MonoBehaviour
{
	private Image m_Image;
	private Coroutine m_Loading;

	/// <summary>
	/// Starts loading the sprite at iPath (a path in the asset bundles). A load already under way
	/// is stopped first. With iHideWhileLoading the image is transparent until the sprite is set.
	/// </summary>
	public void startLoad(string iPath, bool iHideWhileLoading)
	{
		Abort();
		if (m_Image == null) {
			m_Image = GetComponent<Image>();
		}
		m_Loading = StartCoroutine(loadAsync(iPath, iHideWhileLoading));
	}

	/// <summary>Stops the load under way, if any; the image keeps its sprite and colour.</summary>
	public void Abort()
	{
		if (m_Loading != null) {
			StopCoroutine(m_Loading);
			m_Loading = null;
		}
	}

	private IEnumerator loadAsync(string iPath, bool iHideWhileLoading)
	{
		Color color = m_Image.color;
		if (iHideWhileLoading) {
			m_Image.color = Color.clear;
		}

		var request = AssetBundleManager.LoadAssetAsync<Sprite>(iPath);
		yield return request;
		Sprite sprite = request.GetAsset<Sprite>();

		if (sprite == null) {
			var fallback = Resources.LoadAsync<Sprite>(ResourcePath.commonTexture._noImage);
			yield return fallback;
			sprite = fallback.asset as Sprite;
		}

		m_Image.sprite = sprite;
		if (iHideWhileLoading) {
			m_Image.color = color.a > 0f ? color : Color.white;
		}
		m_Loading = null;
	}

	private void OnDestroy()
	{
		Abort();
	}
}
