/*
 * Drives the header bar: gold, coin and AP display, a countdown to the next AP recovery, and the
 * home, menu, gold purchase and AP purchase buttons. refresh reads the user, fills in gold and
 * coin, then asks for the server time and passes the result to updateAP. updateAP draws the AP
 * icons and starts a countdown from the TimeCtrl base. OnEnable subscribes refresh to the
 * user-replacement and AP-recovery events, and OnDisable removes it. Start wires the buttons and
 * loads three prefabs, and the purchase buttons stay inert until that load sets m_WasInitialized.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HeaderCtrl : TimeCtrl
{
	//============
	// Model
	//============
    private UnityEngine.CanvasGroup m_CanvasGroup;

	//============
	// View
	//============
    [SerializeField]
    private Button m_BtnToHome;
    [SerializeField]
    private Button m_BtnToMenu;
    [SerializeField]
    private Button m_BtnBuyGG;
    [SerializeField]
    private Button m_BtnBuyAP;
    [SerializeField]
    private Text m_TxtCoin;
    [SerializeField]
    private Text m_TxtGold;
    [SerializeField]
    private Text m_TxtAP;
    [SerializeField]
    private Image m_ImgButtonAPs;

	/// <summary>
	/// One icon per AP point. updateAP shows icon i only when i is less than the current AP.
	/// </summary>
	[SerializeField]
	private Image[] m_ImgAPs;

	//============
	// Controller
	//============
    private UnityEngine.GameObject m_ResPopup;
    private UnityEngine.GameObject m_StoreDetail;
    private UnityEngine.GameObject m_ResBuyAPPanel;

    private CommonDGPopupCtrl m_StorePopup;				// ストアポップアップ
    private StorePopupCtrl m_StorePopupCtrl;
    /// <summary>
    /// Kept so that updateAP can stop the running countdown before starting another.
    /// </summary>
    private Coroutine m_CountTimeCoroutine;
    /// <summary>
    /// Set only by initializeAsync. While it is false, the gold and AP purchase buttons and
    /// openStorePopup do nothing.
    /// </summary>
    private bool m_WasInitialized = false;				// 初期化フラグ

    #region シーンの参照
    // 変更できるとこは少ないほうがいいと思うので、相互参照は登録時にできるだけ行わないようにする。
    private Sc06Home m_sc06Home;
    /// <summary>
    /// These references come from setHome and setCollectionDetail and are used by the home and menu
    /// buttons. Each stays null unless its setter has been called.
    /// </summary>
    private Sc21CollectionDetail m_sc21CollectionDetail;
    private AvatarVoiceCtrl m_avatarVoiceCtrl;
    #endregion

    /// <summary>
    /// Unlike the footer, this fade never disables the component, so Update clamps alpha to
    /// m_FadeTo every frame. With the defaults it holds alpha at 1 and overrides any change made
    /// elsewhere.
    /// </summary>
    private float m_FadeFrom = 1.0f;
    private float m_FadeTo = 1.0f;
    private float m_FadeRate = 1.0f;

    private PopupCtrl m_popupCtrl { get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }

	//============
	// MonoBehaviour
	//============
	public void fadeTo(float iAlpha, bool iIsinteractable, float iFadeRate = 0.1f)
	{
		// Only records the target; Update applies it over the following frames.
		this.m_FadeFrom = this.m_CanvasGroup.alpha;
        this.m_FadeTo = Mathf.Clamp(iAlpha, 0.001f, 1.0f);
        this.m_FadeRate = iFadeRate;
        this.m_CanvasGroup.interactable = iIsinteractable;
    }


	void Start ()
    {
        this.refresh();

        //=====
        // ボタンイベント
        //=====
        // ホームボタン
        m_BtnToHome.onClick.AddListener(() =>
        {
			// 1pの場合のみイベントを終了する。
			if( Input.touchCount <= 1 )
			{
				// Reached only with at most one touch; mouse input reports zero touches and
				// passes. The tap data coroutine runs on the AppCtrl instance, so it is not tied
				// to this header.
				if( m_sc21CollectionDetail != null )
				{
					AppCtrl.GetInstance().StartCoroutine(m_sc21CollectionDetail.setAvatarTapData());
				}

				if( m_avatarVoiceCtrl != null )
				{
					m_avatarVoiceCtrl.stopSE();
				}

				// Popups are cleared before the change to the loading scene.
				this.m_popupCtrl.deleteList();
				AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc04Loading")._index);
			}
		});

        //メニューボタン
        m_BtnToMenu.onClick.AddListener(() =>
        {
			// 1pの場合のみイベントを終了する。
			if( Input.touchCount <= 1 )
			{
				// ホーム画面に戻るボタンのアバタータッチデータ送信も組み込む
				if( m_sc06Home != null )
				{
					// The menu button also sends the home scene's tap data, which the home button
					// does not.
					AppCtrl.GetInstance().StartCoroutine(m_sc06Home.setAvatarTapData());
				}

				if( m_sc21CollectionDetail != null )
				{
					AppCtrl.GetInstance().StartCoroutine(m_sc21CollectionDetail.setAvatarTapData());
				}

				if( m_avatarVoiceCtrl != null )
				{
					m_avatarVoiceCtrl.stopSE();
				}

				this.m_popupCtrl.deleteList();
				// Re-enables the home button in case it was disabled through
				// interactableHomeButtom.
				this.interactableHomeButtom(true);	// 再度押せるようにするのも大事
				AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc70Menu")._index);
			}
		});

        // 課金ポップアップ開く
        m_BtnBuyGG.onClick.AddListener(() =>
        {
			// The analytics log is sent on every tap, even when the initialization or touch check
			// then blocks the purchase.
			AppCtrl.sendAnalyticsLog("HEADER", "BUY_GG", string.Empty);
			if (m_WasInitialized && Input.touchCount <= 1)
			{
				this.OnStorePopup();
			}	
		});

        // APショップ
        m_BtnBuyAP.onClick.AddListener(() =>
        {
			AppCtrl.sendAnalyticsLog("HEADER", "BUY_AP", string.Empty);
			if (m_WasInitialized && Input.touchCount <= 1)
            {
                // The AP panel is given OnStorePopup as its callback, so it can open the gold
                // store.
                BuyAPPanelCtrl.createInstance(this.m_ResPopup, this.m_ResBuyAPPanel, this.OnStorePopup).open();
            }
        });

        //=====
        // 処理中のリソースロード
        //=====
        SceneCtrl.GetInstance().StartCoroutine(this.initializeAsync());

        // An ApAutoRefreshCtrl must sit on the same object; its first flag is cleared once Start
        // has run.
        this.gameObject.GetComponent<ApAutoRefreshCtrl>().m_firstFlag = false;
    }

    /// <summary>
    /// ストアそのたコンポーネント確認
    /// </summary>
    private IEnumerator initializeAsync()
    {
        //未初期化状態に
        this.m_WasInitialized = false;

        //重たいことをしてる可能性のある初期化処理を書く
        yield return this.loadResourcesAsync();

        //初期化終わった合図
        this.m_WasInitialized = true;
    }

	/// <summary>
	/// 直パネルに使用する必要なプレハブなどを、呼び出しておく。１回だけ行われることを想定している。
	/// </summary>
	private System.Collections.IEnumerator loadResourcesAsync()
	{
		//非同期リクエストでロードするリソースを待機に登録する
		MultiResourceRequest requests = new MultiResourceRequest();

		// These keys are the names read back below after loading.
		requests.Add<UnityEngine.GameObject>("m_ResPopup", ResourcePath.popup._commonDG);
		requests.Add<UnityEngine.GameObject>("m_StoreDetail", ResourcePath.shop._storeDetail);
		requests.Add<UnityEngine.GameObject>("m_ResBuyAPPanel", ResourcePath.selectStage._buyAPPanel);

		//ロード合図。処理中遷移できないようにする
		yield return requests.waitLoadAsync();

		//読み込みが終わった後の処理。ポップアップ取り出し
		m_ResPopup = requests["m_ResPopup"].asset as UnityEngine.GameObject;
		m_StoreDetail = requests["m_StoreDetail"].asset as UnityEngine.GameObject;
		m_ResBuyAPPanel = requests["m_ResBuyAPPanel"].asset as UnityEngine.GameObject;
	}

	
	void Update ()
    {
        // Example: fadeTo(0.5, true, 0.1) from alpha 1 steps down about 0.1 per frame to near 0.5,
        // then alpha stays clamped at 0.5.
        if (this.m_FadeFrom < this.m_FadeTo)
        {
            this.m_CanvasGroup.alpha += this.m_FadeRate;
            if (this.m_CanvasGroup.alpha > this.m_FadeTo)
            {
                this.m_CanvasGroup.alpha = this.m_FadeTo;
            }
        }
        else
        {
            this.m_CanvasGroup.alpha -= this.m_FadeRate;
            if (this.m_CanvasGroup.alpha < this.m_FadeTo)
            {
                this.m_CanvasGroup.alpha = this.m_FadeTo;
            }
        }
    }

    /// <summary>
	/// ストアのデータ設定などをしていく。基本ここだけ呼び出して使うイメージ
    /// </summary>
    private void OnStorePopup()
    {
        //タイトル
        string title = "ぐでたまゴールド購入";

        //！生成する前に既に持っているかも！
        if (this.m_StorePopup != null)
        {
            // Any earlier instance is destroyed first so that only one store popup exists at a
            // time.
            GameObject.Destroy(m_StorePopup.gameObject);
        }

        //ポップアッププレハブ読み込み
        this.m_StorePopup = UnityEngine.GameObject.Instantiate(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        this.m_StorePopup.name = "StoreDetail";
        this.m_StorePopup.setPrefab(this.m_StoreDetail);

		// getPrefab returns the store detail content placed inside the popup, and its
		// StorePopupCtrl is kept for the web view step.
		GameObject temp = m_StorePopup.getPrefab();
        this.m_StorePopupCtrl = temp.GetComponent<StorePopupCtrl>();

        m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

        //ポップアップのインスタンス生成
        SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(this.m_StorePopup.transform);

        //=========================
        //UIDashboardStore（ポップアップ本体）
        //=========================

        //ポップアップの各種設定
        m_StorePopup.setTitle(title);
        m_StorePopup.setPanel(new UnityEngine.Vector2(-160f, 1400f));
        m_StorePopup.setMessage(new UnityEngine.Vector2(0f, 30f), new UnityEngine.Vector2(-80f, -320f));
        m_StorePopup.setMessageTxt(false);

        //ボタン使わない
        m_StorePopup.setCansel(true);

        //キャンセル時の処理。全ポップアップ消去と引数で指定したイベントで閉じる。
        m_StorePopup.setOnCanselEvent(() =>
        {
            this.m_StorePopup.close();
        });

        //=========================
        //ボタンの賢い表示を有効に
        //=========================
        m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

        //=========================
        //情報ボタン（赤い←）
        //=========================
        m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
        // Both legal notice buttons raise the click wall and load web view page 0 or 1 for the
        // current user. finishWebViewAPI then shows the page.
        m_StorePopup.setOnAcceptEvent(() =>
        {
            //シーン遷移しないようにした。
            SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);

            //Web認証修正
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(0), 0, false, this.finishWebViewAPI));
        });
		// The reject button is given the OK sound effect.
		this.m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent> ()._seName = ResourcePath.audio._se._buttonOK;
        //=========================
        //もどるボタン（青い←）
        //=========================
        //デフォルトではボタン一つでキャンセル。→を染めて矢印を逆に。
        m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
        // Same flow as the accept button, but with page 1.
        m_StorePopup.setOnRejectEvent(() =>
        {
            //シーン遷移しないようにした。
            SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);

            //Web認証修正
            StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(1), 1, false, this.finishWebViewAPI));
        });

        //ポップアップが閉じられた時の処理。自身のインスタンスを削除。
        m_StorePopup.setOnClosedEvent(() =>
        {
            //主人公ポップアップを殺して
            GameObject.Destroy(m_StorePopup.gameObject);
        });

        // The popup and its store content are both opened, and the StorePopupCtrl component is
        // then disabled while its object stays in the popup.
        m_StorePopup.open();
		m_StorePopupCtrl.open ();

		this.m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
    }

    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        // openStorePopup is the callback, so the store is rebuilt once the web view popup hands
        // control back.
        this.m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, this.openStorePopup);
    }

    /// <summary>
    /// コインシーンで自殺して削除してしまうので。
    /// バナー広告押して呼ぶようにaddinspector
    /// </summary>
    public void openStorePopup()
    {
        // Needs the prefabs from loadResourcesAsync; until they are loaded it returns without
        // opening anything.
        if (!m_WasInitialized)
        {
            return;
        }

        //StarooPopup再初期化
        this.OnStorePopup();

        //StoreOpen
        m_StorePopup.open();

    }

	public void setHome(Sc06Home sc06, AvatarVoiceCtrl avatarVoice)
	{
		// Both setters overwrite m_avatarVoiceCtrl, so the last call decides which voice the
		// buttons stop.
		m_sc06Home = sc06;
		m_avatarVoiceCtrl = avatarVoice;
    }

	public void setCollectionDetail(Sc21CollectionDetail sc21, AvatarVoiceCtrl avatarVoice)
	{
		m_sc21CollectionDetail = sc21;
		m_avatarVoiceCtrl = avatarVoice;
	}

	
	/// <summary>
	/// AP回復。SingletonMonobehaviour化したので、AppCtrlで引き取ってもいいかも
	/// </summary>
	public void recoveryAp(int iAP)
	{
        // Reads the user again and starts recoveryAPAsync on SceneCtrl with fixed arguments.
        // updateAP passes this method to the countdown.
        SceneCtrl.GetInstance().StartCoroutine( new UserDataCtrl().recoveryAPAsync(new UserDataCtrl().getUser().user_id, "Japanese", 1, false) );
	}

	#region ゴールド表示処理

    /// <summary>
    /// ヘッダーのゴールド表示だけを更新
    /// </summary>
    /// <param name="iGold"></param>
    private void updateGold(int iGold)
    {
        m_TxtGold.text = string.Format("{0}", iGold);
    }

	/// <summary>
    /// ヘッダーのコイン表示だけを更新
    /// </summary>
    /// <param name="iCoin"></param>
    private void updateCoin(int iCoin)
    {
		m_TxtCoin.text = string.Format("{0}", iCoin);
	}

    /// <summary>
    /// Callback for getServerTimeAsync, receiving the user id, the AP and the server time.
    /// </summary>
    private void updateAP(int iUserId, int iAP, string iSeverTime)
    {
        int minute = 0;
        bool timeFlag = false;

        //ＡＰ回復アイコン
        for (int i = 0; i < m_ImgAPs.Length; i++)
        {
            //AP値でボタンの色をつける。APがいっぱいだったらAP回復ボタンは反応しない。
            m_ImgAPs[i].enabled = i < iAP;
        }

        // Stopping the previous countdown first keeps only one running, since refresh can call
        // this many times.
        if (this.m_CountTimeCoroutine != null)
        {
            StopCoroutine(this.m_CountTimeCoroutine);
        }

        // At 5 or more AP the surplus is shown as a bonus, so 7 AP displays "+ 2". The AP purchase
        // button is then grayed out and disabled, and no countdown starts.
        if (iAP >= 5)
        {
            int spareAp = iAP - 5;
            this.m_TxtAP.text = "+ " + spareAp;
            this.m_ImgButtonAPs.color = Color.gray;
            this.m_BtnBuyAP.interactable = false;
        }
        else
        {
            //RecoveryTime呼び出し
            this.returnMinutes(iAP, iSeverTime, ref minute, ref timeFlag);

            this.m_ImgButtonAPs.color = Color.white;
            this.m_BtnBuyAP.interactable = true;

            //初期は、TimeCtrl.OnEnableでコルーチン処理起動
            //その次は、timecountが変更されたとき refresh()呼び出す
            if (gameObject.activeSelf && !timeFlag)
            {
                // returnMinutes has already filled minute and timeFlag. The countdown starts only
                // while the object is active and timeFlag is false, with recoveryAp as its
                // callback.
                this.m_CountTimeCoroutine = StartCoroutine(this.timeCount(minute, m_TxtAP ,iAP, this.recoveryAp));
            }
        }
    }



	#endregion

	#region パブリック変更させない

	/// <summary>
	/// 小物によしなに使ってもらうためのリフレッシュ
	/// </summary>
	public void refresh()
	{
		// ユーザーデータを取得
		var user = new UserDataCtrl().getUser();

			//ユーザーがいる場合
		if (user != null)
		{
			// ゴールド
			this.updateGold(user.money + user.money_free);

            // コイン
            updateCoin(user.coin);


            //あと何分後まで、全部で何分かかるのかここで測る
            SceneCtrl.GetInstance().StartCoroutine(new UserDataCtrl().getServerTimeAsync(user.user_id, user.ap, "Japanese", this.updateAP));
        }
	}

    /// <summary>
    /// インタラクタブルのセット。ホームボタン押したあとは、ボタンが一時的に反応しないように。
    /// </summary>
    /// <param name="iFlag"></param>
    public void interactableHomeButtom(bool iFlag)
    {
        this.m_BtnToHome.interactable = iFlag;
    }

    /// <summary>
    /// インタラクタブルのセット。ホームボタン押したあとは、ボタンが一時的に反応しないように。
    /// </summary>
    /// <param name="iFlag"></param>
    public void interactableMenuButtom(bool iFlag)
    {
        this.m_BtnToMenu.interactable = iFlag;
    }
	#endregion

    #region Deprecated

    /// <summary>
    /// フッター表示
    /// </summary>
    /// <param name="ibool"></param>
    [Obsolete("Use SceneCtrl.GetInstance()._sharedUI._footerCtrl.gameObject.SetActive")]
    public void setFooter(bool ibool)
    {
        //フッターの表示非表示
        SceneCtrl.GetInstance()._sharedUI._footerCtrl.gameObject.SetActive(ibool);
    }

    /// <summary>
    /// ヘッダーのコイン表示だけを更新
    /// </summary>
    [Obsolete("Use refresh()")]
    public void setCoinTxt()
    {
        // Refreshes the whole header, not just the coin text.
        refresh();
    }

    /// <summary>
    /// ヘッダーのゴールド表示だけを更新
    /// </summary>
    [Obsolete("Use refresh()")]
    public void setGoldTxt()
    {
		// Refreshes the whole header, not just the gold text.
		refresh();
	}

    #endregion



	//============
	// override
	//============
	new void OnEnable()
	{
		// Removed again in OnDisable, so a hidden header does not refresh and enabling it again
		// does not add a second subscription.
		UserDataCtrl.onReplaceUser += this.refresh;
		ApAutoRefreshCtrl.onRecovery += this.refresh;

		// ヘッダーがセットで表示された時に、最新の状態になっているようにリフレッシュを行う
		this.refresh();
	}

	new void OnDisable()
    {
        UserDataCtrl.onReplaceUser -= this.refresh;
		ApAutoRefreshCtrl.onRecovery -= this.refresh;
	}

	new void Awake()
	{
        this.m_CanvasGroup = this.GetComponent<CanvasGroup>();
    }
}
