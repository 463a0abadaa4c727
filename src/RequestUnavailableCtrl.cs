/*
 * Tells the player that the server refuses the app: 900 asks to update the application data and
 * 901 to update to a new version. OK goes back to the splash scene, which starts over.
 */
using UnityEngine;

public class RequestUnavailableCtrl
{
	public static readonly RequestUnavailableCtrl Instance = new RequestUnavailableCtrl();

	/// <summary>SceneCtrl's object, set when it starts; the popup shows in its popup layer.</summary>
	public GameObject _sceneCtrl;

	public void setUnavailable(int iReturnCd)
	{
		CommonPopupCtrl tPopup = Object.Instantiate(Resources.Load<GameObject>(ConstResource.PFB_COMMONPOPUP)).GetComponent<CommonPopupCtrl>();
		_sceneCtrl.GetComponent<SceneCtrl>()._sharedUI._popupCtrl.setParent(tPopup.transform);
		tPopup.setTitle(iReturnCd == 901 ? ConstMessage.TITLE_APP_VERSIONUP : ConstMessage.TITLE_CONFIRM);
		tPopup.setMessage(iReturnCd == 901 ? ConstMessage.MSG_APP_VERSIONUP : ConstMessage.MSG_APP_UPDATE);
		tPopup.setButtonType(CommonPopupCtrl.ButtonType.Single);
		tPopup.setOKButtonText("OK");
		tPopup.setOnOKEvent(() => AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene(ConstScene.Sc01Splash)._index));
		tPopup.setOnClosedEvent(() => Object.Destroy(tPopup.gameObject));
		tPopup.open();
	}
}
