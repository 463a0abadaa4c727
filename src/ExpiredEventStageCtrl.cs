/*
 * Checks whether an event stage is still listed and, if it is not, shows a one-button notice whose
 * close sends the player home. tryOpen is a coroutine that loads the event map list, decides the
 * expired flag, opens the notice when needed and then reports the flag. open shows the same notice
 * at once.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ExpiredEventStageCtrl
{
	public System.Collections.IEnumerator tryOpen(UnityEngine.Events.UnityAction<bool> iOnChecked)
	{
		var wasExpired = false;
		if (StageInfo._isEventMap)
		{
			var eventMapsIterator = new SelectStageDataCtrl().loadEventMapAsync();
			yield return eventMapsIterator;
			// The list is read from Current after the nested coroutine has run, so
			// loadEventMapAsync must yield the list as its last value. Any other type becomes null
			// here and counts as expired.
			var eventMaps = eventMapsIterator.Current as System.Collections.Generic.List<MMapVEntity>;
			if (eventMaps == null || eventMaps.Count <= 0 || !eventMaps.Select(arg => arg.map_id).Contains(StageInfo._mapId))
			{
				wasExpired = true;
			}
		}

		if (wasExpired)
		{
			this.openPopup();
		}

		// Non-event stages skip the check and report false. The callback runs right after the
		// notice opens, not after it closes.
		iOnChecked?.Invoke(wasExpired);
	}

	public CommonDGPopupCtrl open()
	{
		return this.openPopup();
	}

	private CommonDGPopupCtrl openPopup()
	{
		var title = "イベント終了";
		var message = "既に終了したイベントです。\n期間外の為ゲームをプレイすることができません。\nご了承下さい。";
		var buttonText = "ホームへ";
		//ポップアッププレハブ読み込み
		var popupPrefab = Resources.Load<GameObject>(ResourcePath.popup._commonDG);
		var popup = GameObject.Instantiate(popupPrefab).GetComponent<CommonDGPopupCtrl>();
		popup.transform.SetParent(SceneCtrl.GetInstance()._overlayUI.transform, false);
		popup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		popup.setMessageType(PopupBase.MessageType.Simple);
		popup.setTitle(title);
		popup.setMessage(message);
		popup._panelSize = new UnityEngine.Vector2(-120f, 600f);
		popup.setOKButtonText(buttonText);
		popup.setOnOKEvent(popup.close);
		popup.setOnClosedEvent(() =>
		{
			SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
			AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc06Home")._index);
			GameObject.Destroy(popup.gameObject);
		});
		popup.open();
		return popup;
	}
}
