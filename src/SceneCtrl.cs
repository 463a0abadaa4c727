/*
 * Acts as the app-wide screen controller: once the splash screen ends, Update starts readStart,
 * which runs these steps strictly in sequence: server-address lookup, interrupted-stage reporting,
 * asset bundle setup, then text, voice and tutorial loading. Only then does it ask AppSceneManager
 * to open the first scene. While enabled it hooks AppSceneManager's scene-change events, so every
 * change passes through onChangeSceneStarted, interruptChangeScene, onSceneInstantiated and
 * onChangeSceneFinished. Those handlers share m_SceneStack and m_IsBacked to build back-navigation
 * history and toggle the loading overlay, back button and banner. They also decide whether the
 * tutorial in m_CurrentTutorialCd plays on the new scene.
 */
#define ENV_PRODUCTION

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;

public class SceneCtrl : BR.SingletonMonoBehaviour<SceneCtrl>
{
	public string _firstSceneName;

	public Camera _uiCamera;

	public RectTransform _sceneRoot;

	public SharedUICtrl _sharedUI;

	public OverlayUICtrl _overlayUI;

	public Image _backGroundImage;

	public TutorialCtrl _tutorial;

	/// <summary>
	/// Ratio of this frame's duration to the target frame duration, so per-frame amounts can be
	/// scaled by it. With targetFrameRate 60, a 1/60 s frame gives 1.0 and a 1/30 s frame gives
	/// 2.0.
	/// </summary>
	public float _fixTime
	{
		get
		{
			return Application.targetFrameRate * Time.deltaTime;
		}
	}

	private FooterCtrl m_footerCtrl
	{
		get
		{
			return BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl;
		}
	}

	private PopupCtrl m_popupCtrl
	{
		get
		{
			return BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		}
	}

    /// <summary>
    /// Cleared together with the saved stage tap count when the stage tutorial finishes in
    /// playStageTutorialAsync.
    /// </summary>
    public bool m_TutorialST015 = false;

	/// <summary>
	/// History of scene indices for back navigation: onChangeSceneStarted pushes the scene being
	/// left, and popPrevScene pops it.
	/// </summary>
	private Stack<int> m_SceneStack;
	/// <summary>
	/// Set by enableIsBacked before a back navigation so the scene being left is not pushed.
	/// onChangeSceneFinished resets it after that one change.
	/// </summary>
	private bool m_IsBacked;
	/// <summary>
	/// True when the save data lacks the login key at startup. While set, scene changes neither
	/// show nor hide the loading overlay. It is cleared only through _isFirst.
	/// </summary>
	private bool m_IsFirst;
    private bool m_SplashFinishFlag;
    public bool m_PopupNotDeleteFlag;
    /// <summary>
    /// When set, stopLoading switches the footer's Advertising mode depending on whether the title
    /// scene is current.
    /// </summary>
    public bool m_bannerFlg;

    private AssetBundleManifest m_AssetBundleManifest;
    public AssetBundleManifest _assetBundleManifest
    {
        get { return m_AssetBundleManifest; }
    }

    /// <summary>
    ///     最初のシーンへ戻るための変数
    /// </summary>
    [ContextMenu("LoadFirstScene")]
    public void loadFirstScene()
    {
        // Falls back to the active Unity scene's name, then instantiates that scene's prefab from
        // Resources directly under _sceneRoot. This bypasses AppSceneManager, so no scene-change
        // events fire and the history stack is untouched.
        if (string.IsNullOrEmpty(_firstSceneName))
        {
            _firstSceneName = SceneManager.GetActiveScene().name;
        }

        BuildScene tBuildScene = BuildScenes.instance.getBuildScene(_firstSceneName);
        GameObject tLoadObject = null;

        tLoadObject = Instantiate(Resources.Load<GameObject>(tBuildScene._resourcePath));
        tLoadObject.transform.SetParent(_sceneRoot, false);
    }

	public void startLoading()
	{
		// Hides the banner and back button while the overlay is up; stopLoading restores both.
		m_footerCtrl.hideBannerAd();
		_sharedUI._backButtonCtrl.gameObject.SetActive(false);
		_overlayUI.startLoading();
	}

	public void stopLoading()
	{
		_sharedUI._backButtonCtrl.gameObject.SetActive(true);
		_overlayUI.stopLoading();

		AppSceneManager tAppSceneMgr = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance();
		SceneBase tSceneBase = tAppSceneMgr.getCurrentSceneBase();

		// With m_bannerFlg set and the title scene current, only Advertising(true) runs and no
		// banner is shown. On any other scene Advertising(false) runs, and the banner appears only
		// if the scene uses the footer.
		if(m_bannerFlg){
			int tCurrentScene = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentScene();

			if(tCurrentScene == BuildScenes.instance.getBuildScene("Sc03Title")._index){
				m_footerCtrl.Advertising(true);
			}else{
				m_footerCtrl.Advertising(false);
				if (tSceneBase._useFooter)
				{
					m_footerCtrl.showBannerAd();
				}
			}
		}else{
			if (tSceneBase._useFooter)
			{
				m_footerCtrl.showBannerAd();
			}
		}
	}

	public void showDownloading(float iFill, int iCurrentNo, int iMaxNo)
	{
		_overlayUI._downloading.gameObject.SetActive(true);
		_overlayUI._downloading.setProgress(iFill, iCurrentNo, iMaxNo);
	}

	public void hideDownloading()
	{
		_overlayUI._downloading.gameObject.SetActive(false);
	}

	public int popPrevScene()
	{
		// When history is empty, falls back to the home scene's index, or to 1 if no build scene
		// is named Sc06Home.
		if (m_SceneStack.Count > 0)
		{
			return m_SceneStack.Pop();
		}

		BuildScene tBuildScene = BuildScenes.instance.getBuildScene("Sc06Home");
		return tBuildScene != null ? tBuildScene._index : 1;
	}

	/// <summary>
	/// Must be called before requesting the back scene change: onChangeSceneStarted then skips the
	/// push, and onChangeSceneFinished clears the flag.
	/// </summary>
	public void enableIsBacked()
	{
		m_IsBacked = true;
	}

	/// <summary>
	/// Subscriptions follow the enable state and are removed in OnDisable, so a disabled controller
	/// receives no scene-change callbacks.
	/// </summary>
	private void OnEnable()
	{
		AppSceneManager tAppSceneMgr = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance();
		if (tAppSceneMgr != null)
		{
			tAppSceneMgr.addOnChangeSceneStarted(onChangeSceneStarted);
			tAppSceneMgr.addOnSceneInstantiated(onSceneInstantiated);
			tAppSceneMgr.addOnChangeSceneFinished(onChangeSceneFinished);
			tAppSceneMgr.addInterruptChangeScene(interruptChangeScene);
		}
	}

	private void OnDisable()
	{
		AppSceneManager tAppSceneMgr = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance();
		if (tAppSceneMgr != null)
		{
			tAppSceneMgr.removeOnChangeSceneStarted(onChangeSceneStarted);
			tAppSceneMgr.removeOnSceneInstantiated(onSceneInstantiated);
			tAppSceneMgr.removeOnChangeSceneFinished(onChangeSceneFinished);
			tAppSceneMgr.removeInterruptChangeScene(interruptChangeScene);
		}
	}

	protected override void initialize()
	{
		base.initialize();

		// Created here because the scene-change handlers push into and clear this stack.
		m_SceneStack = new Stack<int>();

		Sc03Title.Instance.resetLogIn();
		RequestUnavailableCtrl.Instance._sceneCtrl = gameObject;
		_tutorial.setActive(false);
	}

	private IEnumerator readStart()
	{
        // A missing login key in save data marks a first launch, which suppresses loading overlays
        // during scene changes.
        if (!BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance().get(Sc03Title.Instance._prefix,
                Sc03Title.Instance._keyL))
		{
			m_IsFirst = true;
		}

		// Each step yields until it finishes, so they run in this order. Voice and voice-list data
		// load through AssetBundleManager and therefore come after its initialization.
		yield return getBaseURLsAsync();
		yield return execStageInterruptedDataAsync();
        yield return initializeAssetBundlesAsync();
        yield return initializeLanguageAsync();
        yield return initializeVoiceAsync();
        yield return initializeVoiceListAsync();
		yield return initializeTutorialsAsync();

		if (string.IsNullOrEmpty(_firstSceneName))
		{
			_firstSceneName = SceneManager.GetActiveScene().name;
		}

		AppSceneManager tSceneMgr = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance();
		BuildScene tFirstScene = BuildScenes.instance.getBuildScene(_firstSceneName);

		// 開発確認のためSceneCtrlに直差し等シーンから起動する場合、直差しのシーンを落とす
		if (tSceneMgr.getCurrentSceneBase() != null)
		{
			Destroy(tSceneMgr.getCurrentSceneBase().gameObject);
		}

		// The first scene goes through changeScene, so the event handlers run for it.
		// m_WasInitialized is set only after this request is issued.
		tSceneMgr.changeScene(tFirstScene._index);

		m_WasInitialized = true;
	}

	private void onChangeSceneStarted(SceneBase iScene)
	{
		// Turns off the shared click-blocking wall so it does not carry over into the next scene.
		if (BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.activeSelf)
		{
			BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive(false);
		}

		// Pushes the scene being left. A null iScene or a back navigation records nothing.
		if ( iScene != null && !m_IsBacked )
		{
			m_SceneStack.Push(BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentScene());
		}

		if (!m_IsFirst)
		{
			startLoading();
		}

		// An object tagged WebView, if one is found, is destroyed at the start of every scene
		// change.
		GameObject tObjectWebView = GameObject.FindGameObjectWithTag("WebView");
		if (tObjectWebView != null)
		{
			Destroy(tObjectWebView.gameObject);
		}
	}

	private void onSceneInstantiated(SceneBase iScene)
	{
		// Logs the scene's runtime type name, then parents it under _sceneRoot, keeping its local
		// position, rotation and scale.
		AppCtrl.sendAnalyticsLog("SCENE", iScene.GetType().ToString(), string.Empty);
		iScene.transform.SetParent(_sceneRoot, false);
	}

	private void onChangeSceneFinished(SceneBase scene)
	{
		if (!m_IsFirst)
		{
			stopLoading();
		}

		// The home button is disabled only while Sc06Home itself is shown.
		_sharedUI._headerCtrl.interactableHomeButtom(scene.GetType() != typeof(Sc06Home));

		// The back button is always enabled on Sc10SelectStage. Elsewhere it is enabled and
		// labelled only when the current scene uses a scene label.
		if(scene.GetType() == typeof(Sc10SelectStage)){
			_sharedUI._backButtonCtrl.setEnable(true);
		}else if (!BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentSceneBase()._useSceneLabel)
		{
			_sharedUI._backButtonCtrl.setEnable(false);
		}
		else
		{
			_sharedUI._backButtonCtrl.setEnable(true);
			_sharedUI._backButtonCtrl.setBackScene(BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentSceneBase()._localizedSceneLabel.getValue());

		}

		// After a forward change, reaching home (or having no home scene) empties the stack. A
		// scene naming a _backScene other than Default replaces the whole stack with that one
		// scene, so back goes straight there. Other scenes keep the pushed history.
		if (!m_IsBacked)
		{
			int tCurrentScene = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentScene();
			BuildScene tBuildSceneHome = BuildScenes.instance.getBuildScene("Sc06Home");

			if (tBuildSceneHome == null || tCurrentScene == tBuildSceneHome._index)
			{
				m_SceneStack.Clear();
			}
			else if (!string.IsNullOrEmpty(scene._backScene) && scene._backScene != "Default")
			{
				m_SceneStack.Clear();
				m_SceneStack.Push(BuildScenes.instance.getBuildScene(scene._backScene)._index);
			}
		}
		else
		{
			m_IsBacked = false;
		}

		// The tutorial plays only when all of these hold: interruptChangeScene set readiness, the
		// scene is not Sc11Stage, the user is still in the tutorial, the code resolves to an
		// entity, and the current scene is that entity's scene. Otherwise the tutorial view is
		// hidden.
		MTutorialVEntity tEntity = new TutorialDataCtrl().getTutorial(m_CurrentTutorialCd);

		if (m_IsReadyTutorial &&
			scene.GetType() != typeof(Sc11Stage) &&
			_isTutorial &&
			tEntity != null &&
			BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentScene() == BuildScenes.instance.getBuildScene(tEntity.scene_name)._index)
		{
			playTutorial();
		}
		else
		{
			_tutorial.setActive(false);
		}
	}

	/// <summary>
	/// Returns sceneIdx unchanged. It only sets m_IsReadyTutorial the first time a user whose
	/// tutorial_type is "0" heads to a scene whose build index is at or above home's. With home at
	/// index 4, a request for 7 sets it and a request for 3 does not.
	/// </summary>
	private int interruptChangeScene(int sceneIdx)
	{
		BuildScene tBuildScene = BuildScenes.instance.getBuildScene(sceneIdx);
		TUserVEntity tUser = new UserDataCtrl().getUser();

		if (!m_IsReadyTutorial &&
			tUser != null &&
			tUser.tutorial_type.Equals("0") && 
			tBuildScene._index >= BuildScenes.instance.getBuildScene("Sc06Home")._index)
		{
			m_IsReadyTutorial = true;
		}

		return sceneIdx;
	}

	[SerializeField]
	private string m_CurrentTutorialCd;
	public bool _isFirst
	{
		set
		{
			m_IsFirst = value;
		}
	}
	private bool m_ProcessingFlag;
    /// <summary>
    /// A missing user counts as still in the tutorial; otherwise the user is in it while
    /// tutorial_type equals "0".
    /// </summary>
    public bool _isTutorial
    {
        get
        {
            TUserVEntity user = new UserDataCtrl().getUser();
            if (user == null)
            {
                return true;
            }
            else
            {
                return user.tutorial_type.Equals("0");
            }
        }
    }
	public string _currentTutorialCd
	{
		get{ return m_CurrentTutorialCd; }
		set{ m_CurrentTutorialCd = value; }
	}

	private bool m_IsReadyTutorial;
	public bool _processingFlag
	{
		get{ return m_ProcessingFlag; }
		set{ m_ProcessingFlag = value; }
	}

	private bool m_WasInitialized;
	public bool _wasInitialized
	{
		get{ return m_WasInitialized; }
	}

	public void playTutorial()
	{
		StartCoroutine(playTutorialAsync());
	}
	public IEnumerator playTutorialAsync()
	{
		// An empty code ends the chain; the completion callback sets the code empty when no next
		// tutorial exists.
		if (string.IsNullOrEmpty(m_CurrentTutorialCd))
		{
			yield break;
		}

		int currScene = BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentScene();
		if (currScene != BuildScenes.instance.getBuildScene("Sc11Stage")._index)
		{
			//ステージ画面ではステージ画面に入った時にチュートリアル情報の保存を行う
            //バトル突入時にアプリが落ちても大丈夫なように
            yield return _tutorial.saveCurrentTutorialCdAsync(m_CurrentTutorialCd);
		}
		// Set by the callback when the finished tutorial's action_type is "1", which chains the
		// next code after this one closes.
		bool toNext = false;
	    yield return _tutorial.playTutorialAsync(m_CurrentTutorialCd, (string arg) =>
	    {
	        TutorialDataCtrl dataCtrl = new TutorialDataCtrl();
	        string nextTutorialCd = dataCtrl.getNextTutorialCd(m_CurrentTutorialCd);
	        MTutorialVEntity currentEntity = dataCtrl.getTutorial(m_CurrentTutorialCd);
	        MTutorialVEntity nextTutorialEntity = dataCtrl.getTutorial(nextTutorialCd);
	        // Advances to the next code before acting on the finished one, so scene changes
	        // triggered below already see the new code.
	        m_CurrentTutorialCd = nextTutorialEntity == null ? string.Empty : nextTutorialEntity.tutorial_cd;

	        // action_type "1" chains the next tutorial and "2" does nothing more. "3" clears
	        // popups and opens the next tutorial's scene, and "9" clears popups and opens home.
	        if (currentEntity.action_type.Equals("1"))
	        {
	            toNext = true;
	        }
	        else if (currentEntity.action_type.Equals("2"))
	        {
	        }
	        else if (currentEntity.action_type.Equals("3"))
	        {
	            _sharedUI._popupCtrl.deleteList();
	            BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene(nextTutorialEntity.scene_name)._index);
	        }
            else if (currentEntity.action_type.Equals("9"))
            {
                _sharedUI._popupCtrl.deleteList();
                BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc06Home")._index);
	        }
	    });
	    // Polls each frame until the tutorial view closes, so a chained call starts only after the
	    // current one is gone.
	    while (_tutorial.isActive())
	    {
	    	yield return 0;    
	    }

		if (toNext)
		{
			// Recursion continues with the code advanced in the callback and stops once that code
			// is empty.
			yield return playTutorialAsync();
		}
	}

	/// <summary>
	/// Plays the stage tutorial and yields until its view is inactive.
	/// </summary>
	public IEnumerator playStageTutorialAsync()
	{		
		yield return _tutorial.playStageTutorialAsync(() =>
		{
			//ステージで１週タップされた回数を初期化
			_tutorial.saveStage15Cd("0");
			m_TutorialST015 = false;
		});
		while (_tutorial.isActive())
		{
			yield return 0;
		}
	}

    void Update()
    {
        // スプラッシュ表示が終了したかどうかの確認を一度だけ行う
        if (!m_SplashFinishFlag)
        {
            if (SplashScreen.isFinished)
            {
                StartCoroutine(readStart());
                m_SplashFinishFlag = true;
            }
        }
    }
    
    public IEnumerator initializeAssetBundlesAsync()
    {
        // The source URL must be set before Initialize, which loads the manifest through it.
        AssetBundles.AssetBundleManager.SetSourceAssetBundleURL(AppCtrl.assetBundlePath);

        var request = AssetBundles.AssetBundleManager.Initialize();
        yield return request;

        m_AssetBundleManifest = request.GetAsset<AssetBundleManifest>();
        // On failure an error is shown, and the coroutine polls each frame until the error allows
        // retry or exit. Retry waits 3 real-time seconds, unaffected by timeScale, and starts
        // over. Exit leaves the manifest null and lets startup continue.
        if (m_AssetBundleManifest == null)
        {
            RequestErrorCtrl requestError = new RequestErrorCtrl();
            requestError.execError("Couldn't load AssetBundleManifest");

            while (!RequestErrorCtrl._allowRetry && !RequestErrorCtrl._allowExit)
            {
                yield return 0;
            }
            if (RequestErrorCtrl._allowRetry)
            {
                yield return new WaitForSecondsRealtime(3);
                yield return initializeAssetBundlesAsync();
                yield break;
            }
        }
    }

    public IEnumerator initializeLanguageAsync()
    {
        yield return loadJapaneseLangDataAsync();
    }

    public IEnumerator initializeVoiceAsync()
    {
        yield return loadVoiceDataAsync();
    }

    public IEnumerator initializeVoiceListAsync()
    {
        yield return loadVoiceListDataAsync();
    }

	/// <summary>
	///     Load Japanese lang data.
	/// </summary>
	private IEnumerator loadJapaneseLangDataAsync()
	{
        // Always loads the Japanese string file from Resources and stores it under the current
        // system language's name.
        var request = Resources.LoadAsync<TextAsset>(string.Format(ResourcePath.localizeAsset._stringFile, "Japanese"));
        yield return request;

        StringData.setLanguageData(AppCtrl.systemLanguage.ToString(), request.asset as TextAsset);
	}

    private IEnumerator loadLangDataAsync(string iLanguage)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<TextAsset>(string.Format(ResourcePath.localizeAsset._stringFile, iLanguage));
        yield return request;

        StringData.setLanguageData(AppCtrl.systemLanguage.ToString(), request.GetAsset<TextAsset>());
    }

    private IEnumerator loadVoiceDataAsync()
    {
        // Loaded from asset bundles, so it needs the manifest initialized first.
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<TextAsset>(string.Format(ResourcePath.avatar._avatarVoiceRoot));
        yield return request;

        VoiceData.setVoiceData(request.GetAsset<TextAsset>());
    }

    private IEnumerator loadVoiceListDataAsync()
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<TextAsset>(string.Format(ResourcePath.voice._voiceTextRoot));
        yield return request;

        VoiceListData.setVoiceListData(request.GetAsset<TextAsset>());
    }

	private IEnumerator initializeTutorialsAsync()
	{
		// Resumes the saved tutorial code, defaulting to TT001 when none is saved.
		m_CurrentTutorialCd = PlayerPrefs.GetString("CurrentTutorialCd", "TT001");
		// The two checks keep TT206 and TT210 consistent with whether the user owns avatar
		// AVT0002: TT206 moves to TT210 when it is owned, and TT210 moves back when it is not. A
		// saved TT206 with AVT0002 owned becomes TT210, and the second check then keeps it.
		if (m_CurrentTutorialCd.Equals("TT206"))
		{
			// チュートリアルの各クローズ演出により分岐 
			// チュートリアルフラグ：Tutorial.showScreen206を使用
			UserAvatarDataCtrl dataCtrl = new UserAvatarDataCtrl();
			yield return dataCtrl.loadAsyc(new UserDataCtrl().getUser().user_id);
			if (dataCtrl.getMyAvatar().Select(arg => arg.avatar_cd).Contains("AVT0002"))
			{
				// 2体目を持っている
				m_CurrentTutorialCd = "TT210";
			}
		}
		if (m_CurrentTutorialCd.Equals("TT210"))
		{
			UserAvatarDataCtrl dataCtrl = new UserAvatarDataCtrl();
			yield return dataCtrl.loadAsyc(new UserDataCtrl().getUser().user_id);
			if (!dataCtrl.getMyAvatar().Select(arg => arg.avatar_cd).Contains("AVT0002"))
			{
				// 2体目を持っていない
				m_CurrentTutorialCd = "TT206";
			}
		}

		_tutorial.initialize();
		yield break;
	}
	
	private IEnumerator getBaseURLsAsync()
	{
	    yield return new SystemDataCtrl().getBaseURLsAsync();
	    AppCtrl.registerURLList(new SystemDataCtrl().getBaseURLList());
	}

    private IEnumerator execStageInterruptedDataAsync()
    {
        // Boosts used in the stored play are counted by item code, and a result is sent with them
        // when the stage id is above zero. The record is deleted afterwards either way.
        var flag = StageInterruptedData.hasInterrupted();
        if (flag)
        {
            var data = StageInterruptedData.load();

            // ブーストのカウントを取得しておく
            var boostsDict = new Dictionary<string, int>();
            if (data != null)
            {
                // Three entries with item codes A, A and B give {A: 2, B: 1}.
                foreach (var iter_serialized in data._usedBoosts)
                {
                    var ins = ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
                    JsonUtility.FromJsonOverwrite(iter_serialized, ins);
                    if (!boostsDict.ContainsKey(ins.item_cd))
                    {
                        boostsDict.Add(ins.item_cd, 1);
                    }
                    else
                    {
                        boostsDict[ins.item_cd]++;
                    }
                }
            }

            // クリア結果を送信
            if (data != null && data._stageId > 0)
            {
                // Sends the stage id with fixed values and the boost counts, and yields until the
                // send finishes, before the record is deleted.
                var it = new ResultDataCtrl().sendResultDataAsync("1", data._stageId, 0, 0,
                    new Dictionary<string, int>(), string.Empty, boostsDict);
                yield return it;
            }

            // 記録を消す
            StageInterruptedData.delete();
        }

    }
}
