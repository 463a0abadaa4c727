/*
 * Runs an options screen with three toggles and a cache-clear dialog. Initialization loads the
 * common dialog prefab and fills the BGM, SE and push toggles from saved flags and the push
 * permission. Only after that does it attach a sound effect to every toggle. The BGM and SE
 * handlers set volumes and saved flags. The push handler opens the device settings, and the toggle
 * is re-read when the app resumes. Accepting the cache dialog wipes stored bundle hashes and
 * cached bundles, downloads the voice bundle again and switches to the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BR;
using BR.PlayerPrefsManagement;
using AWSSDK;
using AWSSDK.Examples;
using System.Text;
using BR.SoundManagement;
using AssetBundles;

public class Sc77OptionSetting : SceneBase {
	#region Member

	/// <summary>
	/// 共通ダイアログポップアップ.
	/// </summary>
	private GameObject m_PopupCommonDG;
	/// <summary>
	/// キャッシュポップアップ
	/// </summary>
	private CommonDGPopupCtrl m_CachePopup;
	/// <summary>
	/// Sc03Titleクラス（パーマネントレベル）.
	/// </summary>
	private Sc03Title m_Sc03Title;
	/// <summary>
	/// cognitoサンプルクラス（開発用code）.
	/// </summary>
	[SerializeField]
	private SNSExample m_SNSExample;
	/// <summary>
	/// 設定項目トグルゲームオブジェクト.
	/// </summary>
	[SerializeField]
	private Toggle[] _toggleObjects;
	/// <summary>
	/// 通知欄初回設定フラグ
	/// </summary>
	private bool m_FirstSetNotificationFlag = true;
    /// <summary>
    /// 通知許可数変更フラグ
    /// </summary>
    private bool m_ChangeFirstNotificationPermittedFlag = true;
    /// <summary>
    /// 通知欄クリックフラグ
    /// </summary>
    private bool m_NotificationClickFlag = false;

	#endregion

	#region Functions - UnityEvent

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
    }

	#endregion

	#region Functions - Initialize

	protected override IEnumerator onInitialize() {
		m_Sc03Title = Sc03Title.Instance;

        //--- ポップアップダイアログプレハブロード ---
        var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		// Until this load completes, m_PopupCommonDG is null. The toggles are filled before the
		// sound listeners are added below, so setting the initial values plays no sound effect.
		yield return request;
		// 結果
		m_PopupCommonDG = request.asset as GameObject;

        // セーブデータから設定値取得
        settingButtonEnabled();
        // SEの再生イベント設定
        addPlaySoundEffectEvent();
    }

    protected override IEnumerator onTerminate() {
		return base.onTerminate();
	}

	#endregion

	/// <summary>
	/// SEや、PUSH通知のトグルを切り替える.
	/// </summary>
	private void changeToggleStatus() {
		// 項目の初期化用
	}

	#region Cache

	/// <summary>
	/// キャッシュポップアップの作成
	/// </summary>
	private void createCachePopup() {
		if(m_CachePopup != null) {
			Destroy(m_CachePopup.gameObject);
		}
		// Clones the prefab loaded in onInitialize. The clone is placed under the shared popup
		// controller, whose children OnDestroy removes.
		m_CachePopup = GameObject.Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_CachePopup.name = "CacheDetail";
		m_CachePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		_popupCtrl.setParent(m_CachePopup.transform);

		// タイトル
		m_CachePopup.setTitle("キャッシュ");
		// サイズ
		m_CachePopup.setPanel(new Vector2(-160, 700));
		// メッセージ
		m_CachePopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));

        //テキスト表示用に変更
		m_CachePopup.setMessageTxt(true);

		m_CachePopup.setMessage("キャッシュをクリアしますか？");
		// 閉じるボタン
		m_CachePopup.setCansel(true);
		m_CachePopup.setOnCanselEvent(()=> {
			m_CachePopup.close();
		});

		// ボタンタイプ
		m_CachePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		m_CachePopup.setAcceptButtonText("はい", false);
		// The PlayerPrefs key named after each bundle holds the hash saved after its last
		// successful download. Deleting those keys makes downloadAsync treat the bundle as stale.
		// Bundles loaded in memory are unloaded before the disk cache is cleaned.
		m_CachePopup.setOnAcceptEvent(()=> {

            // アセットバンドル情報を削除
            var manifest = SceneCtrl.GetInstance()._assetBundleManifest;
            var assetNames = manifest.GetAllAssetBundles();
            foreach (string assetName in assetNames) {
                PlayerPrefs.DeleteKey(assetName);
            }
            // いったんメモリにあるものを削除する
            AssetBundleManager.ClearLoadedAssetBundles();
            // アセットバンドルを消去
            Debug.Log(Caching.CleanCache());

            StartCoroutine(downloadAsync());
		});

		m_CachePopup.setRejectButtonText("いいえ", false);
		m_CachePopup.setOnRejectEvent(()=> {
			m_CachePopup.close();
		});

	}

	private IEnumerator downloadAsync() {
		if(SceneCtrl.GetInstance()._assetBundleManifest == null) {
			yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
		}

		var manifest = SceneCtrl.GetInstance()._assetBundleManifest;
		yield return downloadAsync(manifest.GetAllAssetBundles(), false);
	}

	/// <summary>
	/// 必要なアセットが存在していれば即座にfinish、なければダウンロードが終わり次第finish
    /// </summary>
    private IEnumerator downloadAsync(string[] iAssetBundles, bool iIsFirstAssests) {
        if (SceneCtrl.GetInstance()._assetBundleManifest == null) {
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        string aAb = "audios/voice";

        var requestList = new Dictionary<string, Hash128>();

        var manifest = SceneCtrl.GetInstance()._assetBundleManifest;
        var hash = manifest.GetAssetBundleHash(aAb);
        // PlayerPrefsに保存していたハッシュとマニフェストから取得したハッシュが違うとき、キャッシュが更新されているときはダウンロードを行う。
        if (!PlayerPrefs.HasKey(aAb) || !PlayerPrefs.GetString(aAb).Equals(hash.ToString())) {
            // Queued when no hash is stored or the stored one differs from the manifest hash.
            // After the accept handler has deleted the keys, this holds whenever this bundle is
            // listed in the manifest.
            requestList.Add(aAb, hash);
        }

        string url = string.Empty;
        foreach (var request in requestList) {
            url = Path.Combine(AssetBundleManager.BaseDownloadingURL, request.Key);
            // Adds a yyyyMMddHHmmss timestamp, joined with "&" when the URL already has a query
            // and with "?" otherwise, so each request URL differs.
            url += (url.Contains("?") ? "&" : "?") + "t=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
            Debug.Log("url(Sc77OptionSetting) :" + url);
            using (WWW www = WWW.LoadFromCacheOrDownload(url, request.Value)) {
                float t = Time.time;
                // Waits one frame per pass for at most 300 seconds of Time.time. On timeout or
                // error the hash is not stored, so the next check queues the bundle again.
                while (Time.time - t < 300 && !www.isDone) {
                    yield return www.progress;
                }

                if (!www.isDone) {
                    Debug.LogError("Download was timeout.");
                }
                else if (!string.IsNullOrEmpty(www.error)) {
                    Debug.LogError(www.error);
                }
                else {
                    PlayerPrefs.SetString(request.Key, request.Value.ToString());
                }
            }
        }
        // Reached whether or not the downloads succeeded, and switches to the scene registered as
        // Sc03Title.
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
    }

	#endregion

	#region Settings

	/// <summary>
	/// 設定値を取得しボタンのONOFFを行う.
	/// 通知欄は処理負荷高のため取得のみ
	/// </summary>
	private void settingButtonEnabled() {
		
		//--- BGMボタン ---
		if( !SaveData.GetInstance().get( m_Sc03Title._prefix, m_Sc03Title._keyB, false ) ) {
			// Index 0 is BGM, 1 is SE and 2 is push. A missing saved value reads as false, so that
			// toggle starts off.
			_toggleObjects[0].isOn = false;
		}
		else {
			_toggleObjects[0].isOn = true;
		}
		//--- SEボタン ---
		if( !SaveData.GetInstance().get( m_Sc03Title._prefix, m_Sc03Title._keyS, false ) ) {
			_toggleObjects[1].isOn = false;
		}
		else {
			_toggleObjects[1].isOn = true;
		}
        //--- PUSH通知ボタン ---
        _toggleObjects[2].isOn = LoaclPushCtrl.Instance.getLocalPushPermission();
        // Cleared only after toggle 2 is assigned, so onClickBtnToPushNotification does nothing if
        // that assignment runs it.
        m_FirstSetNotificationFlag = false;
    }

    #endregion

    #region アクション
    /// <summary>
    /// ボタンのSE再生を作成
    /// </summary>
    private void addPlaySoundEffectEvent() {
		foreach(var obj in _toggleObjects) {
			var iToggle = obj;
			// Each toggle object needs a PlaySoundEffectEvent component, or this listener throws
			// when the value changes.
			iToggle.onValueChanged.AddListener( (bool x) => { iToggle.gameObject.GetComponent<PlaySoundEffectEvent>().play(); } );
		}
	}

	//--- BGMボタン ---
	public void onClickBtnToBGM(Toggle toggle) {
		if( !toggle.isOn ) {
			SoundManager.GetInstance().setBGMVolume( 0.0f );
			SoundManager.GetInstance().setJingleVolume( 0.0f );
			SaveData.GetInstance().set( m_Sc03Title._prefix, m_Sc03Title._keyB, false );
			Debug.Log( "OFF!! BGM" );
		}
		else {
			// Turning on restores volume 1.0, not a former level. The SE handler below does the
			// same for SE and voice volume.
			SoundManager.GetInstance().setBGMVolume( 1.0f );
			SoundManager.GetInstance().setJingleVolume( 1.0f );
			SaveData.GetInstance().set( m_Sc03Title._prefix, m_Sc03Title._keyB, true );
			Debug.Log( "ON!! BGM" );
		}
		// セーブデータ書き込み
		PlayerPrefs.Save();
	}
	//--- SEボタン ---
	public void onClickBtnToSE(Toggle toggle) {
		if( !toggle.isOn ) {
			SoundManager.GetInstance().setSEVolume( 0.0f );
			SoundManager.GetInstance().setVoiceVolume( 0.0f );
			SaveData.GetInstance().set( m_Sc03Title._prefix, m_Sc03Title._keyS, false );
			Debug.Log( "OFF!! Push SE" );
		}
		else {
			SoundManager.GetInstance().setSEVolume( 1.0f );
			SoundManager.GetInstance().setVoiceVolume( 1.0f );
			SaveData.GetInstance().set( m_Sc03Title._prefix, m_Sc03Title._keyS, true );
			Debug.Log( "ON!! Push SE" );
		}
		// セーブデータ書き込み
		PlayerPrefs.Save();
	}

	//--- PUSH通知ボタン ---
	public void onClickBtnToPushNotification(Toggle toggle) {
        // The toggle's value is not read. Settings open only after initialization, and only once
        // until OnApplicationPause clears m_NotificationClickFlag on resume.
        if (!m_FirstSetNotificationFlag) {
            if (!m_NotificationClickFlag) {
                m_NotificationClickFlag = true;
                LoaclPushCtrl.Instance.openLocalPushSettings();
            }
        }
	}

	// キャッシュ詳細
	public void onClickBtnToCache() {
		if(m_CachePopup == null) {
			createCachePopup();
		}
		m_CachePopup.open();
	}

	# endregion

	# region Event

	private void OnDestroy() {
		// Destroys every child of the shared popup controller, including the cache popup.
		foreach(Transform child in _popupCtrl.transform) {
			Destroy(child.gameObject);
		}
	}

    private void OnApplicationPause(bool iPause) {
        if (!iPause) {
            // Set before the click flag is cleared, so a push handler run by this change still
            // finds the flag set and does not reopen the settings.
            _toggleObjects[2].isOn = LoaclPushCtrl.Instance.getLocalPushPermission();
            m_NotificationClickFlag = false;
        }
    }

    #endregion

    //--- Sc03Titleから移行分 ---
    private void finishTokenApi(int iReturnCd) {
		switch( iReturnCd ) {

			//--- 成功(0) ---
			case 0 :
				Debug.Log( "Successful acquisition of token" );
				break;

			//--- サーバーエラー(1) ---
			case 1 :
				Debug.LogWarning( "Server Error" );
				break;

			//--- トークンエラー(2) ---
			case 2 :
				Debug.LogWarning( "Token Error" );
				break;
		}
	}

    //--- Sc03Titleから移行分 ---
    [SerializeField]
    private PopupCtrl _popupCtrl {
        get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; }
    }
}
