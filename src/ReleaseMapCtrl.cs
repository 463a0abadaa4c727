/*
 * The animation of a newly released map: loadAssetsAsync loads the map's image, then
 * playReleaseMapAsync shows it with the map's name, plays the release animation for its length
 * and removes itself.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class ReleaseMapCtrl : MonoBehaviour
{
	const string MAP_IMAGE_ROOT = "SelectMap/Maps";

	[SerializeField] private Image m_MapImage;
	[SerializeField] private Text m_TxtMapName;
	[SerializeField] private Animator m_Animator;
	[SerializeField] private float m_Duration = 3f;	// 演出時間

	public IEnumerator loadAssetsAsync(string iMapCd)
	{
		AssetBundleLoadAssetOperation aRequest = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(MAP_IMAGE_ROOT, iMapCd));
		yield return aRequest;
		Sprite aSprite = aRequest.GetAsset<Sprite>();
		if (aSprite != null) m_MapImage.sprite = aSprite;
	}

	public IEnumerator playReleaseMapAsync(string iMapName)
	{
		m_TxtMapName.text = iMapName;
		if (m_Animator != null) m_Animator.Play("Release");
		yield return new WaitForSeconds(m_Duration);
		Destroy(gameObject);
	}
}
