/*
 * The stage's clear reward, in a common popup: the stage name and the reward's icon, name and
 * count (the icon comes from the code: BST boost, IGD ingredient, TK ticket). OK tells the caller,
 * then the popup closes and destroys itself.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResultIncentivePanelCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtStageName;
	[SerializeField] private Image m_IncentiveIcon;
	[SerializeField] private Text m_TxtIncentive;

	/// <summary>
	/// Builds the popup from two prefabs: iPopup gives the CommonDGPopupCtrl frame, and the object
	/// getPrefab returns after setPrefab is moved under the frame's message area.
	/// worldPositionStays is false there, so the panel keeps its local layout. The popup is
	/// returned unopened.
	/// </summary>
	public static CommonDGPopupCtrl createInstance(GameObject iPopup, GameObject iResultIncentivePopup, string iStageName,
		string iIncentiveCd, string iIncentiveName, int iIncentiveNum, UnityAction iOnOKEvent)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResultIncentivePopup);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		aPrefab.GetComponent<ResultIncentivePanelCtrl>().initialize(iStageName, iIncentiveCd, iIncentiveName, iIncentiveNum);

		aPopup.setTitle("クリア報酬");
		aPopup.setMessage(string.Empty);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		aPopup.setOKButtonText("OK");
		aPopup.setOnOKEvent(iOnOKEvent);	// then the popup closes
		aPopup.setOnClosedEvent(() => GameObject.Destroy(aPopup.gameObject));
		return aPopup;
	}

	private void initialize(string iStageName, string iIncentiveCd, string iIncentiveName, int iIncentiveNum)
	{
		m_TxtStageName.text = iStageName;
		// For the name "Salt" and a count of 3, this shows "Salt × 3".
		m_TxtIncentive.text = string.Format("{0} × {1}", iIncentiveName, iIncentiveNum);

		// A null code becomes empty, so no prefix matches and the icon keeps the prefab's own
		// sprite.
		string aCd = iIncentiveCd ?? string.Empty;
		// Only ingredients use the small "_S" image. For example, IGD005 loads
		// Textures/Ingredients/IGD005_S, while BST002 loads Textures/Boosts/BST002.
		if (aCd.StartsWith("BST")) StartCoroutine(setSprite(ResourcePath.commonTexture._boostsRoot, aCd));
		else if (aCd.StartsWith("IGD")) StartCoroutine(setSprite(ResourcePath.commonTexture._ingredientsRoot, aCd + "_S"));
		else if (aCd.StartsWith("TK")) StartCoroutine(setSprite(ResourcePath.commonTexture._ticketsRoot, aCd));
	}

	private IEnumerator setSprite(string iRoot, string iSpriteName)
	{
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(iRoot, iSpriteName));
		yield return request;
		m_IncentiveIcon.sprite = request.GetAsset<Sprite>();
		// The icon's rect size before the new sprite arrives is passed as the box the sprite is
		// fitted into.
		ImageSizeFitter.Fit(m_IncentiveIcon, m_IncentiveIcon.rectTransform.sizeDelta.x, m_IncentiveIcon.rectTransform.sizeDelta.y);
	}
}
