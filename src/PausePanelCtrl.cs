/*
 * The pause panel in a common popup: the score so far, the gunny bags and the treasure taken.
 * Accept gives up the stage, reject (or the close button) resumes; closing reports iOnClosed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PausePanelCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtScore;
	[SerializeField] private Text m_TxtGunnyBags;
	[SerializeField] private UITreasureCtrl m_Treasure;

	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResPanel, int iScore, List<StageItemBase> iItems, int iTreasureGrade,
		UnityAction<CommonDGPopupCtrl> iOnClosed, UnityAction<CommonDGPopupCtrl> iOnAccept, UnityAction<CommonDGPopupCtrl> iOnReject)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iResPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResPanel);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		aPrefab.GetComponent<PausePanelCtrl>().setContent(iScore, iItems, iTreasureGrade);

		aPopup.setTitle("一時停止");
		aPopup.setMessage(string.Empty);
		aPopup.setCansel(true);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		aPopup.setAcceptButtonText("あきらめる");
		aPopup.setRejectButtonText("つづける");
		aPopup.setOnCanselEvent(() => aPopup.close());
		aPopup.setOnAcceptEvent(() => iOnAccept?.Invoke(aPopup));
		aPopup.setOnRejectEvent(() => { iOnReject?.Invoke(aPopup); aPopup.close(); });
		aPopup.setOnClosedEvent(() => iOnClosed?.Invoke(aPopup));
		return aPopup;
	}

	/// <summary>Shows the score, the gunny bags taken and the treasure (grade -1: none).</summary>
	public void setContent(int iScore, List<StageItemBase> iItems, int iTreasureGrade)
	{
		m_TxtScore.text = iScore.ToString();
		int aGunnyBags = iItems == null ? 0 : iItems.OfType<GunnyBagCtrl>().Sum(arg => arg._amount);
		m_TxtGunnyBags.text = aGunnyBags.ToString();
		if (iTreasureGrade < 0) m_Treasure.gameObject.SetActive(false);
		else m_Treasure.showPop(iTreasureGrade);
	}
}
