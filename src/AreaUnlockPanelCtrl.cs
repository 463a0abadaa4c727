/*
 * Builds a popup that offers two ways to unlock an area and connects its buttons to handlers
 * supplied by the caller. createInstance instantiates the generic popup shell, parents it under
 * the shared popup controller and places this panel in the shell's message area. It then calls
 * initialize, which configures the shell, shows the star count and both costs, and enables the
 * first button only when the user has enough stamps.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class AreaUnlockPanelCtrl : MonoBehaviour {

	[SerializeField]
	private Text m_StarCount;

	[SerializeField]
	private Button m_BtnUnlockWithFP;
	[SerializeField]
	private Button m_BtnUnlockWithGG;

	[SerializeField]
	private Text m_FPValue;
	[SerializeField]
	private Text m_GGValue;

	[SerializeField]
	private Image m_FPImage;

	[Header ("LocalizeTexts")]
	[SerializeField]
	private LocalizedString m_TitleText;



	/// <summary>
	/// Both handlers receive the popup and nothing here closes it on a button press, so each
	/// handler decides when the popup closes.
	/// </summary>
	public static CommonDGPopupCtrl createInstance (
		GameObject iResPopup,
		GameObject iResAreaUnlockPanel,
		int iStarCount,
		int iTotalStarCount,
		UnityAction<CommonDGPopupCtrl> iOnUnlockFP,
		UnityAction<CommonDGPopupCtrl> iOnUnlockGG
	) {
		PopupCtrl popupCtrl = BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		Transform popup = GameObject.Instantiate(iResPopup).transform;
		CommonDGPopupCtrl commonDGPopupCtrl = popup.GetComponent<CommonDGPopupCtrl>();
		popupCtrl.setParent(popup);

		commonDGPopupCtrl.setPrefab(iResAreaUnlockPanel);
		Transform prefab = commonDGPopupCtrl.getPrefab().transform;
		AreaUnlockPanelCtrl areaUnlockPanelCtrl = prefab.GetComponent<AreaUnlockPanelCtrl>();
		// Passing false keeps the panel's local layout rather than preserving its world position
		// under the new parent.
		prefab.SetParent(commonDGPopupCtrl.m_message, false);

		areaUnlockPanelCtrl.initialize(
			commonDGPopupCtrl,
			iStarCount,
			iTotalStarCount,
			iOnUnlockFP,
			iOnUnlockGG
		);

		return commonDGPopupCtrl;
	}

	private void initialize (
		CommonDGPopupCtrl iPopup,
		int iStarCount,
		int iTotalStarCount,
		UnityAction<CommonDGPopupCtrl> iOnUnlockFP,
		UnityAction<CommonDGPopupCtrl> iOnUnlockGG
	) {
		// Keeps the popup open when a button is clicked, so closing is left to the handlers or to
		// cancel.
		iPopup._disableOnButtonClicked = false;
		iPopup.setCansel(true);

		iPopup._panelSize = new Vector2(-120f, 1000f);
		iPopup._messageSize = new Vector2(-80f, -280f);
		iPopup.setTitle(m_TitleText.getValue());
		iPopup.setMessage(string.Empty);
		iPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
		iPopup.setOnCanselEvent(()=>iPopup.close());

		m_StarCount.text = string.Format("{0:0}/{1:0}", iStarCount, iTotalStarCount);
		
		TUserVEntity userData = new UserDataCtrl().getUser();
		// Example: with friend_stamp_num 4 and a cost of 5 the button is disabled; with 5 or more
		// it is enabled.
		m_BtnUnlockWithFP.interactable = (userData.friend_stamp_num >= AppDefine.instance._nums._unlockAreaFP);

		m_FPValue.text = AppDefine.instance._nums._unlockAreaFP.ToString();
		m_GGValue.text = AppDefine.instance._nums._unlockAreaGG.ToString();
		
		m_BtnUnlockWithFP.onClick.AddListener(()=>
		{
			iOnUnlockFP.Invoke(iPopup);
		});
		m_BtnUnlockWithGG.onClick.AddListener(()=>
		{
			iOnUnlockGG.Invoke(iPopup);
		});
		
		// This runs after interactable is set, so the icon turns gray exactly when the button is
		// disabled.
		m_FPImage.color = m_BtnUnlockWithFP.interactable ? Color.white : Color.gray;
	}
}
