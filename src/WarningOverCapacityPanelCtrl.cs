/*
 * The warning, in a common popup, that the ingredient storage is full and no stage can be started
 * until some are used or sold; OK closes it.
 */
using UnityEngine;

public class WarningOverCapacityPanelCtrl : MonoBehaviour
{
	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResPanel)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iResPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResPanel);
		aPopup.getPrefab().transform.SetParent(aPopup.m_message, false);
		aPopup.setTitle("食材庫がいっぱいです");
		aPopup.setMessage(string.Empty);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		aPopup.setOKButtonText("OK");
		aPopup.setOnOKEvent(() => aPopup.close());
		aPopup.setOnClosedEvent(() => GameObject.Destroy(aPopup.gameObject));
		return aPopup;
	}
}
