/*
 * Controls the footer overlay. It fades its CanvasGroup and shows either a banner ad or an image
 * ad whose tap opens a link. It also passes reward movie, interstitial movie, UnityAds and storage
 * checks on to serialized utility components. Start begins loading the shared popup prefab, and
 * the movie failure popup is built from that prefab, so the popup can only be built after loading
 * ends. fadeTo records a target and enables the component; Update then steps the alpha each frame
 * and disables the component at the target.
 */
using System;
using System.Collections;
using BR;
using UnityEngine;
using UnityEngine.UI;

public class FooterCtrl : MonoBehaviour
{
    private PopupCtrl m_popupCtrl { get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }

    /// <summary>
    /// Cached in Awake. fadeTo and Update both need a CanvasGroup on this object.
    /// </summary>
    private CanvasGroup m_CanvasGroup;

    [Header("Adfurikun")]
    [SerializeField]
    private AdfurikunUtility m_adfurikunUtility;
    [SerializeField]
    private AdfurikunMovieRewardUtility m_adfurikinMovieRewardUtility;
    [SerializeField]
    private AdfurikunMovieInterstitialUtility m_adfurikunMovieInterstitialUtility;
    [SerializeField]
    private MoviePopupCtrl m_moviePopupCtrl;

    [Header("UnityAds")]
    [SerializeField]
    private UnityAdsUtility m_unityAdsUtility;

    [Header("Advertising")]
    [SerializeField]
    private GameObject m_advertisingObj;
    [SerializeField]
    private RawImage m_advertisingImg;

    [Header("StorageCtrl")]
    [SerializeField]
    private StorageCtrl m_storageCtrl;

    private string m_AdvertisingImgURL; 
    private string m_AdvertisingURL;

    /// <summary>
    /// This fade state is shared by fadeTo and Update. Update picks the fade direction by comparing
    /// From and To, not the current alpha. With both at 1 and a rate of 1, the first Update
    /// subtracts 1, snaps back to 1 and disables the component.
    /// </summary>
    private float m_FadeFrom = 1.0f;
    private float m_FadeTo = 1.0f;
    private float m_FadeRate = 1.0f;

    private GameObject m_ResPopup;      //鳥瞰用のポップアップ
    private CommonDGPopupCtrl m_MoviePopup;


    #region 画像読み込みのコルーチン ※広告の画像周り
    /// <summary>
    /// Downloads the image at iPath and assigns its texture before activating the image object, so
    /// a blank image is not shown while it loads.
    /// </summary>
    private IEnumerator setAdvertising(string iPath)
    {
        using (WWW www = new WWW(iPath))
        {
            yield return www;

            m_advertisingImg.texture = www.texture;
        }
        m_advertisingImg.gameObject.SetActive(true);

        yield return null;
    }

    #endregion

    #region
    //※インタフェース
    /// <summary>
    /// 徐々に切り替え
    /// </summary>
    /// <param name="iAlpha">From:現在の値 To:iAlpha</param>
    /// <param name="iIsinteractable">フリック可能ならtrue</param>
    /// <param name="iFadeRate">どのくらい０から１に行かせるか。</param>
    public void fadeTo(float iAlpha, bool iIsinteractable, float iFadeRate = 0.1f)
    {
        this.m_FadeFrom = this.m_CanvasGroup.alpha;
        // The lower bound of 0.001 keeps the target above zero, so a fade to 0 ends at 0.001.
        this.m_FadeTo = Mathf.Clamp(iAlpha, 0.001f, 1.0f);
        this.m_FadeRate = iFadeRate;
        this.m_CanvasGroup.interactable = iIsinteractable;
        // Enabling the component is what restarts Update, because Update disables it once the
        // target is reached.
        this.enabled = true;
    }

    #endregion

    #region

    private void Awake()
    {
        this.m_CanvasGroup = this.GetComponent<CanvasGroup>();
    }

    // Use this for initialization
    private void Start()
    {
        StartCoroutine(this.loadResourcesAsync());
    }

    // Update is called once per frame
    private void Update()
    {
        // Example: fadeTo(0, false) from alpha 1 sets From 1, To 0.001 and rate 0.1. Nine frames
        // bring alpha to about 0.1, and the tenth drops it below 0.001, so it snaps to 0.001 and
        // stops.
        if (this.m_FadeFrom < this.m_FadeTo)
        {
            this.m_CanvasGroup.alpha += this.m_FadeRate;
            if (this.m_CanvasGroup.alpha > this.m_FadeTo)
            {
                this.m_CanvasGroup.alpha = this.m_FadeTo;
                this.enabled = false;
            }
        }
        else
        {
            this.m_CanvasGroup.alpha -= this.m_FadeRate;
            if (this.m_CanvasGroup.alpha < this.m_FadeTo)
            {
                this.m_CanvasGroup.alpha = this.m_FadeTo;
                this.enabled = false;
            }
        }
    }

    #endregion

    #region 通信系メソッド
    //=========================
    // コルーチン
    //=========================

    private IEnumerator loadResourcesAsync()
    {
        //非同期リクエストでロードするリソースを待機に登録する
        MultiResourceRequest requests = new MultiResourceRequest();

        // This key is the name used to read the asset back after loading.
        requests.Add<GameObject>("m_ResPopup", ResourcePath.popup._commonDG);

        //ロード合図。処理中はポップアップを閉じれない。
        yield return requests.waitLoadAsync();

        //読み込みが終わった後の処理。ポップアップ取り出し
        this.m_ResPopup = requests["m_ResPopup"].asset as GameObject;
    }

    #endregion コルーチン

    #region ポップアップ
    /// <summary>
    /// 動画リワードポップアップ
    /// </summary>
    private void OnMoviePopup(UnityEngine.Events.UnityAction iCancelAction, UnityEngine.Events.UnityAction iOKAction)
    {
        var title = "動画再生失敗";
        var message = "動画が再生できませんでした。";

        //ポップアップハンドラー取得
        PopupCtrl popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

        //ポップアップのインスタンス生成
        this.m_MoviePopup = GameObject.Instantiate(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        this.m_MoviePopup.name = "MoviePopup";
        SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(this.m_MoviePopup.transform);

        //ポップアップの各種設定
        this.m_MoviePopup.setTitle(title);
        this.m_MoviePopup.setMessage(message);
        this.m_MoviePopup.setPanel(new Vector2(-160f, 800f));
        this.m_MoviePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
        this.m_MoviePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        this.m_MoviePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        this.m_MoviePopup.setMessageTxt(true);
        this.m_MoviePopup.setCansel(true);

        //キャンセル時の処理。全ポップアップ消去と引数で指定したイベントで閉じる。
        this.m_MoviePopup.setOnCanselEvent(() =>
        {
            popupCtrl.deleteList();
            // 任意のクリック処理(引数で指定してそっちがOK)
            iCancelAction?.Invoke();
        });

        //OKボタン時の処理。全ポップアップ消去と引数で指定したイベントで閉じる。
        this.m_MoviePopup.setOnOKEvent(() =>
        {
            popupCtrl.deleteList();
            // 任意のクリック処理(引数で指定してそっちがOK)
            iOKAction?.Invoke();
        });

        this.m_MoviePopup.setOKButtonText("閉じる");
		// The OK button of the prefab must carry a PlaySoundEffectEvent, whose sound name is set
		// here.
		this.m_MoviePopup._btnOK.gameObject.GetComponent<PlaySoundEffectEvent> ()._seName = ResourcePath.audio._se._buttonOK;

        this.m_MoviePopup.open();
    }

    #endregion
		
		#region バナー広告システム
	
		/// <summary>
	/// バナー広告を定期的に表示する。
    /// </summary>
	public void showBannerAd()
	{
		// The type check is exact, so only a current scene whose type is Sc11Stage itself
		// suppresses the banner.
		if (SingletonMonoBehaviour<AppSceneManager> .GetInstance ().getCurrentSceneBase ().GetType ()
        == typeof(Sc11Stage)) {
			return;	
		}
		this.m_adfurikunUtility.showBannerAd();
	}

	/// <summary>
    /// バナー広告削除。
    /// </summary>
	public void hideBannerAd()
	{
        this.m_adfurikunUtility.hideBannerAd();
    }
    #endregion

    #region 動画リワード広告

    /// <summary>
    /// 動画リワード広告が再生準備できているかを返す
    /// </summary>
    /// <returns></returns>
    public bool isPreparedMovieReward()
    {
        // Because && short-circuits, the storage check and its log run only when the reward movie
        // is ready. This overload uses the Android storage check.
        bool isReady = this.m_adfurikinMovieRewardUtility.isPreparedMovieReward() && this.isPreparedStorageAndroidAsync();

        Debug.Log($"Unity:isPreparedMovieReward : {isReady}");

        return isReady;
    }

    /// <summary>
    /// 動画リワード広告が再生準備できているかを返す
    /// </summary>
    /// <returns></returns>
    public bool isPreparedMovieReward(int iStorageMB)
    {
        // Same as the overload above but with a caller-given threshold, tested by the strict
        // comparison in isStorageAndroidAsync.
        bool isReady = this.m_adfurikinMovieRewardUtility.isPreparedMovieReward() && this.isStorageAndroidAsync(iStorageMB);

        Debug.Log($"Unity:isPreparedMovieReward : {isReady}");

        return isReady;
    }

    /// <summary>
    /// 動画リワード広告を再生する
    /// </summary>
    /// <returns></returns>
    public IEnumerator playMovieRewardAsync(int iWaitTime, string iAudio = null)
    {
        // The movie coroutine is started on the AppCtrl instance, so it is tied to that object
        // rather than to this footer. The caller waits for it by yielding this enumerator.
        yield return AppCtrl.GetInstance().StartCoroutine(this.m_moviePopupCtrl.playMovieReward(iWaitTime));
    }
        
    /// <summary>
    /// 動画リワード広告を再生する
    /// </summary>
    /// <returns></returns>
    public IEnumerator playMovieRewardAsync(int iWaitTime, string iAudio, UnityEngine.Events.UnityAction<bool, bool> iCallBack)
    {
        // Same as the overload above, but iCallBack is passed on to playMovieReward.
        yield return AppCtrl.GetInstance().StartCoroutine(this.m_moviePopupCtrl.playMovieReward(iWaitTime, iCallBack));
    }
    #endregion

    #region 動画インターステージャル広告（完全ランダム）

    /// <summary>
    /// 動画インターステージャル広告再生準備できているかを返す
    /// </summary>
    /// <returns></returns>
    public bool isPreparedMovieInterstitial()
    {
        bool isReady = this.m_adfurikunMovieInterstitialUtility.isPreparedMovieInterstitial();

        Debug.Log($"Unity:isPreparedMovieInterstitial : {isReady}");

        return isReady;
    }

    /// <summary>
    /// 動画インターステージャル広告再生準備できているかを返す
    /// </summary>
    /// <returns></returns>
    public bool isPreparedMovieInterstitial(int iStorageMB)
    {
        // Unlike the overload above, this one also requires the Android storage to exceed
        // iStorageMB.
        bool isReady = this.m_adfurikunMovieInterstitialUtility.isPreparedMovieInterstitial() && this.isStorageAndroidAsync(iStorageMB);

        Debug.Log($"Unity:isPreparedMovieInterstitial : {isReady}");

        return isReady;
    }
    /// <summary>
    /// 動画インターステージャル広告を再生する
    /// </summary>
    /// <returns></returns>
    public IEnumerator playMovieInterstitialAsync(int iWaitTime, UnityEngine.Events.UnityAction<bool, bool> iCallBack)
    {
		// Runs on the AppCtrl instance like the reward movie and passes iCallBack on unchanged.
		yield return AppCtrl.GetInstance().StartCoroutine(this.m_moviePopupCtrl.playMovieInterstitial( iWaitTime , iCallBack ));
    }

    #endregion

    #region UnityAds

    /// <summary>
    /// Unity広告を再生準備できているか
    /// </summary>
    /// <returns></returns>
    public bool isPreparedUnityAdsAsync()
    {
        var isReady = this.m_unityAdsUtility.isPreparedUnityAds();

        Debug.Log($"Unity:isPreparedUnityAds : {isReady}");

        return isReady;
    }

    /// <summary>
    /// Unity広告再生
    /// </summary>
    public void playUnityAds(Action OnFinished = null, Action OnFailed = null, Action OnSkipped = null)
    {
        Debug.Log($"Unity:playUnityAds");

        // Any of the three callbacks may be null; they are passed to ShowAd as given.
        this.m_unityAdsUtility.ShowAd(OnFinished, OnFailed, OnSkipped);
    }

    #endregion

    #region 広告フットー
    public IEnumerator setAdvertising(string iImgURL, string iURL)
    {
        // Only when both are null does the footer fall back to the banner ad. If just one is null,
        // the method still goes on to show the image ad.
        if (iImgURL == null && iURL == null)
        {
            this.Advertising(false);
            //バナー広告の再表示
            this.showBannerAd();
            yield break;
        }

        //バナー広告の削除
        this.hideBannerAd();

        //広告の表示をする
        if (!this.m_advertisingObj.activeInHierarchy)
        {
            // Runs only when the ad object is not already active in the hierarchy.
            this.Advertising(true);
        }

        //広告本体の画像のアドレス
        this.m_AdvertisingImgURL = iImgURL;

        //画像表示
        yield return this.setAdvertising(this.m_AdvertisingImgURL);
        //達した先のURL
        this.m_AdvertisingURL = iURL;
        //ボタン設定
        //変えたら変えた先まで飛ぶ、それ以外はだめだよ。
        Button button = this.m_advertisingImg.gameObject.GetComponent<Button>();
        // Removing old listeners first stops repeated calls from stacking handlers. The lambda
        // reads m_AdvertisingURL at click time, so the last stored URL is the one opened.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => this.onClickBtnToURL(this.m_AdvertisingURL));

        yield return null;
    }
    public void onClickBtnToURL(string iURL)
    {
        //URL飛ばす
        Application.OpenURL(iURL);
    }

    public void Advertising(bool ibool)
    {
        this.m_advertisingObj.SetActive(ibool);
    }
    #endregion 広告フットー

    #region StorageCtrl
    public bool isPreparedStorageiOSAsync()
    {
        var isReady = this.m_storageCtrl.isStorageiOSMb();

        Debug.Log($"Unity:isPreparedStorageiOSAsync : {isReady}");

        return isReady;
    }

    public bool isPreparedStorageAndroidAsync()
    {
        var isReady = this.m_storageCtrl.isStorageAndroidMb();

        Debug.Log($"Unity:isPreparedStorageAndroidAsync : {isReady}");

        return isReady;
    }

    /// <summary>
    /// iStorage以上のストレージかどうかをしめす
    /// </summary>
    public bool isStorageiOSAsync(int iStorageMB)
    {
        var iOSStorage = this.m_storageCtrl.StorageiOSMb();
        // The comparison is strict: with 500 MB free and iStorageMB set to 500, the result is
        // false.
        var isReady = iOSStorage > iStorageMB ? true : false ;

        Debug.Log($"Storage(iOS): {iOSStorage} iStorageMB(iOS): {iStorageMB}");

        return isReady;
    }

	/// <summary>
	/// iStorage以上のストレージかどうかをしめす
	/// </summary>
    public bool isStorageAndroidAsync(int iStorageMB)
    {
        var AndroidStorage = this.m_storageCtrl.StorageAndroidMb();
        // Same strict comparison as the iOS check, and both numbers are logged.
        var isReady = AndroidStorage > iStorageMB ? true : false ;

        Debug.Log($"Storage(Android): {AndroidStorage} iStorageMB(Android): {iStorageMB}");

        return isReady;
    }
    #endregion

    #region Unity Between
    /// <summary>
    /// 動画ポップアップを開きます
    /// </summary>
    public void openMoviePopup(UnityEngine.Events.UnityAction iCancelAction = null, UnityEngine.Events.UnityAction iOKAction = null)
    {
        // Public entry point for the movie failure popup. If both actions are left null, the
        // buttons only clear the popups.
        this.OnMoviePopup(iCancelAction, iOKAction);
    }
    #endregion
}
