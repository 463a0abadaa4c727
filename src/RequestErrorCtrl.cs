/*
 * Shows a failed request to the player with a retry and an exit button. The choice is kept in two
 * static flags, which every waiting request polls; reset clears them before the next try.
 */
using UnityEngine;

public class RequestErrorCtrl
{
	public static bool _allowRetry;
	public static bool _allowExit;

	public void execError(string iError)
	{
		reset();
		CommonPopupCtrl tPopup = Object.Instantiate(Resources.Load<GameObject>(ConstResource.PFB_COMMONPOPUP)).GetComponent<CommonPopupCtrl>();
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(tPopup.transform);
		tPopup.setTitle(ConstMessage.TITLE_NETWORK_ERR);
		tPopup.setMessage(ConstMessage.MSG_NETWORK_ERR);
		tPopup.setButtonType(CommonPopupCtrl.ButtonType.Double);
		tPopup.setAcceptButtonText("リトライ");
		tPopup.setRejectButtonText("終了");
		tPopup.setOnAcceptEvent(() => _allowRetry = true);
		tPopup.setOnRejectEvent(() => _allowExit = true);
		tPopup.setOnClosedEvent(() => Object.Destroy(tPopup.gameObject));
		tPopup.open();
	}

	public void reset()
	{
		_allowRetry = false;
		_allowExit = false;
	}
}
