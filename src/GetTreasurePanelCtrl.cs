/*
 * The panel, in a common popup, telling that a treasure box was found in the stage: it shows the
 * box of the grade found (grade n is treasure "TB00n"). OK closes the popup and the caller is told.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GetTreasurePanelCtrl : MonoBehaviour
{
	[SerializeField] private Image m_TreasureIcon;

	public static CommonDGPopupCtrl createInstance(GameObject iPopup, GameObject iGetTreasurePopup, int iTreasureGrade, UnityAction<CommonDGPopupCtrl> iOnClosedEvent)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iGetTreasurePopup);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		GetTreasurePanelCtrl aPanel = aPrefab.GetComponent<GetTreasurePanelCtrl>();
		aPanel.StartCoroutine(aPanel.setSprite(string.Format("TB{0:000}", iTreasureGrade)));

		aPopup.setTitle("お宝獲得");
		aPopup.setMessage(string.Empty);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		aPopup.setOKButtonText("OK");
		aPopup.setOnOKEvent(null);	// OK closes the popup.
		aPopup.setOnClosedEvent(() => { if (iOnClosedEvent != null) iOnClosedEvent(aPopup); });
		return aPopup;
	}

	private IEnumerator setSprite(string iTreasureCd)
	{
		ResourceRequest request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.treasureBoxes.TreasureBoxesImagesRoot, iTreasureCd));
		yield return request;
		m_TreasureIcon.sprite = request.asset as Sprite;
	}
}
