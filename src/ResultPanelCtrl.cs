/*
 * The stage result panel, in a common popup: the gunny bags taken, counted per grade, and the
 * ingredients gained, each with its icon and count (unused slots are hidden). OK and the popup's
 * closing are handed to the caller, which closes and destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ResultPanelCtrl : MonoBehaviour
{
	[SerializeField] private Text[] m_TxtGunnyBagNums;		// グレード別の麻袋の数 (GB001 => [0])
	[SerializeField] private GameObject[] m_Ingredients;	// 食材の枠
	[SerializeField] private Image[] m_IngredientIcons;
	[SerializeField] private Text[] m_TxtIngredientNums;

	public static CommonDGPopupCtrl createInstance(GameObject iPopup, GameObject iResultPopup, Dictionary<string, int> iGunnyBags,
		Dictionary<string, int> iIngredients, UnityAction<CommonDGPopupCtrl> iOnOKEvent, UnityAction<CommonDGPopupCtrl> iOnClosedEvent)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResultPopup);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		aPrefab.GetComponent<ResultPanelCtrl>().initialize(iGunnyBags ?? new Dictionary<string, int>(), iIngredients ?? new Dictionary<string, int>());

		// The caller closes the popup itself on OK.
		aPopup._disableOnButtonClicked = false;
		aPopup.setTitle("リザルト");
		aPopup.setMessage(string.Empty);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		aPopup.setOKButtonText("OK");
		aPopup.setOnOKEvent(() => { if (iOnOKEvent != null) iOnOKEvent(aPopup); });
		aPopup.setOnClosedEvent(() => { if (iOnClosedEvent != null) iOnClosedEvent(aPopup); });
		return aPopup;
	}

	private void initialize(Dictionary<string, int> iGunnyBags, Dictionary<string, int> iIngredients)
	{
		// The grade is the three digits after the two-letter prefix ("GB002" is grade 2).
		for (int i = 0; i < m_TxtGunnyBagNums.Length; i++) m_TxtGunnyBagNums[i].text = "0";
		foreach (KeyValuePair<string, int> aPair in iGunnyBags)
		{
			int aGrade;
			if (aPair.Key == null || aPair.Key.Length < 5 || !int.TryParse(aPair.Key.Substring(2, 3), out aGrade)) continue;
			if (aGrade >= 1 && aGrade <= m_TxtGunnyBagNums.Length) m_TxtGunnyBagNums[aGrade - 1].text = aPair.Value.ToString();
		}

		List<KeyValuePair<string, int>> aIngredients = new List<KeyValuePair<string, int>>(iIngredients);
		for (int i = 0; i < m_Ingredients.Length; i++)
		{
			bool aHas = i < aIngredients.Count;
			m_Ingredients[i].SetActive(aHas);
			if (!aHas) continue;
			m_TxtIngredientNums[i].text = string.Format("× {0}", aIngredients[i].Value);
			StartCoroutine(setSprite(m_IngredientIcons[i], aIngredients[i].Key));
		}
	}

	/// <summary>食材の小サイズの画像 ("IGD001" => "IGD001_S") を読み込む</summary>
	private IEnumerator setSprite(Image iImage, string iIngredientCd)
	{
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.commonTexture._ingredientsRoot, iIngredientCd + "_S"));
		yield return request;
		iImage.sprite = request.GetAsset<Sprite>();
		ImageSizeFitter.Fit(iImage, iImage.rectTransform.sizeDelta.x, iImage.rectTransform.sizeDelta.y);
	}
}
