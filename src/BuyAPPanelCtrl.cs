/*
 * The AP purchase panel, shown in a common popup when AP runs short or the header's AP button is
 * pressed. It shows the player's AP and gold; buying asks the server to refill AP for gold, and
 * when the server refuses (not enough gold) the popup closes and the gold store opens instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuyAPPanelCtrl : MonoBehaviour
{
	[SerializeField]
	private Text m_APValue;
	[SerializeField]
	private Text m_GGValue;
	[SerializeField]
	private Button m_BtnBuy;

	[Header ("LocalizeTexts")]
	[SerializeField]
	private LocalizedString m_TitleText;

	/// <summary>Builds the popup holding the panel; iOnStore opens the gold store. The caller opens it.</summary>
	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResBuyAPPanel, UnityAction iOnStore)
	{
		PopupCtrl popupCtrl = BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		Transform popup = GameObject.Instantiate(iResPopup).transform;
		CommonDGPopupCtrl commonDGPopupCtrl = popup.GetComponent<CommonDGPopupCtrl>();
		popupCtrl.setParent(popup);

		commonDGPopupCtrl.setPrefab(iResBuyAPPanel);
		Transform prefab = commonDGPopupCtrl.getPrefab().transform;
		prefab.SetParent(commonDGPopupCtrl.m_message, false);
		prefab.GetComponent<BuyAPPanelCtrl>().initialize(commonDGPopupCtrl, iOnStore);

		return commonDGPopupCtrl;
	}

	private void initialize(CommonDGPopupCtrl iPopup, UnityAction iOnStore)
	{
		iPopup._panelSize = new Vector2(-120f, 800f);
		iPopup.setTitle(m_TitleText.getValue());
		iPopup.setMessage(string.Empty);
		iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
		iPopup.setCansel(true);
		// The popup closes itself when one of its own buttons is pressed.
		iPopup.setOnCanselEvent(null);

		TUserVEntity user = new UserDataCtrl().getUser();
		m_APValue.text = user.ap.ToString();
		m_GGValue.text = (user.money + user.money_free).ToString();

		m_BtnBuy.onClick.AddListener(() =>
		{
			m_BtnBuy.interactable = false;
			// Run by the scene controller, which outlives the popup.
			SceneCtrl.GetInstance().StartCoroutine(buyAsync(iPopup, iOnStore));
		});
	}

	private IEnumerator buyAsync(CommonDGPopupCtrl iPopup, UnityAction iOnStore)
	{
		bool hasError = false;
		SceneCtrl.GetInstance().startLoading();
		yield return new UserDataCtrl().buyAPAsync(() => { }, () => { hasError = true; });
		SceneCtrl.GetInstance().stopLoading();

		iPopup.close();
		if (hasError && iOnStore != null) {
			iOnStore();
		}
	}
}
