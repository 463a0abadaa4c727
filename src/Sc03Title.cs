/*
 * Drives the title screen's first-launch flow and its start, support and debug buttons.
 * onInitialize loads the popup prefabs and reads the saved flags. On the first pass it downloads
 * changed asset bundles and then requests the terms-of-service URL. finishPrologue waits until the
 * prologue reports it has finished, then opens an agree/decline web view; agreeing starts a logo
 * animation that repeats every eight seconds. The start button then either leads to name creation
 * or goes straight to Sc04Loading. Name creation creates a user, saves the name, registers the
 * device for push, clears the pending flag and shows a completion popup whose OK loads the next
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BR;


/// <summary>
/// スタートシーンでシーンクラス化してみました
/// </summary>
public class Sc03Title : SceneBase
{
    #region Static parameter

    /// <summary>利用規約取得URL</summary>
    private static readonly string URL = "html_tos";

    /// <summary>プレイヤーレビュー取得URL</summary>
    private static readonly string SURL = "ss/gspt";

    /// <summary>SPフラグ保存パラメータ</summary>
    private static readonly string PREFIX = "_brazil";

    /// <summary>
    /// Keys stored under PREFIX in the shared SaveData store. KEY_FL marks name creation as
    /// pending, KEY_L records that the title's first pass has run, and KEY_B and KEY_S are the BGM
    /// and SE on/off switches; KEY_TA is only exposed through _keyTA.
    /// </summary>
    private static readonly string KEY_TA = "_termsOfServiceAgreement";
    private static readonly string KEY_FL = "_initialActivation";
    private static readonly string KEY_L  = "_logIn";
    private static readonly string KEY_B  = "_bGM";
    private static readonly string KEY_S  = "_sE";

    #endregion

    #region String member


    #endregion


    #region Valuable member

    /// <summary>フッター・ポップアップ・アニメーション</summary>
    [SerializeField] private GameObject[] m_IndicateObjects;

    /// <summary>共通ポップアップパネルプレハブ用</summary>
    private GameObject m_PopupCommonDG;

    /// <summary>詳細レス用</summary>
    private GameObject m_ResDetail;

    /// <summary>利用規約用</summary>
    private GameObject m_WebViewDetail;

    /// <summary>ユーザ情報用</summary>
    private GameObject m_UserInfoChangeDetail;

    /// <summary>ポップアップ(API結果用)</summary>
    private CommonDGPopupCtrl m_ResPopup;

    /// <summary>ポップアップ(お問い合わせ用)</summary>
    private CommonDGPopupCtrl m_ContactUpPopup;

    /// <summary>ポップアップ(利用規約用)</summary>
    private CommonDGPopupCtrl m_WebViewPopup;

    /// <summary>ポップアップ(ユーザ情報用)</summary>
    private CommonDGPopupCtrl m_UserInfoChangePopup;

    /// <summary>操作ブロックパネル</summary>
    [SerializeField] private GameObject m_TouchGuardObject;

    /// <summary>オープニング制御</summary>
    [SerializeField] private GameObject m_BoxPrologueObject;

    /// <summary>オープニング制御プレハブ</summary>
    private PrologueCtrl m_PrologueCtrl;

    /// <summary>オープニングのアニメーション終了に使用</summary>
    private AnimationClip m_Clip; //未使用

    #region Title
    /// <summary>タイトルロゴ</summary>
    [SerializeField] private Animator m_LogoAnimation;

    /// <summary>タイトルロゴアニメーション</summary>
    [SerializeField] private AnimationClip m_LogoAnimationClip;
    #endregion

    #region ユーザー情報項目
    /// <summary>プレイヤーID表記</summary>
    [SerializeField] private Text m_TxtUserId;

    /// <summary>お問い合わせID表記</summary>
    [SerializeField] private Text m_TxtInquiryId;

    /// <summary>アプリケーションバージョン表記</summary>
    [SerializeField] private Text m_TxtAppVersion;
    #endregion

    #region デバッグ用
    /// <summary>デバッグ用</summary>
    [Header("Debugs")]
    [SerializeField] private GameObject m_DebugsObject;
    /// <summary>
    /// Debug widgets, shown only in the development and debug environments. A numeric ID typed into
    /// m_InputUserId is applied by m_ExecChangeUser through changeUserAsync, and m_InvalidMessage
    /// appears when that lookup returns no user.
    /// </summary>
    [SerializeField] private Text m_EnvironmentName;
    [SerializeField] private InputField m_InputUserId;
    [SerializeField] private Button m_ExecChangeUser;
    [SerializeField] private Text m_InvalidMessage;
    [SerializeField] private Button _buttonPushTest;
    /// <summary>
    /// After the player name is saved, requestApiFinishedCoroutine calls RegisterDevice on this
    /// component and continues in finishTokenApi through its onFCMFinish event.
    /// </summary>
    [SerializeField] private AWSSDK.Examples.SNSExample m_SNSExample;
    #endregion

    /// <summary>Webview用</summary>
    private WebViewCtrl m_WebViewPopupCtrl;

    /// <summary>WebView用データ操作クラス</summary>
    private WebViewDataCtrl m_WebViewDataCtrl;

    /// <summary>ユーザー情報用</summary>
    private UserInfoChangeDetailCtrl m_UserInfoChangeDetailCtrl;

    /// <summary>ユーザー情報用データ操作クラス</summary>
    private UserInfoDataCtrl m_UserInfoDataCtrl;

    /// <summary>次のアニメーション開始までの時間（このクラスは今後改修される、仮として置く）</summary>
    private const float ANIM_WAITTIME = 8f;

    /// <summary>初期起動フラグ</summary>
    private bool m_InitialActivationFlag;

    /// <summary>オープニング終了</summary>
    private bool m_FinishPrologue;

    /// <summary>プレイヤーＩＤ</summary>
    private int m_UserId;

    /// <summary>言語</summary>
    private string m_Lang = "Japanese";

    /// <summary>アニメーションが1回のみ発動する</summary>
    private bool onePlaySoundFlag = true;

    /// <summary>
    /// Backing field for Instance; nothing else in this class assigns it.
    /// </summary>
    private static Sc03Title sInstance;

    #endregion Valuable member

    private Sc03Title()
    {
    }

    #region 外部アクセス用変数


    /// <summary>スタートシーンPrefix設定用</summary>
    public string _prefix
    {
        // These instance properties return the static keys so other code can address the same
        // SaveData entries; settingSound uses them interchangeably with the constants.
        get { return Sc03Title.PREFIX; }
    }

    public string _keyTA
    {
        get { return Sc03Title.KEY_TA;}
    }

    public string _keyFL
    {
        get { return Sc03Title.KEY_FL;}
    }

    public string _keyL
    {
        get { return Sc03Title.KEY_L;}
    }

    public string _keyB
    {
        get { return Sc03Title.KEY_B;}
    }

    public string _keyS
    {
        get { return Sc03Title.KEY_S;}
    }

    #endregion


    #region Accessor

    /// <summary>インスタンスのアクセスプロパティ</summary>
    public static Sc03Title Instance
    {
        // Creates sInstance lazily through the private constructor on first access and returns the
        // same object afterwards.
        get
        {
            if (sInstance == null)
            {
                sInstance = new Sc03Title();
            }
            return sInstance;
        }
    }

    /// <summary>ポップアップ管理クラス</summary>
    private PopupCtrl m_popupCtrl
    {
        get
        {
            // Resolved from SceneCtrl on every access. Every popup built here is parented under
            // this controller's transform, which OnDestroy empties.
            return BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
        }
    }

    /// <summary>フッター操作クラス</summary>
    private FooterCtrl m_footerCtrl
    {
        get
        {
            return BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._footerCtrl;
        }
    }

    /// <summary>チュートリアル管理クラス</summary>
    private TutorialCtrl m_tutorialCtrl
    {
        get
        {
            // Taken from SceneCtrl's overlay UI on each access; Start uses it only to read and
            // write the stage-15 code.
            return BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._overlayUI._tutorial;
        }
    }

    #endregion

    #region MonoBehaviour methods

    protected override void Awake()
    {
        // Adds nothing to the base Awake; setup happens in Start and onInitialize.
        base.Awake();
    }

    #endregion

    // Use this for initialization
    protected override void Start()
    {
        // A stage-15 code of "-1" is replaced by "1" without touching the flag; "0" switches
        // SceneCtrl's m_TutorialST015 off; any other value leaves both unchanged.
        base.Start();
        if (m_tutorialCtrl.getStage15Cd() == "-1")
        {
            m_tutorialCtrl.saveStage15Cd("1");
        }
        else
        {
            if (m_tutorialCtrl.getStage15Cd() == "0")
            {
                SceneCtrl.GetInstance().m_TutorialST015 = false;
            }
        }

        // With a locally saved user, the prologue box and indicator 1 are hidden. The user ID is
        // cached for the debug label and for the terms request in readData. Without a saved user,
        // m_UserId stays 0.
        if (new UserDataCtrl().getUser() != null)
        {
            m_BoxPrologueObject.SetActive(false);
            m_UserId = new UserDataCtrl().getUser().user_id;
            m_TxtInquiryId.text = "お問い合わせID:" + new UserDataCtrl().getUser().inquiry_id;
            m_IndicateObjects[1].gameObject.SetActive(false);
        }

        // The format {0:0} prints the ID as a plain integer, so a player with no saved user sees
        // "ID: 0".
        if (AppCtrl.environmentName == "development" || AppCtrl.environmentName == "debug")
        {
            m_DebugsObject.SetActive(true);
            m_TxtUserId.text = string.Format("ID: {0:0}", m_UserId);
        }

        m_TxtAppVersion.text = "Version:" + Application.version;

        // Kept hidden until changeUserAsync finds no user for the typed ID.
        m_InvalidMessage.enabled = false;
        m_EnvironmentName.text = AppCtrl.environmentName;
        // Text that does not parse as an int is ignored with no message. The parsed value is used
        // only when TryParse succeeds.
        m_ExecChangeUser.onClick.AddListener(() =>
        {
            int i = -1;
            if (int.TryParse(m_InputUserId.text, out i))
            {
                StartCoroutine(this.changeUserAsync(i));
            }
        });
    }

    protected override IEnumerator onInitialize()
    {
        // The same SaveData singleton is used below to read KEY_FL and KEY_L and to write KEY_L.
        BR.PlayerPrefsManagement.SaveData aSaveData = BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance();

        m_UserInfoDataCtrl = UserInfoDataCtrl.Instance;
        m_WebViewDataCtrl = WebViewDataCtrl.Instance;

        //フッター
        yield return SystemDataCtrl.Instance.getCooperationBannerAsync((iLinkUrl, iImageUrl)=>{
            // This coroutine runs on the AppCtrl singleton rather than on this component, so it
            // continues even if this scene object is destroyed or disabled.
            BR.SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_footerCtrl.setAdvertising(iLinkUrl, iImageUrl));
        });

        // A missing key reads as false. setInitialActivation turns it on for the next launch, and
        // setStart turns it off once a name has been created.
        if (aSaveData.get<bool>(PREFIX, KEY_FL, false))
        {
            m_InitialActivationFlag = true;
        }

        // When KEY_L is false this is the first pass: KEY_L is written and saved at once so later
        // visits take the else branch, SceneCtrl._isFirst is cleared, and closeNoticeIndication
        // decides between downloading and the logo loop. resetLogIn sets KEY_L back to false.
        if (!aSaveData.get<bool>(PREFIX, KEY_L, false))
        {
            BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance().set(PREFIX, KEY_L, true);
            PlayerPrefs.Save();
            BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._isFirst = false;
            StartCoroutine(closeNoticeIndication());
        }
        else
        {
            m_IndicateObjects[1].gameObject.SetActive(false);
            m_IndicateObjects[0].gameObject.SetActive(true);
            // On later passes the title indicator is shown and the logo loop starts. Here
            // countTimer is started by name; elsewhere it is started by passing the enumerator,
            // and both run the same loop.
            StartCoroutine("countTimer", ANIM_WAITTIME);
        }

        // The four prefabs load one after another, each yield waiting for its ResourceRequest. The
        // `as` cast leaves a field null if the loaded asset is not a GameObject.
        ResourceRequest request;

        //共通ポップアップ
        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        m_PopupCommonDG = request.asset as GameObject;

        //共通詳細パネル
        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonSubTitleDG);
        yield return request;
        m_ResDetail = request.asset as GameObject;

        //WebView
        request = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail);
        yield return request;
        m_WebViewDetail = request.asset as GameObject;

        //ユーザ情報変更
        request = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._userInfoChangeDetail);
        yield return request;
        m_UserInfoChangeDetail = request.asset as GameObject;
    }

    protected override IEnumerator onTerminate()
    {
       return base.onTerminate();
    }

    /// <summary>ユーザー情報の保存への通信</summary>
    private IEnumerator saveData(int iUserId, string iChangeValue)
    {
        // Request type 1 saves the trimmed name for the new user; its return code comes back
        // through requestApiFinishedCoroutine.
        yield return m_UserInfoDataCtrl.saveAsyc(1, iUserId, iChangeValue, requestApiFinishedCoroutine);
    }

    /// <summary>アセットバンドルのダウンロード</summary>
    private IEnumerator downloadAsync()
    {
        // The manifest is built first if SceneCtrl has none. Then every bundle it lists is passed
        // to the overload with iIsFirstAssests false, which shows progress and ends by calling
        // readData.
        if (SceneCtrl.GetInstance()._assetBundleManifest == null)
        {
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;

        yield return downloadAsync(manifest.GetAllAssetBundles(),false);
    }

    /// <summary>対象アセットバンドルのダウンロード</summary>
    private IEnumerator downloadAsync(string[] iAssetBundles, bool iIsFirstAssests)
    {
        // Checked again because this overload can also be entered directly with a bundle list.
        if (SceneCtrl.GetInstance()._assetBundleManifest == null)
        {
            yield return SceneCtrl.GetInstance().initializeAssetBundlesAsync();
        }

        Dictionary<string, Hash128> requestList = new Dictionary<string, Hash128>();
        AssetBundleManifest manifest = SceneCtrl.GetInstance()._assetBundleManifest;

        // A bundle is queued when PlayerPrefs has no entry under its name or the stored string
        // differs from the manifest hash. So a bundle that downloaded once and has not changed is
        // skipped.
        foreach (var aAssetBundle in iAssetBundles)
        {
            Hash128 hash = manifest.GetAssetBundleHash(aAssetBundle);

            if (!PlayerPrefs.HasKey(aAssetBundle) || !PlayerPrefs.GetString(aAssetBundle).Equals(hash.ToString()))
            {
                // Bundles under "Languages/" are kept only when their second path segment equals
                // AppCtrl.systemLanguage, case aside. For example, "languages/x/ui" is skipped
                // unless the system language's name is X.
                if(aAssetBundle.Split('/')[0].Equals("Languages", System.StringComparison.OrdinalIgnoreCase))
                {
                    if(!aAssetBundle.Split('/')[1].Equals(AppCtrl.systemLanguage.ToString(), System.StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                }
                requestList.Add(aAssetBundle,hash);
            }
        }

        string url = string.Empty;

        // Index of the current bundle, used only for the progress display. It also advances for
        // the text bundles that are never downloaded.
        int count = 0;

        foreach (var request in requestList)
        {
            if (iIsFirstAssests)
            {
                Debug.Log(request.Key.ColorString(Color.red));
            }
            else
            {
                Debug.Log(request.Key.ColorString(Color.blue));
            }

            // URLs containing "avatars/texts" or "voices/texts" are never downloaded here and
            // never get a hash saved, so they stay in the queue on every run.
            url = System.IO.Path.Combine(AssetBundles.AssetBundleManager.BaseDownloadingURL, request.Key);

            if (!url.Contains("avatars/texts") && !url.Contains("voices/texts"))
            {
                // A fourteen-digit local time stamp, down to the second, is added as a query
                // parameter; it starts with "&" when the URL already has a query and with "?"
                // otherwise.
                url += url.Contains("?") ? "&" : "?";
                url += "t=" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
                Debug.Log("url(Sc03Title) :" + url);

                // LoadFromCacheOrDownload reuses a cached copy whose hash matches request.Value.
                // The using block disposes the WWW object after each bundle.
                using (WWW www = WWW.LoadFromCacheOrDownload(url, request.Value))
                {
                    // Each bundle gets its own 300-second limit, measured in scaled game time. The
                    // loop yields once per frame while updating the progress overlay on the
                    // full-download path.
                    float timeout = Time.time;
                    const float TIME_LIMIT = 300f;

                    while (Time.time - timeout < TIME_LIMIT && !www.isDone)
                    {
                        if (!iIsFirstAssests)
                        {
                            BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance().showDownloading(www.progress, count, requestList.Count);
                        }
                        yield return www.progress;
                    }

                    // On timeout only an error is logged and the hash is not saved, so the bundle
                    // is queued again on the next run.
                    if (!www.isDone)
                    {
                        Debug.LogError("Download was timeout.");
                    }
                    else if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError("Download failed: " + www.error);
                    }
                    else
                    {
                        // The hash string is stored under the bundle's name only after the
                        // download completes without error; that stored value is what the
                        // comparison above checks.
                        PlayerPrefs.SetString(request.Key, request.Value.ToString());
                    }
                }
            }

            count++;
        }

        // The first-asset path skips this. The full-download path moves the overlay back to y
        // -212.5 (closeNoticeIndication had moved it to -25), hides it and asks for the terms
        // page.
        if (!iIsFirstAssests)
        {
            BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._overlayUI._downloading.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, -212.5f, 0);
            BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance().hideDownloading();
            readData();
        }
    }

    /// <summary>利用規約データ読み込み</summary>
    private void readData()
    {
        // The callback receives the terms URL; finishTermsOfServiceAPI then waits for the prologue
        // before opening the web view.
        StartCoroutine(m_WebViewDataCtrl.loadAsyc(m_UserId, URL, 2, false, finishTermsOfServiceAPI));
    }

    /// <summary>利用規約画面生成</summary>
    private void createWebViewPopup(string iUrl)
    {
        // The footer stays hidden until the player agrees; declining leaves it hidden while the
        // terms are requested again.
        hideFooter();

        int temp = 0;

        if (m_WebViewPopup != null)
        {
            Destroy(m_WebViewPopup.gameObject);
        }

        // Panel height for the terms popup; the other popups here use 750 to 850.
        temp = 1480;

        // Any earlier terms popup is destroyed above, so only one exists at a time. The web view
        // detail prefab is placed inside the common popup shell, and its WebViewCtrl is taken from
        // the placed instance.
        m_WebViewPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_WebViewPopup.name = "WebViewDetail";
        m_WebViewPopup.setPrefab(m_WebViewDetail);
        GameObject addObject = m_WebViewPopup.getPrefab();
        m_WebViewPopupCtrl = addObject.GetComponent<WebViewCtrl>();
        m_popupCtrl.setParent(m_WebViewPopup.transform);
        m_WebViewPopup.setCansel(false);
        m_WebViewPopup.setTitle("利用規約");
        m_WebViewPopup.setPanel(new Vector2(-60f, temp));
        m_WebViewPopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));


        m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        m_WebViewPopup.setMessageType(PopupBase.MessageType.Simple);
        m_WebViewPopup.setMessageArea(false);
        m_WebViewPopup.setMessageTxt(false);

        m_WebViewPopup.setAcceptButtonText("同意する", false);
        m_WebViewPopup.setRejectButtonText("同意しない", false);

        // Agreeing closes the web view, restores the footer, swaps indicator 1 for the title
        // indicator 0 and starts the repeating logo animation.
        m_WebViewPopup.setOnAcceptEvent(
            () =>
            {
                m_WebViewPopupCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);
                showFooter();

                m_IndicateObjects[1].gameObject.SetActive(false);
                m_IndicateObjects[0].gameObject.SetActive(true);

                m_LogoAnimation.Rebind();
                m_LogoAnimation.Play("TitleLogoBounsAnimation");
                StartCoroutine(countTimer(ANIM_WAITTIME));
            }
        );

        // Declining shows result popup 0. Its OK calls readData, which fetches the URL again and,
        // since m_FinishPrologue is already true, reopens a fresh terms popup right away.
        m_WebViewPopup.setOnRejectEvent(
            () =>
            {
                m_WebViewPopupCtrl.closeWebView();

                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);
                createAPIResultPopup(0);
            }
        );
        // The agree button starts disabled; the button is passed to openWebView, which is given
        // control of it.
        m_WebViewPopup._btnOK.enabled = false;

        m_WebViewPopupCtrl.openWebView(addObject.transform, iUrl, m_WebViewPopup._btnOK);
    }

    /// <summary>文字列変更画面生成</summary>
    private void createInfoPopup()
    {
        // The title is always "名前作成"; the empty check below always fills it. The input takes at
        // most 10 characters, shows a placeholder and uses a 700x80 field.
        string iTitle = string.Empty;
        int iTxtMax = 0;
        string iInitValue = string.Empty;
        Vector2 iSize = new Vector2(0, 0);

        if (iTitle == string.Empty)
        {
            iTitle = "名前作成";
        }
        iInitValue = "ユーザ名を入力してください。";
        iTxtMax = 10;
        iSize = new Vector2(700f, 80f);

        if (m_UserInfoChangePopup != null)
        {
            Destroy(m_UserInfoChangePopup.gameObject);
        }

        // Any earlier name popup is destroyed first. The detail prefab's UserInfoChangeDetailCtrl
        // supplies the input field, and its text is read later in createUserAsync.
        m_UserInfoChangePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UserInfoChangePopup.name = "UserInfoDetail";
        m_UserInfoChangePopup.setPrefab(m_UserInfoChangeDetail);
        GameObject addObject = m_UserInfoChangePopup.getPrefab();
        m_UserInfoChangeDetailCtrl = addObject.GetComponent<UserInfoChangeDetailCtrl>();
        m_popupCtrl.setParent(m_UserInfoChangePopup.transform);

        m_UserInfoChangePopup.setCansel(false);
        m_UserInfoChangePopup.setTitle(iTitle);

        m_UserInfoChangePopup.setPanel(new Vector2(-160f, 800f));
        m_UserInfoChangePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
        m_UserInfoChangePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setMessageType(PopupBase.MessageType.Simple);
        m_UserInfoChangePopup.setMessageArea(false);
        m_UserInfoChangePopup.setMessageTxt(false);

        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setOKButtonText("OK", false);
        m_UserInfoChangePopup.setOnOKEvent(
            () =>
            {
                onClickBtnToCreateUser();
            }
        );
        // OK starts disabled; changeInput reports each change to changeOkBtnInterractable, which
        // turns the button on or off.
        m_UserInfoChangePopup._btnOK.interactable = false;

        m_UserInfoChangeDetailCtrl.initializeInputField(iTxtMax, iInitValue, iSize, true);
        m_UserInfoChangeDetailCtrl.changeInput(changeOkBtnInterractable);
        m_UserInfoChangePopup.open();
    }

	/// <summary>お問い合わせURL表記生成</summary>
    private void createContactPopup(string iSubTitle, string iMessage, string iUrl)
    {
        // Built from the subtitle prefab m_ResDetail, not the plain common popup, so the
        // server-supplied subtitle can be shown.
        if (m_ContactUpPopup != null)
        {
            Destroy(m_ContactUpPopup.gameObject);
        }

        m_ContactUpPopup = Instantiate(m_ResDetail).GetComponent<CommonDGPopupCtrl>();
        m_ContactUpPopup.name = "ContactUsDetail";
        m_ContactUpPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = iSubTitle;

        m_popupCtrl.setParent(m_ContactUpPopup.transform);
        m_ContactUpPopup.setTitle("サポート");
        m_ContactUpPopup.setPanel(new Vector2(-160f, 850f));
        m_ContactUpPopup.setMessage(new Vector2(0f, 0f), new Vector2(-80f, -320f));
        m_ContactUpPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_ContactUpPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ContactUpPopup.setMessageArea(true);
        m_ContactUpPopup.setMessageTxt(true);
        m_ContactUpPopup.setMessage(iMessage);

        m_ContactUpPopup.setCansel(true);
        // Cancel only closes the popup without destroying it; onClickBtnToContact then reopens
        // this same instance instead of fetching again.
        m_ContactUpPopup.setOnCanselEvent(
            () =>
            {
                AppCtrl.sendAnalyticsLog("SUPPORT_DIALOG", "CLOSE", string.Empty);
                m_ContactUpPopup.close();
            }
        );

        m_ContactUpPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ContactUpPopup.setOKButtonText("お問い合わせ", false);
        m_ContactUpPopup.setOnOKEvent(
            () =>
            {
                AppCtrl.sendAnalyticsLog("SUPPORT_DIALOG", "DONE", string.Empty);
                // The OK handler puts the user name (escaped; or 0 with no saved user), the OS, the
                // app version, the inquiry ID (or 0) and the device model into the query string.
                // Uri.AbsoluteUri percent-escapes characters such as spaces before the page is
                // opened.

                if (new UserDataCtrl().getUser() == null)
                {
                    var openingUrl = new System.Uri(iUrl + "?u=0&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=0" + "&d="+ SystemInfo.deviceModel );
                    Application.OpenURL(openingUrl.AbsoluteUri);
                }
                else
                {
                    var openingUrl = new System.Uri(iUrl + "?u=" + System.Uri.EscapeDataString(new UserDataCtrl().getUser().user_name ?? string.Empty) + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + new UserDataCtrl().getUser().inquiry_id + "&d="+ SystemInfo.deviceModel);
                    Application.OpenURL(openingUrl.AbsoluteUri);
                }
            }
        );
    }

    /// <summary>API汎用ポップアップ表記生成</summary>
    private void createAPIResultPopup(int iResultType)
    {
        // Hiding the touch guard re-enables input blocked by onClickBtnToCreateUser. Type 0 is the
        // decline notice, 1 the registration-complete notice, and 2 the error used for prohibited
        // characters and for a failed user creation. Any other value gives an empty popup whose OK
        // does nothing.
        m_TouchGuardObject.gameObject.SetActive(false);
        string iName = string.Empty;
        string iTitle = string.Empty;
        string iSubTitle = string.Empty;
        string iMessage = string.Empty;
        string iOKButtonText = string.Empty;

        float y = 0;

        switch (iResultType)
        {
            case 0:
                {
                    iName = "TermsOfServiceDGPopup";
                    iTitle = "利用規約";
                    iSubTitle = "利用規約について";
                    y = 750f;
                    iMessage = "ゲームをプレイするには、\n利用規約をご確認のうえ\n同意していただく必要があります。";
                    iOKButtonText = "OK";
                    break;
                }
            case 1:
                {
                    // Set while the completion popup is open and cleared by its OK handler just
                    // before the scene change.
                    SceneCtrl.GetInstance().m_PopupNotDeleteFlag = true;
                    iName = "NameCreateFinishDGPopup";
                    iTitle = "名前作成";
                    iSubTitle = "ユーザ登録が完了いたしました。";
                    y = 750f;
                    iMessage = "ゲームを開始するには\n\nOKボタンを押してください。";
                    iOKButtonText = "OK";
                    break;
                }
            case 2:
                {
                    iName = "UserCreateErrorFinishDGPopup";
                    iTitle = "入力禁止文字";
                    iSubTitle = string.Empty;
                    y = 750f;
                    iMessage = "入力内容に使用禁止文字が含まれています。";
                    iOKButtonText = "OK";
                    break;
                }
        }

        // Only one result popup exists at a time; showing a new one destroys the previous one.
        if (m_ResPopup != null)
        {
            Destroy(m_ResPopup.gameObject);
        }

        m_ResPopup = Instantiate(m_ResDetail).GetComponent<CommonDGPopupCtrl>();
        m_ResPopup.name = iName;
        m_ResPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl>().SubTitle = iSubTitle;

        m_popupCtrl.setParent(m_ResPopup.transform);
        m_ResPopup.setPanel(new Vector2(-160f, y));
        m_ResPopup.setMessage(new Vector2(0f, 10f), new Vector2(-100f, -380f));
        m_ResPopup.setCansel(false);
        m_ResPopup.setTitle(iTitle);
        m_ResPopup.setMessage(iMessage);

        m_ResPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResPopup.setMessageArea(true);
        m_ResPopup.setMessageTxt(true);
        m_ResPopup.open();

        // The handler is attached after open but before any click can happen. Case 0 re-requests
        // the terms, case 1 moves on to Sc04Loading, and case 2 only closes, leaving the name
        // popup for another try.
        m_ResPopup.setOnOKEvent(
            () =>
            {
                switch (iResultType)
                {
                    case 0:
                        {
                            readData();
                            m_ResPopup.close();
                            break;
                        }
                    case 1:
                        {
                            BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance().m_PopupNotDeleteFlag = false;
                            m_ResPopup.close();

                            BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc04Loading")._index);
                            break;
                        }
                    case 2:
                        {
                            m_ResPopup.close();
                            break;
                        }
                }
            }
        );
        m_ResPopup.setOKButtonText(iOKButtonText, false);
    }


	/// <summary>オーナー連絡先取得用OSタイプ取得</summary>
    private string getOSType()
    {
        // iPhone maps to "1", Android to "2", the macOS and Windows editors to "9", and any other
        // platform keeps "-1".
        string r = "-1";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            r = "1";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            r = "2";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            r = "9";//その他
        }
        return r;
    }

    /// <summary>ID変更</summary>
    private IEnumerator changeUserAsync(int iUserId)
    {
        // The loading indicator covers the lookup and is stopped on both outcomes. The request's
        // Current after the yield holds the fetched entity, or null when no user matches.
        SceneCtrl.GetInstance().startLoading();

        var request = new UserDataCtrl().getUserInfoAsync(iUserId);
        yield return request;

        TUserVEntity user = request.Current as TUserVEntity;

        if (user == null)
        {
            m_InvalidMessage.enabled = true;
        }
        else
        {
            // The fetched user replaces the locally stored one, and the title scene is loaded
            // again so Start and onInitialize rerun for that user.
            new UserDataCtrl().replaceUser(user);
            BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
        }

        SceneCtrl.GetInstance().stopLoading();
    }

    /// <summary>Sound設定処理</summary>
    public void settingSound()
    {
        // Without a saved user, both switches are forced on before they are read, so a new player
        // starts with full sound.
        BR.PlayerPrefsManagement.SaveData aSaveData = BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance();

        TUserVEntity aUser = new UserDataCtrl().getUser();

        if (aUser == null)
        {
            aSaveData.set<bool>(_prefix, _keyB, true);
            aSaveData.set<bool>(_prefix, _keyS, true);
        }

        // Volumes are only ever 0 or 1. The BGM key controls BGM and jingles, the SE key controls
        // SE and voices, and a missing key reads as false, so it mutes.
        if (!aSaveData.get<bool>(PREFIX, KEY_B, false))
        {
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setBGMVolume(0f);
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setJingleVolume(0f);
        }
        else
        {
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setBGMVolume(1f);
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setJingleVolume(1f);
        }

        if (!aSaveData.get<bool>(PREFIX, KEY_S, false))
        {
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setSEVolume(0f);
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setVoiceVolume(0f);
        }
        else
        {
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setSEVolume(1f);
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().setVoiceVolume(1f);
        }
    }

    /// <summary>各種通知制御</summary>
    private IEnumerator closeNoticeIndication()
    {
        // With name creation pending, the prologue on indicator 1 reports its end through
        // finishPrologueMode. The download overlay is raised to y -25 and all changed bundles are
        // downloaded, which ends in the terms request. Without it, the title indicator is shown
        // and the logo loop starts with no terms popup.
        if (m_InitialActivationFlag)
        {
            PrologueCtrl ctrl = m_IndicateObjects[1].gameObject.GetComponent<PrologueCtrl>();
            ctrl.onPrologueFinish += finishPrologueMode;
            BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._overlayUI._downloading.gameObject.GetComponent<RectTransform>().localPosition = new Vector3(0, -25f, 0);
            yield return downloadAsync();
        }
        else
        {
            m_IndicateObjects[1].gameObject.SetActive(false);
            m_IndicateObjects[0].gameObject.SetActive(true);
            m_LogoAnimation.Rebind();
            m_LogoAnimation.Play("TitleLogoBounsAnimation");
            StartCoroutine(countTimer(ANIM_WAITTIME));
        }
    }

    /// <summary>OKボタンの挙動制御</summary>
    private void changeOkBtnInterractable(bool value)
    {
        // Called on every input change with whether the current text allows OK.
        m_UserInfoChangePopup._btnOK.interactable = value;
    }

    /// <summary>アニメーションのタイミング制御</summary>
    private IEnumerator countTimer(float iSeconds)
    {
        // Only the first call on this instance loads the "OCV001" clip from the voice bundle path
        // and plays it as a sound effect; later calls go straight to the wait.
        if(onePlaySoundFlag)
        {
            ResourcePath.Audio path = ResourcePath.audio;
            AssetBundles.AssetBundleLoadAssetOperation request = AssetBundles.AssetBundleManager.LoadAssetAsync<AudioClip>(System.IO.Path.Combine(path._voice._voicesRoot, "OCV001"));
            yield return request;
            BR.SingletonMonoBehaviour<BR.SoundManagement.SoundManager>.GetInstance().playSE(request.GetAsset<AudioClip>());
            onePlaySoundFlag = false;
        }

        // Waits iSeconds (ANIM_WAITTIME, 8) in scaled time, then animStart replays the logo and
        // starts another countTimer. The cycle repeats every 8 seconds for as long as this
        // component runs coroutines.
        yield return new WaitForSeconds(iSeconds);
        animStart();
    }

    /// <summary>アニメーションの開始</summary>
    private void animStart()
    {
        m_LogoAnimation.Rebind();
        m_LogoAnimation.Play("TitleLogoBounsAnimation");

        StartCoroutine(countTimer(ANIM_WAITTIME));
    }

    /// <summary>ユーザー情報の取得</summary>
    private IEnumerator setUserAsync(int iUserId)
    {
        // Refreshes the ID and inquiry labels from the server copy of the user once the request
        // yields its entity.
        var requestUser = new UserDataCtrl().getUserInfoAsync(iUserId);

        yield return requestUser;

        TUserVEntity aUser = requestUser.Current as TUserVEntity;

        m_TxtUserId.text = string.Format("ID: {0:0}", aUser.user_id);
        m_TxtInquiryId.text = "お問い合わせID:" + aUser.inquiry_id;
    }

    /// <summary>ユーザー情報の新規作成</summary>
    private IEnumerator createUserAsync()
    {
        // requestNewUserAsync stores the new user in UserDataCtrl, and it is read back with
        // getUser. A null result shows error popup 2, which also lifts the touch guard.
        UserDataCtrl dataCtrl = new UserDataCtrl();

        new APILogger().Log("Request new user");

        var requestOperation = dataCtrl.requestNewUserAsync();

        yield return requestOperation;

        TUserVEntity user = dataCtrl.getUser();

        if (user == null)
        {
            createAPIResultPopup(2);
            yield break;
        }

        // Trailing whitespace is removed from the typed name before it is saved; leading
        // whitespace is kept.
        string str = m_UserInfoChangeDetailCtrl.getInputText().TrimEnd();

        StartCoroutine(saveData(user.user_id, str));
    }

    /// <summary>モバイル確認シーンへの遷移</summary>
    private IEnumerator changeMobileSwitchScene()
    {
        // The status request is sent with m_Lang, which defaults to "Japanese"; its return code
        // decides the scene change in finishNotSystemLimit.
        yield return SystemDataCtrl.Instance.requestSystemStatusAsync(m_Lang, finishNotSystemLimit);
    }

    #region UnityAction method
    /// <summary>
    /// Only the URL is used; the web type and view flag are ignored. The popup opens once the
    /// prologue has finished.
    /// </summary>
    private void finishTermsOfServiceAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        StartCoroutine(finishPrologue(iUrl));
    }

    /// <summary>
    /// Subscribed to PrologueCtrl.onPrologueFinish in closeNoticeIndication; finishPrologue waits
    /// for it to become true.
    /// </summary>
    public void finishPrologueMode(bool iFlag)
    {
        m_FinishPrologue = iFlag;
    }

    private IEnumerator finishPrologue(string iUrl)
    {
        // WaitWhile checks the flag once per frame, so the terms popup never opens until the
        // prologue reports true.
        yield return new WaitWhile (()=> !this.m_FinishPrologue);
        createWebViewPopup(iUrl);
        m_WebViewPopup.open();
    }

    /// <summary>
    /// Return code 0 means the name was saved; device registration follows, and its result arrives
    /// in finishTokenApi. Any other code shows error popup 2 and leaves the name popup for another
    /// try.
    /// </summary>
    public void requestApiFinishedCoroutine(int iUserId, int iReturnCD, int iApiType)
    {
        if (iReturnCD == 0)
        {
            m_SNSExample.onFCMFinish += finishTokenApi;
            m_SNSExample.RegisterDevice();
        }
        else
        {
            createAPIResultPopup(2);
        }
    }

    private void finishTokenApi(int iReturnCd)
    {
        // Every code, including values outside 0 to 2, is only logged; setStart runs regardless,
        // so registration completes even when the token step fails.
        switch (iReturnCd)
        {
            case 0:
                Debug.Log("Successful acquisition of token");
                break;
            case 1:
                Debug.LogWarning("Server Error");
                break;
            case 2:
                Debug.LogWarning("Token Error");
                break;
        }

        setStart();
    }

    private void finishNotSystemLimit(int iReturnCd)
    {
        // Codes 900 and 901 keep the player on the title screen; any other code moves to
        // Sc05MobileSwitch.
        if (iReturnCd != 900 && iReturnCd != 901)
        {
            BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc05MobileSwitch")._index);
        }
    }

    private void setStart()
    {
        // The completion popup's OK moves on to Sc04Loading. KEY_FL is cleared and saved, so the
        // next launch skips name creation; m_InitialActivationFlag stays true for the rest of this
        // session.
        createAPIResultPopup(1);
        StartCoroutine(setUserAsync(new UserDataCtrl().getUser().user_id));

        //名前作成の時点で情報を保持する
        BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance().set(PREFIX, KEY_FL, false);
        PlayerPrefs.Save();
    }

    public void setInitialActivation()
    {
        // Saved immediately and read by onInitialize on the next title visit, which then leads
        // through the prologue, the download and the terms.
        BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance().set(PREFIX, KEY_FL, true);
        PlayerPrefs.Save();
    }

    public void resetLogIn()
    {
        // With KEY_L false, the next onInitialize takes the first-pass branch through
        // closeNoticeIndication again.
        BR.SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance().set(PREFIX, KEY_L, false);
        PlayerPrefs.Save();
    }
    #endregion

    #region Footer UI Control method

    public void showFooter()
    {
        // SceneCtrl.m_bannerFlg chooses between the footer's Advertising toggle and its banner ad
        // calls; hideFooter mirrors this choice.
        m_footerCtrl.gameObject.SetActive(true);

        if (SceneCtrl.GetInstance().m_bannerFlg)
        {
            m_footerCtrl.Advertising(true);
        }
        else
        {
            m_footerCtrl.showBannerAd();
        }
    }

    public void hideFooter()
    {
        m_footerCtrl.gameObject.SetActive(false);

        if (SceneCtrl.GetInstance().m_bannerFlg)
        {
            m_footerCtrl.Advertising(false);
        }
        else
        {
            m_footerCtrl.hideBannerAd();
        }
    }
    #endregion

    #region Button environment
    /// <summary>
    /// Sends the analytics event first. While name creation is pending the name popup opens instead
    /// of the scene change.
    /// </summary>
    public void onClickBtnToLoading()
    {
        AppCtrl.sendAnalyticsLog("TITLE", "START", string.Empty);

        if (m_InitialActivationFlag)
        {
            createInfoPopup();
        }
        else
        {
            BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc04Loading")._index);
        }
    }

    /// <summary>
    /// The scene change happens only after the system status reply, in finishNotSystemLimit.
    /// </summary>
    public void onClickBtnToMobileSwitch()
    {
        AppCtrl.sendAnalyticsLog("TITLE", "MOBILE_SWITCH", string.Empty);
        StartCoroutine(changeMobileSwitchScene());
    }

    public void onClickBtnToContact()
    {
        // The first tap fetches the contact text from the server; later taps reopen the cached
        // popup, which cancel only closes.
        AppCtrl.sendAnalyticsLog("TITLE", "CONNTACT", string.Empty);

        if (m_ContactUpPopup == null)
        {
            StartCoroutine(readContactUp());
        }
        else
        {
            m_ContactUpPopup.open();
        }
    }

    private IEnumerator readContactUp()
    {
        // The request sends "Japanese" as os_type and passes the reply to returnContactValues.
        Dictionary<string,object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("os_type","Japanese");

        yield return AcquisitionDataCtrl.Instance.loadEntityAsync(SURL, aOpenWith, returnContactValues);
    }

    public void returnContactValues(Dictionary<string, object> iData)
    {
        // The reply must contain return_cd, title, message and url; a missing key throws
        // KeyNotFoundException, and return_cd must convert to an int.
        createContact(System.Convert.ToInt32(iData["return_cd"]), iData["title"].ToString(), iData["message"].ToString(), iData["url"].ToString());
    }

    /// <summary>連絡先表記生成</summary>
    public void createContact(int re, string iSubTitle, string iMessage, string iUrl)
    {
        // While SceneCtrl._processingFlag is set, the reply is dropped and no popup is built, so
        // the next tap fetches again.
        if (!BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._processingFlag)
        {
            //re はAPIからの返り値
            createContactPopup(iSubTitle, iMessage, iUrl);
            m_ContactUpPopup.open();
        }
    }
    private void onClickBtnToCreateUser()
    {
        // The touch guard blocks further taps until createAPIResultPopup hides it on either
        // outcome.
        m_TouchGuardObject.gameObject.SetActive(true);
        StartCoroutine(createUserAsync());
    }
    #endregion

    public void onClickBtnToPushTestOpen()
    {
        // Indicator 2 is the push test panel; the close handler below hides it again.
        m_IndicateObjects[2].gameObject.SetActive(true);
    }

    public void onClickBtnToPushTestClose()
    {
        m_IndicateObjects[2].gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Every popup in this scene is parented under the shared popup controller, so destroying
        // all its children removes them along with any other popups placed there.
        foreach (Transform child in m_popupCtrl.transform)
        {
            Destroy(child.gameObject);
        }
    }
}
