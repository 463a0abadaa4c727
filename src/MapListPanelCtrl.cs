/*
 * The list of map names in a common popup. The close button reports iOnClose; once closed,
 * iOnClosed runs.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Every popup built here is placed under the shared popup layer before its content is set, so it
/// draws with the other popups.
/// </summary>
public class MapListPanelCtrl : MonoBehaviour
{
	[SerializeField] private Transform m_Content;	// ボタンを並べる親

	/// <summary>
	/// ButtonType.None leaves the close button as the only way out, which calls iOnClose; iOnClose
	/// and iOnClosed are called without a null check, so both must be given.
	/// </summary>
	public static CommonDGPopupCtrl createInstance(GameObject iResPopup, GameObject iResMapList, UnityAction<CommonDGPopupCtrl> iOnClose, UnityAction<CommonDGPopupCtrl> iOnClosed)
	{
		CommonDGPopupCtrl aPopup = GameObject.Instantiate(iResPopup).GetComponent<CommonDGPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(aPopup.transform);
		aPopup.setPrefab(iResMapList);
		aPopup.getPrefab().transform.SetParent(aPopup.m_message, false);
		aPopup.setTitle("地図をえらぶ");
		aPopup.setMessage(string.Empty);
		aPopup.setCansel(true);
		aPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
		aPopup.setOnCanselEvent(() => iOnClose(aPopup));
		aPopup.setOnClosedEvent(() => iOnClosed(aPopup));
		return aPopup;
	}

	/// <summary>
	/// With worldPositionStays false the button takes its layout from m_Content rather than keeping
	/// its old world position.
	/// </summary>
	public void addSelectMapButton(SelectMapButtonCtrl iButton)
	{
		iButton.transform.SetParent(m_Content, false);
	}
}
