/*
 * Runs the notice scene. While it initialises, it loads the common popup prefab, and on Start it
 * begins a three-second timer. The timer then reads the saved player record and moves to the title
 * scene. A missing record puts the title scene into its first-launch setting, while a zero user id
 * or an empty inquiry id or user name opens a popup asking the player to clear the cache and
 * reinstall. That popup is built from the prefab, so the load must finish before the timer ends.
 */
using System.Collections;
using System.Collections.Generic;
using BR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CriWare;

/// <summary>
/// 注意書きシーンの処理クラス
/// </summary>
public class Sc02Attention : SceneBase {
    
    [SerializeField]
    private PopupCtrl _popupCtrl{
        get{
            return SceneCtrl.GetInstance()._sharedUI._popupCtrl;
        }
    }



	/// <summary>
	/// Set by onInitialize once the asynchronous load completes, and null until then.
	/// </summary>
	private GameObject m_PopupCommonDG;
	private CommonDGPopupCtrl m_PhoneCacheClearPopup;
	private bool m_SystemLimitFlag;

	#region Public methods
	public Sc02Attention() {
	}

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();

		SceneCtrl.GetInstance()._sharedUI.setEnable(false);
		SceneCtrl.GetInstance()._sharedUI.setEnable(true);

		StartCoroutine("NextToTitle");
	}
	#endregion
		
	#region Private methods
	IEnumerator NextToTitle()
	{
		yield return new WaitForSeconds(3);

		// A new UserDataCtrl is created for each read, and the null branch below treats a null
		// result as a first launch.
		TUserVEntity aUser = new UserDataCtrl().getUser();
		if(aUser == null)
		{
			Sc03Title.Instance.setInitialActivation();
			yield return null;
		}
		else if(aUser.user_id == 0 || aUser.inquiry_id == string.Empty || aUser.user_name == string.Empty)
		{
			// Reached when any one field is blank; for example, user_id 42 with an empty user_name
			// still opens the popup.
			errorPhoneCachePopup(aUser);
		}

		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);

	}
	#endregion


	#region Private methods
	protected override IEnumerator onInitialize() {
		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;
		m_PopupCommonDG = request.asset as GameObject;
	}

	/// <summary>
	/// 終了し始めだけで呼ばれる後始末処理.
	/// </summary>
	protected override IEnumerator onTerminate() {
		return base.onTerminate();
	}
	#endregion
		
	/// <summary>
	/// ボタンクリック時の処理
	/// </summary>
	public void onClickBtn(){
        AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc01Splash")._index);
    }
	 
	private void errorPhoneCachePopup(TUserVEntity iUser)
	{
		
		// Only one cache popup is kept, so an earlier copy is destroyed before a new one is made.
		if (m_PhoneCacheClearPopup != null) {
			Destroy (m_PhoneCacheClearPopup.gameObject);
		}

		m_PhoneCacheClearPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
			m_PhoneCacheClearPopup.name = "PhoneCacheDetail";
			m_PhoneCacheClearPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.None);

		// The popup is placed under the shared popup controller before its title, panel and
		// message are set.
		_popupCtrl.setParent (m_PhoneCacheClearPopup.transform);
			m_PhoneCacheClearPopup.setTitle("キャッシュデータ");
			//パネルサイズ
			m_PhoneCacheClearPopup.setPanel (new Vector2 (-160, 700));
			//メッセージの位置
			//topBottomoffset　＝ー（（0.5f - anchor） ＊ parentSize）+ myOffset
			m_PhoneCacheClearPopup.setMessage (new Vector2 (0, 30), new Vector2(-80,-320));
			m_PhoneCacheClearPopup.setMessageTxt (true);
			//メッセージ
			m_PhoneCacheClearPopup.setMessage ("端末にキャッシュデータが残っている可能性があります。\n"
				+ "下記の手順をお試しのうえ、\n"
				+ "再度アプリをインストールしてください。\n"
				+ "（１）アプリをアンインストール\n"
				+ "（２）端末のキャッシュクリアを行う\n"
				+ "（３）端末の再起動\n"
				+ "（４）アプリをインストール");
			m_PhoneCacheClearPopup.setCansel(false);
			m_PhoneCacheClearPopup.setButtonType (CommonDGPopupCtrl.ButtonType.None);
			m_PhoneCacheClearPopup.open ();
		}
}
