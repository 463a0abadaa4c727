/*
 * Runs the home scene. onInitialize loads news, presents, missions, event maps and the avatar,
 * then loads the popup prefabs and sets the badge marks. For users whose tutorial_type is "1", it
 * shows each item from m_IFDataList one at a time and then fetches login bonuses. Every popup is
 * built from the shared m_ResPopup shell, with a detail prefab attached to it. Each popup is
 * parented under the shared popup controller, and only the newest instance of each kind is kept.
 * One treasure chest countdown is tracked in m_CountTimeCoroutine. Scene-change buttons send
 * pending avatar taps, re-enable the header home button, stop the voice and clear popups. Resuming
 * the app refreshes the badges.
 */
#define ENV_PRODUCTION

using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using AssetBundles;

/// <summary>
/// Overrides the SceneBase hooks Awake, Start, onInitialize and onTerminate. onInitialize returns
/// an IEnumerator, so each yield in it suspends scene setup until the awaited work finishes.
/// </summary>
public class Sc06Home : SceneBase
{
    #region PopupReference

    //Popups
    private GameObject m_ResPopup;
    /// <summary>
    /// Prefab assets filled in by onInitialize. m_ResPopup is the common dialog shell and m_ResView
    /// is the view popup. The detail prefabs below are handed to a shell through setPrefab when a
    /// popup is created.
    /// </summary>
    private GameObject m_ResView;
    private GameObject m_ResDetail;
    private GameObject m_PTBulkDetail;
    private GameObject m_TreasureChestDetail;
    private GameObject m_LoginBonusDetail;
    private GameObject m_MovieDetail;
    private GameObject m_WebViewDetail;

    //PopupControls
    private IFPTViewPopupCtrl m_IFPTViewPopup;
    /// <summary>
    /// Each field holds the one live instance of its popup kind. The create methods destroy the
    /// previous GameObject before instantiating a new one from m_ResPopup.
    /// </summary>
    private CommonDGPopupCtrl m_IFContentPopup;
    private CommonDGPopupCtrl m_PTContentPopup;
    private CommonDGPopupCtrl m_PTBulkPopup;
    private CommonDGPopupCtrl m_TreasureChestContentPopup;
    private CommonDGPopupCtrl m_LoginBonusPopup;
    private CommonDGPopupCtrl m_MovieRewardPopup;
    private CommonDGPopupCtrl m_MovieDetailPopup;
    private CommonDGPopupCtrl m_WebViewPopup;

    /// <summary>
    /// Components taken from the detail object that getPrefab returns. Each one is overwritten
    /// every time its popup is recreated.
    /// </summary>
    private IFPTDetailCtrl m_IFPTDetailCtrl;
    private PTBulkDetailCtrl m_PTBulkDetailCtrl;
    private TreasureChestCtrl m_TreasureChestCtrl;
    private LoginBonusCtrl m_LoginBonusCtrl;
    private MovieDetailCtrl m_MovieDetailCtrl;
    private HEWebViewCtrl m_HEWebViewCtrl;

    #endregion PopupReference

    #region DataController

    /// <summary>
    /// Unlike the controllers below, which come from Instance, this one is created by setAvater
    /// with new UserDataCtrl(). Code that reads it, such as setInformation, the movie popups and
    /// the tap upload, must therefore run after setAvater.
    /// </summary>
    private UserDataCtrl m_userDataCtrl;
    private InformationDataCtrl m_informationDataCtrl;
    private PresentDataCtrl m_presentDataCtrl;
    private TreasureChestDataCtrl m_TreasureChestDataCtrl;
    private UserMissionDataCtrl m_missionDataCtrl;
    private UserAvatarDataCtrl m_userAvatarDataCtrl;
    private LoginBonusDataCtrl m_LoginBonusDataCtrl;
    private AdsIncentiveDataCtrl m_adsIncentiveDataCtrl;

    #endregion DataController

    /// <summary>Camera of UI.</summary>
    private Camera m_UICamera
    {
        get
        {
            // Resolved from SceneCtrl.instance on every access rather than cached, as are the
            // header, footer and popup accessors below.
            return SceneCtrl.instance._uiCamera;
        }
    }

    /// <summary>HeaderControl.</summary>
    private HeaderCtrl m_headerCtrl
    {
        get
        {
            return SceneCtrl.instance._sharedUI._headerCtrl;
        }
    }

    /// <summary>FooterControl.</summary>
    private FooterCtrl m_footerCtrl
    {
        get
        {
            return SceneCtrl.instance._sharedUI._footerCtrl;
        }
    }

    /// <summary>PopupControl.</summary>
    private PopupCtrl m_popupCtrl
    {
        get
        {
            // Every popup built here is parented under this controller with setParent. deleteList
            // removes them all, and getLoginBonus checks its transform child count to decide
            // whether to clear.
            return SceneCtrl.instance._sharedUI._popupCtrl;
        }
    }

    //UserID
    [Header("UserID")]

    private int m_UserId;

    //Avatar
    [Header("Avatar")]
    [SerializeField]
    private Image _avatarImg;

    /// <summary>
    /// Counts avatar taps. setAvatarTapData uploads the count, and OnApplicationPause clears it
    /// after starting the upload.
    /// </summary>
    [SerializeField]
    private Avatar2DTap _avatar2DTap;

    /// <summary>
    /// Registered with the header in Awake and silenced with stopSE before every scene change.
    /// </summary>
    [Header("AvatarVoice")]
    [SerializeField]
    private AvatarVoiceCtrl _avatarVoiceCtrl;

    //Reward
    [Header("Reward")]

    private string m_RewardType;

    //Information
    [Header("Information")]

    private List<MInfomationVEntity> m_IFDataList;

    /// <summary>
    /// Index of the information item currently shown. onInitialize shows index 0 directly, and
    /// openInformationDetail increments before reading, so later items are 1, 2 and so on until
    /// Count is reached.
    /// </summary>
    private int m_IFCount;

    //Event
    [Header("Event")]

    private List<MMapVEntity> m_EventMaps;

    /// <summary>
    /// m_EventObject is activated in onInitialize only when setEventData produced a non-empty list.
    /// </summary>
    [Space]

    /// <summary>Event display object.</summary>
    [SerializeField]
    private GameObject m_EventObject;

    /// <summary>
    /// At most one countdown runs at a time. setTimer stops the previous coroutine before starting
    /// another, and onClickBtnToChest stops it when the chest popup opens.
    /// </summary>
    private Coroutine m_CountTimeCoroutine;

    /// <summary>
    /// Handshake with the login bonus popup. getLoginBonus waits while this is false, the popup's
    /// OK handler sets it true, and the loop resets it to false before showing the next bonus.
    /// </summary>
    private bool m_LoginBonusAcceptanceFlag = false;

    /// <summary>
    /// Language argument passed to both the login bonus load and the treasure chest load.
    /// </summary>
    private const string LANG = "Japanese";

    /// <summary>
    /// Badge objects, indexed as used below: 0 is the mission mark, 1 is remaining movie-ad plays,
    /// 2 is information or present. The array needs at least three entries.
    /// </summary>
    [Space]

    /// <summary>Display object of number of missions until acceleration or whether acceleration is possible.</summary>
    [SerializeField]
    private GameObject[] _objectObtainableMarkList;

    /// <summary>
    /// Enabled from getTreasureReleasable, when a countdown finishes, or when the lock time has
    /// already passed. It is also handed to TreasureChestCtrl, so the chest popup can change it
    /// directly.
    /// </summary>
    [SerializeField]
    private Image _imageTreasureObtainableMark;

    /// <summary>Awake.</summary>
	protected override void Awake()
    {
        // get home data controller
        Sc06Home _home = FindObjectOfType<Sc06Home>();

        // Finds the Sc06Home in the scene and registers it, with the voice controller, in the
        // header before base.Awake runs.
        if (_home != null)
        {
            // set home to header controller
            m_headerCtrl.setHome(_home, _avatarVoiceCtrl);
        }

        // base call
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>Initialize.</summary>
	protected override IEnumerator onInitialize()
    {
        // Cleared at the start of home initialization.
        SceneCtrl.instance._isFirst = false;
        // disable button to this scene in header
        m_headerCtrl.interactableHomeButtom(false);

        // get data controllers
        m_informationDataCtrl = InformationDataCtrl.Instance;
        m_presentDataCtrl = PresentDataCtrl.Instance;
        m_TreasureChestDataCtrl = TreasureChestDataCtrl.Instance;
        m_missionDataCtrl = UserMissionDataCtrl.Instance;
        m_userAvatarDataCtrl = UserAvatarDataCtrl.Instance;
        m_LoginBonusDataCtrl = LoginBonusDataCtrl.Instance;
        m_adsIncentiveDataCtrl = AdsIncentiveDataCtrl.Instance;

        // load informations and presents
        yield return m_informationDataCtrl.loadAsyc();
        // The loads run strictly one after another. Each yield waits for the previous load, so
        // setInformation later reads fully loaded data.
        yield return m_presentDataCtrl.loadAsyc();
        yield return m_missionDataCtrl.getHomeMissionList();
        // Fills m_EventMaps, which hasEvents checks below.
        yield return StartCoroutine(setEventData());

        // Besides the sprite and voice, this sets m_userDataCtrl and m_UserId. setInformation, the
        // treasure load and the movie popups depend on both, so this must come before them.
        yield return StartCoroutine(setAvater());

        // load resources
        ResourceRequest request = null;

        // Each Resources.LoadAsync is awaited before the next one starts. The "as GameObject" cast
        // leaves a field null when the asset is missing or is not a GameObject. The prefabs are
        // only instantiated later, on demand.
        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        m_ResPopup = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.popup._ifptview);
        yield return request;
        m_ResView = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._ifptDetail);
        yield return request;
        m_ResDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._ptbulkDetail);
        yield return request;
        m_PTBulkDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._chestDetail);
        yield return request;
        m_TreasureChestDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._loginBonusDetail);
        yield return request;
        m_LoginBonusDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._movieDetail);
        yield return request;
        m_MovieDetail = request.asset as GameObject;
        request = Resources.LoadAsync<GameObject>(ResourcePath.home._heWebViewDetail);
        yield return request;
        m_WebViewDetail = request.asset as GameObject;

        // set event data
        setInformation();
        // setInformation runs for every user. The event object, the information chain and the
        // login bonus run only when tutorial_type is "1"; otherwise setup goes straight to
        // enabling the shared UI.
        if (new UserDataCtrl().getUser().tutorial_type == "1")
        {
            if (hasEvents())
            {
                m_EventObject.SetActive(true);
            }

            // Only the first item is opened here. The others are chained by openInformationDetail
            // when a detail popup's OK is pressed or a WebView is closed, and the login bonus
            // follows the last item.
            m_IFDataList = m_informationDataCtrl.getInfomationDetailList();


            // With no items, the login bonus is requested at once. This yield waits only for the
            // data load; getLoginBonus is started by the load callback and is not awaited here.
            if (m_IFDataList == null || m_IFDataList.Count == 0)
            {
                yield return setLoginBonus();
            }
            else
            {
                // Opens synchronously, so the first detail popup is already up when the shared UI
                // is enabled below.
                onClickBtnToIFMessagePopup(m_IFDataList[0]);
            }
        }

        // Runs only after every yield above has finished.
        SceneCtrl.instance._sharedUI.setEnable(true);
    }

    /// <summary>Whether or not the display of the information and assist button and then the button display is effective.</summary>
    private void setInformation()
    {
        //When there is accelerated remaining time in Since Mission 
        _objectObtainableMarkList[0].SetActive(m_missionDataCtrl.getMissionReleasable());

        //Number of times to watch a movie today
        _objectObtainableMarkList[1].SetActive((m_userDataCtrl.getUser().ads_home_cnt > 0));

        //Presence or absence of news or present
        _objectObtainableMarkList[2].SetActive(m_informationDataCtrl.getInformationReleasable() || m_presentDataCtrl.getPresentReleasable());

        //Check it is currently countdown treasure.
        checkTreasure();
    }

    private IEnumerator setLoginBonus()
    {
        // Checked again here because openInformationDetail also calls this method. A fresh
        // UserDataCtrl is created for each getUser call.
        if (new UserDataCtrl().getUser().tutorial_type == "1")
        {
            // The user id comes from a new UserDataCtrl rather than m_UserId.
            // laodApiFinishedCoroutine is called with a flag that says whether bonus data exists.
            yield return m_LoginBonusDataCtrl
       .loadAsync(new UserDataCtrl().getUser().user_id, LANG, laodApiFinishedCoroutine);
        }
    }

    // When it's first time diaplay then get login bonus
    private void laodApiFinishedCoroutine(bool iBonusDataFlag)
    {
        // getLoginBonus starts as a separate coroutine, and only when the load reports data.
        if (iBonusDataFlag == true)
        {
            StartCoroutine(getLoginBonus());
        }
    }

    /// <summary>Processing when terminate.</summary>
    protected override IEnumerator onTerminate()
    {
        // No extra cleanup; it defers entirely to the base implementation.
        return base.onTerminate();
    }

    private IEnumerator setAvater()
    {
        // user data controler
        m_userDataCtrl = new UserDataCtrl();
        // Cached for the treasure chest load in loadTreasureStatus.
        m_UserId = m_userDataCtrl.getUser().user_id;

        // avatar_cd selects both the sprite asset name and the voice set.
        string avatarCD = m_userDataCtrl.getUser().avatar_cd;

        // set avatar illustration
        yield return setSprite(avatarCD);

        // set avatar voice
        yield return setAvatarVoice(avatarCD);
    }

    /// <summary>Set AvatarVoice.</summary>
    private IEnumerator setAvatarVoice(string iAvatarCD)
    {
        // Waits until the voice controller has finished loading the voice for this avatar code.
        yield return _avatarVoiceCtrl.setAvatarVoice(iAvatarCD);
    }

    private IEnumerator setSprite(string spriteName)
    {
        //AB Load
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, spriteName));

        // Loads from the asset bundle at the avatar images root joined with the avatar code, and
        // waits for the load to finish.
        yield return request;

        Sprite asset = request.GetAsset<Sprite>();
        // A Sprite is not a yield instruction, so this yield just waits one frame before the
        // sprite is assigned.
        yield return asset;

        this._avatarImg.sprite = asset;

    }

    #region GetLoginBonusData
    /// <summary>Get and display login bonus</summary>
    private IEnumerator getLoginBonus()
    {

        // Counts how many login_bonus_id 3 entries have already been shown. The count is passed to
        // each popup: with two id-3 entries, the first gets 0 and the second gets 1.
        int aRegistrationProcessBonusCounter = 0;

        List<MLoginBonusVEntity> aLoginBonusDataCtrl = new List<MLoginBonusVEntity>();
        List<TUserLoginBonusVEntity> aUserLoginBonusDataCtrl = new List<TUserLoginBonusVEntity>();

        List<TUserLoginBonusVEntity> aUserLoginBonusList = new List<TUserLoginBonusVEntity>();
        List<TUserLoginBonusVEntity> aRegistrationProcessBonusList = new List<TUserLoginBonusVEntity>();

        //Get Login bonus data
        aLoginBonusDataCtrl = m_LoginBonusDataCtrl.getLoginBonusList();

        aUserLoginBonusDataCtrl = m_LoginBonusDataCtrl.getUserLoginBonusBoxList();

        // Only entries whose receipt_flg is "1" produce popups, in list order. An empty result
        // shows nothing.
        aUserLoginBonusList =
            aUserLoginBonusDataCtrl
            .Where(x => x.receipt_flg == "1")
            .ToList();

        // The id-3 subset is passed whole to every popup, together with the running counter.
        aRegistrationProcessBonusList = aUserLoginBonusList
            .Where(x => x.login_bonus_id == 3)
            .ToList();

        for (int i = 0; i < aUserLoginBonusList.Count; i++)
        {
            // Each call destroys the previous login bonus popup before building the next, so they
            // appear one at a time.
            createLoginBonusPopup(
                 aLoginBonusDataCtrl,
                 aUserLoginBonusDataCtrl,
                 aRegistrationProcessBonusList,
                 aUserLoginBonusList[i].login_bonus_id,
                 aRegistrationProcessBonusCounter);

            // Suspends the loop until the popup's OK handler sets the flag true.
            yield return new WaitWhile(() => m_LoginBonusAcceptanceFlag == false);

            // The counter rises only after an id-3 popup has been acknowledged, so the next id-3
            // popup receives the next position.
            if (aUserLoginBonusList[i].login_bonus_id == 3)
            {
                aRegistrationProcessBonusCounter++;
            }
            Debug.Log(aRegistrationProcessBonusCounter);
            // Reset so the next iteration waits for its own OK press.
            m_LoginBonusAcceptanceFlag = false;

        }

        // After the last bonus, removes any popups still under the popup controller.
        if (m_popupCtrl.transform.childCount != 0)
        {
            clearPopup();
        }

    }

    #endregion GetLoginBonus

    #region CountdownTreasureBox

    /// <summary>Check currently treasure chest counting down.</summary>
    public void checkTreasure()
    {
        // Called from setInformation and on resume, and registered as TreasureChestCtrl.callbacks,
        // so the chest popup can request a recheck.
        StartCoroutine(loadTreasureStatus());
    }


    /// <summary>Load treasure chests releasable status.</summary>
    private IEnumerator loadTreasureStatus()
    {

        // Reloads chest data for the cached user id. The false and null arguments are passed as
        // they stand.
        yield return m_TreasureChestDataCtrl.loadAsync(m_UserId, LANG, false, null);

        // The badge reflects the freshly loaded releasable state before any countdown is
        // considered.
        _imageTreasureObtainableMark.enabled = m_TreasureChestDataCtrl.getTreasureReleasable();

        // Countdowns start only while a chest is being unlocked.
        if (m_TreasureChestDataCtrl.getTreasureWhileReleasing())
        {
            setCount();
        }
    }

    /// <summary>Set the countdown in the strongbox.</summary>
    public void setCount()
    {

        // Selects chests whose unlock_state_type is "2". Where/Select return a sequence rather
        // than null, so with no match the loop below runs zero times.
        var _search = m_TreasureChestDataCtrl.getTreasureBoxList()
            .Where(person => person.unlock_state_type == "2")
            .Select(person => new { person.lock_time, person.open_start_at });

        if (_search != null)
        {
            foreach (var p in _search)
            {
                // setTimer stops the previous countdown each time, so with several matches only
                // the last chest's countdown keeps running.
                setTimer(p.lock_time, p.open_start_at);
            }
        }
    }

    /// <summary>Time to count down until you can open the strongbox.</summary>
    private void setTimer(int iLockTime, string iOpenStartAt)
    {
        if (m_CountTimeCoroutine != null)
        {
            StopCoroutine(m_CountTimeCoroutine);
        }

        int nowTimer = 0;

        // open_start_at is parsed with DateTime.Parse under the current culture, and a string it
        // cannot read throws FormatException. Elapsed time is measured against local DateTime.Now.
        DateTime openStartTime = DateTime.Parse(iOpenStartAt);
        DateTime time = DateTime.Now;
        TimeSpan timerSpan = time - openStartTime;
        // Elapsed time in whole minutes. Opened 1 h 25 min 40 s ago gives 0×1440 + 1×60 + 25 = 85.
        nowTimer = timerSpan.Days * 24 * 60 + timerSpan.Hours * 60 + timerSpan.Minutes;
        int lockTime = iLockTime - nowTimer;
        // lock_time is in minutes. Remaining seconds = (lock_time − elapsed minutes) × 60 −
        // leftover seconds. With lock_time 120 and 85 min 40 s elapsed, that is 35×60 − 40 = 2060.
        lockTime = (lockTime * 60) - Convert.ToInt32(timerSpan.Seconds);
        // Already expired: the mark is shown at once and no new coroutine starts.
        if (lockTime <= 0)
        {
            _imageTreasureObtainableMark.enabled = true;

            return;
        }
        // The coroutine is kept so that a later setTimer or onClickBtnToChest can stop it.
        m_CountTimeCoroutine = StartCoroutine(countUntilCancellation(lockTime));
    }

    /// <summary>Countdown until the strongbox opens.</summary>
    private IEnumerator countUntilCancellation(int iTime)
    {
        // WaitForSeconds uses scaled game time. After the app resumes, checkTreasure recomputes
        // the remaining time from the clock.
        yield return new WaitForSeconds(iTime);

        _imageTreasureObtainableMark.enabled = true;
    }

    #endregion CountdownTreasureBox

    #region CreatePopup
    /// <summary>True if event map.</summary>
    private bool hasEvents()
    {
        // Null, meaning the loader yielded something other than an event list, counts the same as
        // an empty list.
        return m_EventMaps != null && m_EventMaps.Count > 0;
    }

    private IEnumerator setEventData()
    {
        IEnumerator eventMapsIterator = new SelectStageDataCtrl().loadEventMapAsync();
        // Yielding the IEnumerator makes Unity run the loader to completion before continuing.
        yield return eventMapsIterator;

        // Reads the loader's last yielded value. The "as" cast gives null if that value is not a
        // List<MMapVEntity>.
        m_EventMaps = eventMapsIterator.Current as List<MMapVEntity>;
    }

    /// <summary>Creating login bonus.</summary>
    private void createLoginBonusPopup(List<MLoginBonusVEntity> iLoginBonusDataCtrl, List<TUserLoginBonusVEntity> iUserLoginBonusDataCtrl, List<TUserLoginBonusVEntity> iRegistrationProcessBonus, int iLoginBonusType, int iRegistrationCounter)
    {
        GameObject aObjectDialog = null;

        MLoginBonusVEntity aLoginBonus = m_LoginBonusDataCtrl.getLoginBonus(iLoginBonusDataCtrl, iLoginBonusType);
        // Default panel height. window_type "1" switches to the taller 1150 panel, and the same
        // check below hides the OK button.
        float panelY = 950.0f;

        if (aLoginBonus.window_type.Equals("1"))
        {
            panelY = 1150.0f;
        }

        // Destroy login bonus popup if it opened
        if (m_LoginBonusPopup != null)
        {
            // Only one login bonus popup exists at a time.
            Destroy(m_LoginBonusPopup.gameObject);
        }

        // Create login bonus popup
        m_LoginBonusPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_LoginBonusPopup.name = "LoginBonusPopup";

        // Create diaory to set login bonus
        m_LoginBonusPopup.setPrefab(m_LoginBonusDetail);
        GameObject prefab = m_LoginBonusPopup.getPrefab();
        // The detail instance inside the shell carries the LoginBonusCtrl. It receives the shell's
        // OK button and text along with all bonus lists and the id-3 position.
        m_LoginBonusCtrl = prefab.GetComponent<LoginBonusCtrl>();
        // The object returned here is deactivated by the OK handler below.
        aObjectDialog = m_LoginBonusCtrl.setLoginBonus(
            iLoginBonusDataCtrl,
            iUserLoginBonusDataCtrl,
            iRegistrationProcessBonus,
            iLoginBonusType,
            iRegistrationCounter,
            m_LoginBonusPopup._btnOK,
            m_LoginBonusPopup._txtOK
            );

        m_popupCtrl.setParent(m_LoginBonusPopup.transform);
        // Uses the first title whose login_bonus_id matches, or null when none matches.
        m_LoginBonusPopup.setTitle(
        iLoginBonusDataCtrl
            .Where(x => x.login_bonus_id == iLoginBonusType)
            .Select(x => x.login_bonus_title)
            .FirstOrDefault()
            );
        m_LoginBonusPopup.setPanel(new Vector2(-160.0f, panelY));
        m_LoginBonusPopup.setMessage(new Vector2(0.0f, 0.0f), new Vector2(-80.0f, -290.0f));
        m_LoginBonusPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_LoginBonusPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_LoginBonusPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_LoginBonusPopup.setMessageArea(false);
        m_LoginBonusPopup.setMessageTxt(false);

        //OK button action
        m_LoginBonusPopup.setOnOKEvent(() =>
        {
            // Closing, hiding the dialog and raising the flag together let getLoginBonus move on
            // to the next bonus.
            m_LoginBonusPopup.close();

            // Activate landscape of login bonus acceptance process
            aObjectDialog.SetActive(false);

            m_LoginBonusAcceptanceFlag = true;
        });

        if (aLoginBonus.window_type.Equals("1"))
        {
            // For window_type "1", the OK button is made non-interactable and both its image and
            // text are hidden. LoginBonusCtrl holds references to both.
            m_LoginBonusPopup._btnOK.interactable = false;

            m_LoginBonusPopup._btnOK.GetComponent<Image>().enabled = false;

            m_LoginBonusPopup._txtOK.gameObject.SetActive(false);
        }

        m_LoginBonusPopup.setOKButtonText("OK", false);

        m_LoginBonusPopup.open();
    }

    #endregion CreatePopup

    #region MovieAds

    //アド（動画）再生開始
    private void changeMovieRewardData()
    {
        // Stored here and later passed to createMovieRewardPopup, which replaces that argument
        // with its own "Movie" or "NotMovie" decision.
        m_RewardType = "Reward";
        // OnFinished runs after playback; the two null arguments are passed as they stand.
        m_footerCtrl.playUnityAds(OnFinished, null, null);
    }

    /// <summary>Advertisement (movie) playback completed.</summary>
    private void OnFinished()
    {
        // Started on AppCtrl.Instance, so the reward request is not tied to this component's
        // lifetime.
        AppCtrl.Instance.StartCoroutine(getAdsIncentiveData());
    }

    private void OnFailed()
    {
        // Removes every popup under the popup controller before the footer opens its own movie
        // popup.
        m_popupCtrl.deleteList();
        m_footerCtrl.openMoviePopup(null, null);
    }

    /// <summary>Get advertisement response imagination acquisition data.</summary>
    private IEnumerator getAdsIncentiveData()
    {
        Debug.Log("getAdsIncentiveData");
        // createMovieDetailPopup receives the reward entity once setAdsIncentive has it.
        yield return AppCtrl.Instance.StartCoroutine(m_adsIncentiveDataCtrl.setAdsIncentive("Home", createMovieDetailPopup));
    }

    /// <summary>Create a reward video popup.</summary>
    private void createMovieRewardPopup(string iMovieType)
    {
        if (m_MovieRewardPopup != null)
        {
            Destroy(m_MovieRewardPopup.gameObject);
        }

        // A fresh shell with no detail prefab; only the title and message are set.
        m_MovieRewardPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_MovieRewardPopup.name = "MovieRewardPopup";

        m_popupCtrl.setParent(m_MovieRewardPopup.transform);
        m_MovieRewardPopup.setPanel(new Vector2(-160.0f, 900.0f));
        m_MovieRewardPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_MovieRewardPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_MovieRewardPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_MovieRewardPopup.setCansel(true);
        m_MovieRewardPopup.setMessageArea(false);


        // movie when proper condition
        iMovieType = m_footerCtrl.isPreparedUnityAdsAsync() == true ? "Movie" : "NotMovie";


        // if need show ads video button
        m_MovieRewardPopup.setTitle("動画広告");
        switch (iMovieType)
        {
            case "Movie":
                {
                    string movieText = string.Empty;
                    // With plays left, the message shows ads_home_cnt. With zero, the popup still
                    // opens, and OK only closes it.
                    if (m_userDataCtrl.getUser().ads_home_cnt > 0)
                    {
                        movieText = string.Format("動画を見たら\n「しょうゆ」が1つ貰えます\n動画を見ますか？\n\n残り再生回数 : {0}回", m_userDataCtrl.getUser().ads_home_cnt);
                    }
                    else
                    {
                        movieText = "本日分は再生済みです";
                    }
                    m_MovieRewardPopup.setMessage(movieText);
                    break;
                }
            case "NotMovie":
                {
                    m_MovieRewardPopup.setMessage("動画準備中で\n再生できませんでした。");
                }
                break;
        }
        m_MovieRewardPopup.setOnCanselEvent(() =>
        {
            m_MovieRewardPopup.close();
        }
        );

        if (iMovieType == "Movie")
        {
            m_MovieRewardPopup.setOnOKEvent(() =>
            {
                // The count is re-read at click time, so it reflects any change made since the
                // popup was built.
                if (m_userDataCtrl.getUser().ads_home_cnt > 0)
                {
                    changeMovieRewardData();
                }
                else
                {
                    m_MovieRewardPopup.close();
                }
            }
            );
        }
        else if (iMovieType == "NotMovie")
        {
            m_MovieRewardPopup.setOnOKEvent(() =>
            {
                m_MovieRewardPopup.close();
            }
            );
        }
        // The popup is not opened here; onClickBtnToMovieDetailPopup opens it.
        m_MovieRewardPopup.setOKButtonText("OK", false);
    }

    /// <summary>Create a video reward detail screen.</summary>
    private void createMovieDetailPopup(MAdsIncentiveVEntity iAdsIncentive)
    {
        //Number of times to watch movie ads today
        _objectObtainableMarkList[1].SetActive((m_userDataCtrl.getUser().ads_home_cnt > 0));

        // Runs after the reward arrives. The badge above reuses ads_home_cnt from m_userDataCtrl
        // as it currently stands.
        if (m_MovieDetailPopup != null)
        {
            Destroy(m_MovieDetailPopup.gameObject);
        }

        m_MovieDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_MovieDetailPopup.name = "MovieDetailPopup";

        //Generate a screen that displays detailed information
        m_MovieDetailPopup.setPrefab(m_MovieDetail);
        GameObject prefab = m_MovieDetailPopup.getPrefab();
        // MovieDetailCtrl comes from the detail instance and is filled with the incentive fields
        // further down.
        m_MovieDetailCtrl = prefab.GetComponent<MovieDetailCtrl>();

        m_popupCtrl.setParent(m_MovieDetailPopup.transform);
        m_MovieDetailPopup.setPanel(new Vector2(-160.0f, 900.0f));
        m_MovieDetailPopup.setMessage(new Vector2(0.0f, 47.5f), new Vector2(-20.0f, -215.0f));
        m_MovieDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_MovieDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_MovieDetailPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_MovieDetailPopup.setCansel(true);
        m_MovieDetailPopup.setMessageArea(false);
        m_MovieDetailPopup.setMessageTxt(false);
        // Opened before the title and contents are set, so they are applied to the already-open
        // popup.
        m_MovieDetailPopup.open();

        //Set video pop-up
        m_MovieDetailPopup.setTitle("動画報酬");
        // Shows the reward using the incentive's type, code, name and quantity.
        m_MovieDetailCtrl.SetMovie(iAdsIncentive.incentive_type, iAdsIncentive.incentive_cd, iAdsIncentive.incentive_name, iAdsIncentive.incentive_num);

        m_MovieDetailPopup.setOnCanselEvent(() =>
        {
            m_MovieDetailPopup.close();
        }
        );
        m_MovieDetailPopup.setOnOKEvent(() =>
        {
            m_MovieDetailPopup.close();
        }
        );
        m_MovieDetailPopup.setOKButtonText("OK", false);
    }

    #endregion MovieAds

    #region InformationPresent

    /// <summary>Front news detail screen.</summary>
    private void openInformationDetail()
    {
        // With 3 items: onInitialize shows index 0. Two calls raise m_IFCount to 1 and 2 and show
        // those items. A third call makes it 3, which is not below Count, so the login bonus
        // starts instead.
        m_IFCount++;
        if (m_IFDataList.Count > m_IFCount)
        {
            MInfomationVEntity informationData = m_IFDataList[m_IFCount];
            onClickBtnToIFMessagePopup(informationData);
        }
        else
        {
            StartCoroutine(setLoginBonus());
        }

    }

    /// <summary>Delete since you have finished reading the news.</summary>
    private void clearIFData()
    {
        //情報とアシストを表示なので、IF取得
        InformationCtrl aInformation = FindObjectOfType<InformationCtrl>();

        //情報を削除
        aInformation.clearIF();
    }

    #region CreatePopup

    /// <summary>Create a popup view that displays news and assist data.</summary>
    private void createIFPTViewPopup()
    {
        if (m_IFPTViewPopup != null)
        {
            Destroy(m_IFPTViewPopup.gameObject);
        }

        // Built from m_ResView rather than the common shell.
        m_IFPTViewPopup = Instantiate(m_ResView).GetComponent<IFPTViewPopupCtrl>();
        m_IFPTViewPopup.name = "IFPTViewPopup";

        m_popupCtrl.setParent(m_IFPTViewPopup.transform);

        m_IFPTViewPopup.setButtonType(IFPTViewPopupCtrl.ButtonType.Single);
        m_IFPTViewPopup.setMessageType(CommonDGPopupCtrl.MessageType.Scrollable);
        // The new-item marks come from the data controllers' releasable flags. The present flag is
        // true when ap_auto_return is "1".
        m_IFPTViewPopup.setInformationNew(m_informationDataCtrl.getInformationReleasable());
        m_IFPTViewPopup.setPresentNew(m_presentDataCtrl.getPresentReleasable());
        m_IFPTViewPopup.setPresentFlg(m_userDataCtrl.getUser().ap_auto_return.Equals("1"));

        m_IFPTViewPopup.open();

        // OK clears the information through the InformationCtrl found in the scene, then closes
        // the view.
        m_IFPTViewPopup.setOnOKEvent(() =>
        {
            clearIFData();
            m_IFPTViewPopup.close();
        }
        );
        m_IFPTViewPopup.setOKButtonText("閉じる");
    }

    /// <summary>Create a popup view of the news screen.</summary>
    private CommonDGPopupCtrl createContentPopup(CommonDGPopupCtrl m_detailPopup, int iUserID, string iMessageTitle, string iEvent, string iType, string iName, int iNum, string iMessage, bool iFlg, Sprite iPresentImg = null)
    {
        // The caller passes in its current popup field and stores the returned instance. The old
        // object is destroyed first.
        if (m_detailPopup != null)
        {
            Destroy(m_detailPopup.gameObject);
        }

        m_detailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_detailPopup.name = "IFPTDetailPopup";


        //Generate a popup view of the detail screen
        m_detailPopup.setPrefab(m_ResDetail);
        GameObject prefab = m_detailPopup.getPrefab();
        // One IFPTDetailCtrl field serves both news and present details and is replaced on every
        // call.
        m_IFPTDetailCtrl = prefab.GetComponent<IFPTDetailCtrl>();

        m_popupCtrl.setParent(m_detailPopup.transform);

        // Opened right after positioning; the type settings and content below apply to the open
        // popup.
        m_detailPopup.setPanel(new Vector2(-160.0f, 1000.0f));
        m_detailPopup.setMessage(new Vector2(0.0f, 50.0f), new Vector2(-80.0f, -290.0f));
        m_detailPopup.open();

        m_detailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_detailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_detailPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_detailPopup.setMessageArea(false);
        m_detailPopup.setMessageTxt(false);

        // A null sprite selects the news layout: title, event label and WebView message. A sprite
        // selects the present receipt layout, with a fixed title and the image, type, number and
        // name.
        if (iPresentImg == null)
        {
            m_detailPopup.setTitle(iMessageTitle);
            m_IFPTDetailCtrl.setDetailType(IFPTDetailCtrl.DetailType.IFDetail);
            // The event title is set by a coroutine started on this component, without waiting for
            // it.
            StartCoroutine(m_IFPTDetailCtrl.setEventTitle(iEvent));
            m_IFPTDetailCtrl.setWebViewMessage(iMessage);
        }
        else
        {
            m_detailPopup.setTitle("受け取り");
            m_IFPTDetailCtrl.setDetailType(IFPTDetailCtrl.DetailType.PTDetail);
            m_IFPTDetailCtrl.setPTImage(iPresentImg, iMessage, iType, iNum, iName);
        }
        // Re-applies the detail type just chosen, read back from _detailType.
        m_IFPTDetailCtrl.setDetailType(m_IFPTDetailCtrl._detailType);
        m_IFPTDetailCtrl.open();

        //Button processing
        m_detailPopup.setOnOKEvent(() =>
        {
            //news screen prepared
            if (iFlg)
            {
                m_IFPTViewPopup.setPageCtrl(m_IFPTViewPopup.m_popupType);
                m_IFPTViewPopup.open();
            }
            //news detail screen mode A
            else
            {
                openInformationDetail();
            }
        }
        );
        m_detailPopup.setOKButtonText("OK", false);

        // The caller must store this so the next call can destroy it.
        return m_detailPopup;
    }

    /// <summary>Create a popup screen of present batch reception.</summary>
    private void createPTBulkPopup(int iPresentNum)
    {
        if (m_PTBulkPopup != null)
        {
            Destroy(m_PTBulkPopup.gameObject);
        }

        m_PTBulkPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_PTBulkPopup.name = "MovieDetailPopup";

        m_PTBulkPopup.setPrefab(m_PTBulkDetail);
        GameObject prefab = m_PTBulkPopup.getPrefab();
        m_PTBulkDetailCtrl = prefab.GetComponent<PTBulkDetailCtrl>();

        m_popupCtrl.setParent(m_PTBulkPopup.transform);
        m_PTBulkPopup.setPanel(new Vector2(-160.0f, 750.0f));
        m_PTBulkPopup.setMessage(new Vector2(0.0f, 50.0f), new Vector2(-80.0f, -220.0f));
        m_PTBulkPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_PTBulkPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_PTBulkPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_PTBulkPopup.setCansel(true);
        m_PTBulkPopup.setMessageArea(false);
        m_PTBulkPopup.setMessageTxt(false);

        // The count is passed to the detail before it opens.
        m_PTBulkDetailCtrl.setPTNum(iPresentNum);
        m_PTBulkDetailCtrl.open();

        m_PTBulkPopup.setTitle("プレゼント一括受取");

        m_PTBulkPopup.open();

        m_PTBulkPopup.setOnCanselEvent(() =>
        {
            m_PTBulkPopup.close();
        }
        );
        m_PTBulkPopup.setOnOKEvent(() =>
        {
            m_PTBulkPopup.close();
        }
        );
        m_PTBulkPopup.setOKButtonText("OK", false);
    }

    /// <summary>Create a popup screen of WebView.</summary>
    private void createWebViewPopup(string iUrl, string iTitle, string iLabel, bool ibool)
    {
        int height = 0;

        if (m_WebViewPopup != null)
        {
            Destroy(m_WebViewPopup.gameObject);
        }

        // The WebView panel is taller than the other popups, and its x offset is -60.
        height = 1480;

        m_WebViewPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_WebViewPopup.name = "WebViewDetail";

        //Generate a popup view of the WebView screen
        m_WebViewPopup.setPrefab(m_WebViewDetail);
        GameObject prefab = m_WebViewPopup.getPrefab();
        m_HEWebViewCtrl = prefab.GetComponent<HEWebViewCtrl>();

        m_popupCtrl.setParent(m_WebViewPopup.transform);
        m_WebViewPopup.setTitle(iTitle);
        m_WebViewPopup.setPanel(new Vector2(-60.0f, height));
        m_WebViewPopup.setMessage(new Vector2(0.0f, 70.0f), new Vector2(-80.0f, -240.0f));
        m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_WebViewPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_WebViewPopup.setMessageArea(false);
        m_WebViewPopup.setMessageTxt(false);

        // The label is set by a coroutine, without waiting for it.
        StartCoroutine(m_HEWebViewCtrl.setLabelTitle(iLabel));

        m_WebViewPopup.setCansel(true);
        // Cancel and OK behave identically. Both close the WebView, close the popup and destroy
        // its object. With ibool true they return to the view popup; with false they continue the
        // information chain. Unity's overloaded null check treats the destroyed object as null, so
        // the next createWebViewPopup skips its Destroy.
        m_WebViewPopup.setOnCanselEvent(() =>
        {
            // When you open a detail screen from the news popup field
            if (ibool)
            {
                m_IFPTViewPopup.setPageCtrl(m_IFPTViewPopup.m_popupType);
                m_HEWebViewCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);
                m_IFPTViewPopup.open();
            }
            // When opening a detailed screen in the midst of opening
            else
            {
                m_HEWebViewCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);

                openInformationDetail();
            }
        }
       );
        m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_WebViewPopup.setOKButtonText("OK", false);
        m_WebViewPopup.setOnOKEvent(() =>
        {
            // When you open a detail screen from the news popup field
            if (ibool)
            {
                m_IFPTViewPopup.setPageCtrl(m_IFPTViewPopup.m_popupType);
                m_HEWebViewCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);
                m_IFPTViewPopup.open();
            }
            else
            {
                m_HEWebViewCtrl.closeWebView();
                m_WebViewPopup.close();
                Destroy(m_WebViewPopup.gameObject);

                openInformationDetail();
            }
        }
    );

        // The Button component is disabled here before it is handed to openWebView, together with
        // the prefab transform and the URL.
        m_WebViewPopup._btnOK.enabled = false;

        m_HEWebViewCtrl.openWebView(prefab.transform, iUrl, m_WebViewPopup._btnOK);
    }

    /// <summary>Create the treasure chest screen.</summary>
    private CommonDGPopupCtrl createTreasureChestContentPopup()
    {
        if (m_TreasureChestContentPopup != null)
        {
            Destroy(m_TreasureChestContentPopup.gameObject);
        }

        m_TreasureChestContentPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_TreasureChestContentPopup.name = "TreasureChestPopup";

        m_TreasureChestContentPopup.setPrefab(m_TreasureChestDetail);
        GameObject prefab = m_TreasureChestContentPopup.getPrefab();
        m_TreasureChestCtrl = prefab.GetComponent<TreasureChestCtrl>();
        // The chest control gets the home's mark image and checkTreasure as its callback, so it
        // can update the badge and request a countdown recheck.
        m_TreasureChestCtrl._objectObtainableMark = _imageTreasureObtainableMark;
        m_TreasureChestCtrl.callbacks = checkTreasure;

        m_popupCtrl.setParent(m_TreasureChestContentPopup.transform);
        m_TreasureChestContentPopup.setTitle("宝箱");
        m_TreasureChestContentPopup.setPanel(new Vector2(-160.0f, 1200.0f));
        m_TreasureChestContentPopup.setMessage(new Vector2(0.0f, 0.0f), new Vector2(-80.0f, -290.0f));
        m_TreasureChestContentPopup.open();
        m_TreasureChestContentPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_TreasureChestContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_TreasureChestContentPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_TreasureChestContentPopup.setMessageArea(false);
        m_TreasureChestContentPopup.setMessageTxt(false);

        //Button processing
        m_TreasureChestContentPopup.setOnOKEvent(() =>
        {
            m_TreasureChestContentPopup.close();
        }
        );
        m_TreasureChestContentPopup.setOKButtonText("OK", false);


        // Chest initialization runs as a coroutine on this component, after the popup is
        // configured and open.
        StartCoroutine(m_TreasureChestCtrl.onInitialize(m_popupCtrl));

        return m_TreasureChestContentPopup;
    }

    public IEnumerator setAvatarTapData()
    {
        // Uploads only when taps were counted. The count is not cleared here; OnApplicationPause
        // clears it.
        if (_avatar2DTap.getAvatarCount() > 0)
        {
            yield return m_userAvatarDataCtrl.setTapAvatar(m_userDataCtrl.getUser().avatar_cd, _avatar2DTap.getAvatarCount(), "1");
        }
    }

    /// <summary>
    /// Returns the controller created by setAvater, or null if called before that.
    /// </summary>
    public UserDataCtrl setUserData()
    {
        return m_userDataCtrl;
    }

    #endregion CreatePopup
    #endregion

    #region ButtonEvent

    /// <summary>Transition to the mission scene.</summary>
    public void onClickBtnToMission()
    {
        AppCtrl.sendAnalyticsLog("HOME", "MISSION", string.Empty);
        // Runs on AppCtrl.Instance, so the upload keeps going after the scene change below
        // destroys this object.
        AppCtrl.Instance.StartCoroutine(setAvatarTapData());

        // enable buttom in header of this scene
        m_headerCtrl.interactableHomeButtom(true);
        _avatarVoiceCtrl.stopSE();
        // The target scene's build index is looked up by name.
        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc07Mission")._index);
    }

    /// <summary>Transition to the collection scene.</summary>
    public void onClickBtnToCollections()
    {
        AppCtrl.sendAnalyticsLog("HOME", "COLLECTION", string.Empty);
        AppCtrl.Instance.StartCoroutine(setAvatarTapData());

        // enable buttom in header of this scene
        m_headerCtrl.interactableHomeButtom(true);
        _avatarVoiceCtrl.stopSE();


        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc20Collections")._index);

        // Popups are cleared after the scene change has been requested.
        clearPopup();
    }

    /// <summary>Transition to the shop scene.</summary>
    public void onClickBtnToShop()
    {
        AppCtrl.sendAnalyticsLog("HOME", "SHOP", string.Empty);
        AppCtrl.Instance.StartCoroutine(setAvatarTapData());

        // enable buttom in header of this scene
        m_headerCtrl.interactableHomeButtom(true);
        _avatarVoiceCtrl.stopSE();

        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc50Shop")._index);

        clearPopup();
    }

    /// <summary>Open the movie detail popup window.</summary>
    public void onClickBtnToMovieDetailPopup()
    {
        createMovieRewardPopup(m_RewardType);
        // createMovieRewardPopup does not open the popup itself, so it is opened here.
        m_MovieRewardPopup.open();
    }

    /// <summary>Open the front/help view window.</summary>
    public void onClickBtnToIFPTViewPopup(string iViewType)
    {
        // Created on first use; later calls reuse the existing view and open it with the requested
        // view type.
        if (m_IFPTViewPopup == null)
        {
            createIFPTViewPopup();
        }

        m_IFPTViewPopup.open(iViewType);
    }

    /// <summary>File to the news screen.</summary>
    public void onClickBtnToIFContentMessagePopup(string iTitle, string iLabel, string iMessage, bool ibool)
    {
        // m_UserId fills the id slot, while the empty type and name and the 0 fill the
        // present-only parameters. ibool decides where OK leads.
        m_IFContentPopup = createContentPopup(m_IFContentPopup, m_UserId, iTitle, iLabel, string.Empty, string.Empty, 0, iMessage, ibool);
        m_IFContentPopup.open();
    }

    /// <summary>File to the news screen (open WebView).</summary>
    public void onClickBtnToIFContentUrlPopup(string iURL, string iTitle, string iLabelImg, bool ibool)
    {
        createWebViewPopup(iURL, iTitle, iLabelImg, ibool);
        // createWebViewPopup configures the popup but does not open it.
        m_WebViewPopup.open();
    }

    /// <summary>File to the news screen (popup).</summary>
	public void onClickBtnToIFMessagePopup(MInfomationVEntity iIFData)
    {
        string Label = string.Empty;


        // ラベル作成
        switch (iIFData.info_type)
        {
            // info_type "0", "1" and "2" map to label names; any other value leaves Label empty.
            case "0":
                Label = "Label_Management";
                break;
            case "1":
                Label = "Label_Event";
                break;
            case "2":
                Label = "Label_UpDate";
                break;
        }

        // Started without waiting, so the popup below opens before setUserInfo finishes.
        StartCoroutine(m_informationDataCtrl.setUserInfo(iIFData.info_id));

        //When you open the detail according to the presentation method.
        if (iIFData.info_view_type.Equals("0"))
        {
            // info_view_type "0" shows the text in a detail popup; any other value opens info_url
            // in a WebView. Both pass false, so closing continues the chain.
            onClickBtnToIFContentMessagePopup(iIFData.info_title, Label, iIFData.info_text, false);
        }
        else
        {
            onClickBtnToIFContentUrlPopup(iIFData.info_url, iIFData.info_title, Label, false);
        }
    }

    /// <summary>File to the support screen (popup).</summary>
    public void onClickBtnToPTContentPopup(int iBoxID, Text iTitle, Image iImage, string iDateStart, string iType, string iName, int iNum, string iMessage)
    {
        // iBoxID goes into the iUserID slot. iTitle.text and iImage.sprite are read now, and the
        // non-null sprite plus true select the present layout, whose OK returns to the view popup.
        m_PTContentPopup = createContentPopup(m_PTContentPopup, iBoxID, iTitle.text, null, iType, iName, iNum, iMessage, true, iImage.sprite);
        m_PTContentPopup.open();
    }

    public void onClickBtnToPTBulkPopup(int iPresentNum)
    {
        createPTBulkPopup(iPresentNum);
        // createPTBulkPopup already opens the popup; this call opens it again.
        m_PTBulkPopup.open();
    }
    /// <summary>Open the treasure chest screen.</summary>
    public void onClickBtnToChest()
    {
        // If you open the treasure chest screen during the countdown, you cancel the countdown.
        if (m_CountTimeCoroutine != null)
        {
            // Stopping here prevents a stale countdown from enabling the mark. checkTreasure can
            // restart it through the chest control's callback, and it also runs on resume.
            StopCoroutine(m_CountTimeCoroutine);
        }

        CommonDGPopupCtrl chestDetailPopup = createTreasureChestContentPopup();
        // createTreasureChestContentPopup has already opened the popup; this is a second open
        // call.
        chestDetailPopup.open();
    }

    /// <summary>画面遷移 （料理）</summary>
    public void onClickBtnToCocking()
    {
        AppCtrl.sendAnalyticsLog("HOME", "COOK", string.Empty);
        AppCtrl.Instance.StartCoroutine(setAvatarTapData());

        // enable buttom in header of this scene
        m_headerCtrl.interactableHomeButtom(true);
        _avatarVoiceCtrl.stopSE();

        // Same exit sequence as the other scene buttons: log the event, upload taps, re-enable the
        // header home button, stop the voice, change scene, clear popups.
        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);

        clearPopup();
    }

    /// <summary>画面遷移 （ステージ選択）</summary>
    public void onClickBtnToSelectStage()
    {
        AppCtrl. sendAnalyticsLog("HOME", "STAGE", string.Empty);
        AppCtrl.Instance.StartCoroutine(setAvatarTapData());

        // enable buttom in header of this scene
        m_headerCtrl.interactableHomeButtom(true);
        _avatarVoiceCtrl.stopSE();

        // Goes to the map selection scene by its build name.
        AppSceneManager.instance.changeScene(BuildScenes.instance.getBuildScene("Sc14SelectMap")._index);

        clearPopup();
    }

    /// <summary>情報アシストアイコンを表示する処理</summary>
    public void setIFPTIcon()
    {
        //Presence or absence of news or present
        _objectObtainableMarkList[2].SetActive(m_informationDataCtrl.getInformationReleasable() || m_presentDataCtrl.getPresentReleasable());
    }

    #endregion ButtonEvent

    #region clearPopup

    // Delete existing popup
    private void clearPopup()
    {
        // Deletes every popup registered under the shared popup controller.
        m_popupCtrl.deleteList();
    }

    #endregion clearPopup

    #region AppStart Observer

    private void OnApplicationPause(bool iPauseStatus)
    {
        // Runs on both pause and resume. StartCoroutine executes setAvatarTapData up to its first
        // yield, so the tap count is read before clearAvatarCount resets it.
        if (_avatar2DTap.getAvatarCount() > 0)
        {
            AppCtrl.Instance.StartCoroutine(setAvatarTapData());
            _avatar2DTap.clearAvatarCount();
        }

        // When returning from the background
        if (iPauseStatus == false)
        {
            // On return from the background, badges and the treasure countdown are refreshed.
            StartCoroutine(checkCountUntilCancellation());
        }
    }

    /// <summary>Coroutine processing when returning from standby.</summary>
    private IEnumerator checkCountUntilCancellation()
    {

        // Presents and missions are reloaded, but information is not, so badge 2 uses the
        // information flag as last loaded.
        yield return m_presentDataCtrl.loadAsyc();
        yield return m_missionDataCtrl.getHomeMissionList();

        //When there is accelerated remaining time in Since Mission 
        _objectObtainableMarkList[0].SetActive(m_missionDataCtrl.getMissionReleasable());

        //Number of times to watch a movie today
        _objectObtainableMarkList[1].SetActive((m_userDataCtrl.getUser().ads_home_cnt > 0));

        //Presence or absence of news or present
        _objectObtainableMarkList[2].SetActive(m_informationDataCtrl.getInformationReleasable() || m_presentDataCtrl.getPresentReleasable());

        //Check it is currently countdown treasure.
        checkTreasure();
    }
    #endregion
}
