/*
 * The panel, in a common popup, shown when there is no AP to start a stage: the time until one AP
 * recovers, and a button to the gold store (iOnStore) to buy AP.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BuyAPPanelCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtRestTime;	// 回復までの時間

	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResPanel, UnityAction iOnStore)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iResPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResPanel);
		Transform aPrefab = aPopup.getPrefab().transform;
		aPrefab.SetParent(aPopup.m_message, false);
		aPrefab.GetComponent<BuyAPPanelCtrl>().m_TxtRestTime.text = AppDefine.instance._nums._restAPMinutes + "分";
		aPopup.setTitle("APが足りません");
		aPopup.setMessage(string.Empty);
		aPopup.setCansel(true);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		aPopup.setAcceptButtonText("ゴールド購入");
		aPopup.setRejectButtonText("キャンセル");
		aPopup.setOnCanselEvent(() => aPopup.close());
		aPopup.setOnAcceptEvent(iOnStore);
		aPopup.setOnClosedEvent(() => GameObject.Destroy(aPopup.gameObject));
		return aPopup;
	}
}
