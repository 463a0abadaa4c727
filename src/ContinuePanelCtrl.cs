/*
 * The continue panel after a failure, in a common popup: what would be lost (score, gunny bags,
 * treasure) and the continue price, or a free continue for watching an ad when iHasReward.
 * Accept continues, reject gives up; closing reports iOnClosed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ContinuePanelCtrl : MonoBehaviour
{
	[SerializeField] private PausePanelCtrl m_Content;
	[SerializeField] private Text m_TxtPrice;
	[SerializeField] private GameObject m_RewardMark;	// 動画視聴で無料の表示

	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResPanel, int iScore, List<StageItemBase> iItems, int iTreasureGrade, bool iHasReward,
		UnityAction<CommonDGPopupCtrl> iOnAccept, UnityAction<CommonDGPopupCtrl> iOnReject, UnityAction<CommonDGPopupCtrl> iOnClosed)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iResPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResPanel);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		ContinuePanelCtrl aPanel = aPrefab.GetComponent<ContinuePanelCtrl>();
		aPanel.m_Content.setContent(iScore, iItems, iTreasureGrade);
		aPanel.m_TxtPrice.text = AppDefine.instance._nums._continueStage.ToString();
		aPanel.m_RewardMark.SetActive(iHasReward);

		aPopup._disableOnButtonClicked = false;
		aPopup.setTitle("コンティニュー");
		aPopup.setMessage(string.Empty);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		aPopup.setAcceptButtonText(iHasReward ? "動画をみる" : "つづける");
		aPopup.setRejectButtonText("あきらめる");
		aPopup.setOnAcceptEvent(() => iOnAccept?.Invoke(aPopup));
		aPopup.setOnRejectEvent(() => iOnReject?.Invoke(aPopup));
		aPopup.setOnClosedEvent(() => iOnClosed?.Invoke(aPopup));
		return aPopup;
	}
}
