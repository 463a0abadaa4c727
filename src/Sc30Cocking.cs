/*
 * Runs the cooking screen. During initialization it loads the user's recipes, tickets, coin costs
 * and popup prefabs, then wires three toggles that switch between three search panels listing
 * recipes. Tapping a recipe opens a detail popup whose buttons pick a cooking type, store it with
 * the recipe code in the RecipeData singleton, and change to the cooking result scene. When
 * ingredients are missing, a second popup shows the ingredient areas, a gold-paid guide, or a
 * rewarded video that must succeed before cooking starts. The detail, ingredient and video popups
 * are rebuilt on each open; the gold store popup is built once and reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene controller that overrides SceneBase's lifecycle. All real setup happens in the
/// onInitialize coroutine rather than in Awake or Start.
/// </summary>
public class Sc30Cocking : SceneBase
{
    //料理種別
    public enum CockingType
    {
        /// <summary>
        /// setCockingType writes the member name as a string into RecipeData.cockingType, and
        /// setChefButton receives CR and CSR by name. Renaming a member changes those strings.
        /// </summary>
        N,  //ぐでチェフ
        CR, //チェフ
        CSR,//トップチェフ
        TR, //新米チケ
        TSR //金ぐでチケ
    }

    public enum SearchType
    {
        /// <summary>
        /// setGameObject uses these values as indexes into m_searchObject, so member order must
        /// match the order of the three panel objects.
        /// </summary>
        RecipeArea, //料理の入手方法
        Recipe, //料理
        RecipeNum, //料理No
    }

    public enum LackType
    {
        /// <summary>
        /// setCockingType stores the numeric value of this enum as a string, so None becomes "0",
        /// Gold "1" and Moive "2". Reordering members changes those stored strings.
        /// </summary>
        None,   //不足なし
        Gold,   //ぐでたまゴールド不足
        Moive,  //動画再生
    }

    public CockingType _cockingType;
    /// <summary>
    /// The ingredient popup's cooking buttons read this field when they are tapped.
    /// createREISDetailPopup sets it to Gold or Moive only for those layouts; otherwise it keeps
    /// whatever value it had before.
    /// </summary>
    public LackType _lackType;
    public SearchType _searchType;

    /// <summary>
    /// Shared popup shell prefab, instantiated for every popup in this scene. The detail, store and
    /// movie prefabs are placed inside it with setPrefab.
    /// </summary>
    private GameObject m_ResPopup; // ポップアップリソース格納用

    private GameObject m_ResREDetail; // 料理詳細リソース格納用
    private GameObject m_ResREISDetail; // 料理食材リソース格納用
    /// <summary>
    /// Handed to REISDetailCtrl.setRecipeArea together with m_ResREISTxt to build the rows of the
    /// ingredient-area list.
    /// </summary>
    private GameObject m_ResREISButton; // 料理食材ボタンリソース格納用
    private GameObject m_ResREISTxt; // 料理食材テキストリソース格納用

    private GameObject m_StoreDetail;

    private GameObject m_MovieDetail;

    /// <summary>
    /// Each popup shell is paired with the controller component taken from the inner prefab that
    /// getPrefab returns.
    /// </summary>
    private CommonDGPopupCtrl m_REDetailPopup;
    private REDetailCtrl m_REDetailCtrl;

    private CommonDGPopupCtrl m_REISDetailPopup;
    private REISDetailCtrl m_REISDetailCtrl;

    private CommonDGPopupCtrl m_StorePopup;
    private StorePopupCtrl m_StorePopupCtrl;
    private ShopItemDataCtrl m_ShopItemDataCtrl;

    private CommonDGPopupCtrl m_MovieInterstitialPopup;

    private CommonDGPopupCtrl m_MovieDetailPopup;
    private MovieDetailCtrl m_MovieDetailCtrl;

    /// <summary>
    /// Read from SceneCtrl's shared UI on every access rather than cached. All popups here are
    /// parented under it, and ClearPopup empties it.
    /// </summary>
    private PopupCtrl m_popupCtrl
    {
        get
        {
            return SceneCtrl.GetInstance()._sharedUI._popupCtrl;
        }
    }

    /// <summary>
    /// The footer controller checks whether video ads are ready, plays them, and shows the apology
    /// popup when playback does not succeed.
    /// </summary>
    private FooterCtrl m_footerCtrl
    {
        get
        {
            return SceneCtrl.GetInstance()._sharedUI._footerCtrl;
        }
    }

    [Header("DataEdit")]
    public GameObject _dataEdit;

    [Header("UserID")]
    private UserDataCtrl m_userDataCtrl; // ユーザーデータ格納用
    /// <summary>
    /// Sent to WebViewDataCtrl when the store's legal-notice pages are opened.
    /// </summary>
    private int m_userID; // ユーザーID格納用

    [Header("Coin")]
    private int m_UserCoin; // 回転寿司所持コイン格納用
    /// <summary>
    /// The sum of paid and free money, compared with the guide's gold price in
    /// createREISDetailPopup.
    /// </summary>
    private int m_UserGold;

    [Header("Ticket")]
    [SerializeField]
    private List<TUserItemVEntity> m_IMDataList; // アイテムデータ格納用

    [Header("ChefCoin/Gold")]
    private int m_ChefCoin; // チェフ調理チケット格納用
    private int m_TopChefCoin; // トップチェフ調理チケット格納用
    /// <summary>
    /// Used as a per-ingredient multiplier: createREDetailDGPopup multiplies it by the
    /// missing-ingredient count to get the guide price.
    /// </summary>
    private int m_Gold; // ぐでたまゴールド格納用

    [Header("UserRecipeCtrl")]
    private GameObject _gameObject;
    /// <summary>
    /// Added to _dataEdit in loadRecipeDataAsync. The tab handlers and the recipe search all call
    /// into it, so it must exist before any toggle fires.
    /// </summary>
    private UserRecipeCtrl recipeCtrl;
    private UserRecipeDataCtrl recipeDataCtrl;

    [Header("Area")]
    public Transform m_REARparent;
    public Toggle m_REARToggle;

    [Header("Type")]
    private List<TUserRecipeVEntity> m_RETYDataList; // 料理データ格納用
    private List<TUserRecipeIngredientsVEntity> m_REISTYDataList; // 料理食材データ格納用
    private List<GameObject> m_RETYButtonPool; // ボタンプール格納用
    public Transform m_RETYparent;
    public Toggle m_RETYToggle;

    [Header("Num")]
    private List<TUserRecipeVEntity> m_RENMDataList; // 料理データ格納用
    private List<TUserRecipeIngredientsVEntity> m_REISNMDataList; // 料理食材データ格納用
    private List<GameObject> m_RENMButtonPool; // ボタンプール格納用
    public Transform m_RENMparent;
    public Toggle m_RENMToggle;

    [Header("IngredientsArea")]
    private List<MIngredientsAreaVEntity> m_REISDataList;

    /// <summary>
    /// Indexed by SearchType value, so it needs exactly as many entries as SearchType has members.
    /// </summary>
    public GameObject[] m_searchObject = new GameObject[3];

    [Header("Scrollerbar")]
    [SerializeField]
    private Transform m_scrollerbar;

    [Header("Recipe_Complete")]
    [SerializeField]
    private Text m_RETxt;
    [Header("RecipeNotting")]
    [SerializeField]
    private GameObject m_recipeNotting;

    [Header("HeaderCtrl")]
    public bool checkFooter;

    [Header("Interstitial")]
    private AdsIncentiveDataCtrl m_adsIncentiveDataCtrl; // 新米チケ&ぐでチェフ広告データ格納用

    /// <summary>
    /// These six fields are captured each time a recipe detail popup is built. They are read again
    /// when the guide button is tapped and when the video-failure popup reopens the guide panel.
    /// </summary>
    private int mREISLack;
    private int mLackCount;
    private string mRecipeName;
    private string mRecipeCD;
    private int mTicketA;
    private int mTicketS;

    // 起動時処理
    protected override void Awake()
    {
        base.Awake();
    }

    // 初期化処理
    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator onInitialize()
    {
        // 最新データ取得
        this.recipeDataCtrl = UserRecipeDataCtrl.Instance;
        // setCoin is passed as the callback that receives the chef, top chef and gold values as
        // strings.
        yield return this.recipeDataCtrl.loadRecipeAsyc(this.setCoin);

        // 新米チケ&ぐでチェフ広告データクラスのインスタンス作成
        this.m_adsIncentiveDataCtrl = AdsIncentiveDataCtrl.Instance;

        // 回数制限用のデータクラスのインスタンス作成
        this.m_userDataCtrl = new UserDataCtrl();

        // このスクリプト内で使用する値を取得する
        this.m_UserCoin = this.m_userDataCtrl.getUser().coin;

        TUserVEntity userData = m_userDataCtrl.getUser();
        this.m_userID = userData.user_id;
        // Paid and free balances are added together, so 30 paid plus 20 free gives 50 for the
        // guide price check.
        this.m_UserGold = userData.money + userData.money_free;

        List<TUserRecipeVEntity> recipeData = this.recipeDataCtrl.getRecipeList();

        // With no recipes, the empty-state object is shown, but initialization continues so the
        // toggles, prefabs and ads are still set up.
        if (recipeData.Count == 0)
        {
            setNottingRecipe(true);
        }

        // 各リストの初期化
        this.initDataList();

        // 初期化処理をする
        yield return StartCoroutine(this.setItemList());

        // All seven prefabs are loaded one after another, each awaited, before the tab listeners
        // are registered and the first list is built.
        var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        this.m_ResPopup = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._redetail);
        yield return request;
        this.m_ResREDetail = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._reisdetail);
        yield return request;
        this.m_ResREISDetail = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._reisbtn);
        yield return request;
        this.m_ResREISButton = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.cocking._reistxt);
        yield return request;
        this.m_ResREISTxt = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
        yield return request;
        this.m_StoreDetail = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>(ResourcePath.home._movieDetail);
        yield return request;
        this.m_MovieDetail = request.asset as GameObject;

        // Each listener returns early on an off event, so switching tabs runs only the handler of
        // the toggle that turned on.
        this.m_REARToggle.onValueChanged.AddListener(this.onClickBtnToArea);
        this.m_RETYToggle.onValueChanged.AddListener(this.onClickBtnToType);
        this.m_RENMToggle.onValueChanged.AddListener(this.onClickBtnToRecipeNum);

        //料理の入手方法セット
        this.onClickBtnToArea(true);

        // A recipe name left in RecipeData triggers a search through recipeCtrl after the area tab
        // has started loading.
        if (RecipeData.Instance.recipeName != null)
        {
            yield return StartCoroutine(this.recipeCtrl.searchRecipeData());
        }
        
        //料理完了時動画広告
        MAdsVEntity aGameCookingFinishAds = new UserDataCtrl().setMovieParameters("CookingFinish");

        // The finish-cooking interstitial is skipped during the tutorial and runs only when
        // recipeflg is set and an interstitial is ready. With ad parameters, the chance is their
        // rate. Without them, the fallback checks readiness with 800 and uses a 0.1 chance, so a
        // Random.value of 0.07 shows the ad and 0.3 does not.
        if (!SceneCtrl.GetInstance()._isTutorial && RecipeData.Instance.recipeflg && m_footerCtrl.isPreparedMovieInterstitial())
        {
            if (aGameCookingFinishAds != null)
            {
                if (m_footerCtrl.isPreparedMovieInterstitial(aGameCookingFinishAds.memory_mb) && aGameCookingFinishAds != null && UnityEngine.Random.value <= float.Parse(aGameCookingFinishAds.rate))
                {
                    this.onClickBtnToMovieDetailPopup(aGameCookingFinishAds);
                }
            }
            else if (m_footerCtrl.isPreparedMovieInterstitial(800) && UnityEngine.Random.value <= 0.1f)
            {
                this.onClickBtnToMovieDetailPopup(aGameCookingFinishAds);
            }

            // Clearing the flag means the roll is not repeated on later visits until the flag is
            // set again.
            RecipeData.Instance.recipeflg = false;
        }

        // The shared UI is enabled only after every load and check above has finished.
        SceneCtrl.GetInstance()._sharedUI.setEnable(true);
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    private void ClearPopup()
    {
        m_popupCtrl.deleteList();
    }

    /// <summary>
    /// Resets the cached lists to null so that setItemList and setRecipeISList start from fresh
    /// data.
    /// </summary>
    private void initDataList()
    {
        //料理データをnullにしておく
        this.m_RETYDataList = null;
        this.m_RENMDataList = null;

        //食材エリアデータをnullにしておく
        this.m_REISDataList = null;

        // アイテムデータリストをnullにしておく
        this.m_IMDataList = null;
    }

    //ガイドで使うLackTypeをセット
    public void setLackType(LackType iLackType)
    {
        this._lackType = iLackType;
    }

    /// <summary>
    /// Hands the choice to the next scene through RecipeData, so it must run before
    /// onClickBtnToCockingResult changes scene. For example, LackType.Gold is stored as "1".
    /// </summary>
    public void setCockingType(CockingType iCockingType, LackType iLackType, string iRecipeCD)
    {
        this._cockingType = iCockingType;
        RecipeData.Instance.cockingType = this._cockingType.ToString();

        RecipeData.Instance.lackType = string.Format("{0}", (int)iLackType);

        RecipeData.Instance.recipeCD = iRecipeCD;
    }

    /// <summary>
    /// Deactivates all three panels, then sets only the panel whose index equals _search to ibool.
    /// Passing SearchType.Recipe with true leaves only index 1 active.
    /// </summary>
    private void setGameObject(SearchType _search, bool ibool)
    {
        Array aSearchType = Enum.GetValues(typeof(SearchType));

        for (int i = 0; i < aSearchType.Length; i++)
        {
            this.m_searchObject[i].SetActive(false);
        }

        foreach (SearchType menuType in aSearchType)
        {
            if (_search == menuType)
            {
                this.m_searchObject[(int)menuType].SetActive(ibool);
            }
        }
    }

    // コインの値を取得し、セットする
    private void setCoin(string iChef, string iTopChef, string iGold)
    {
        // The values arrive as strings from the recipe load callback and are converted to integers
        // here.
        this.m_ChefCoin = int.Parse(iChef);
        this.m_TopChefCoin = int.Parse(iTopChef);
        this.m_Gold = int.Parse(iGold);
    }

    //アイテムデータをセットする
    public IEnumerator setItemList()
    {
        //初期化処理
        if (this.m_IMDataList != null)
        {
            this.m_IMDataList.Clear();
        }

        this.m_IMDataList = this.recipeDataCtrl.getTicketList();

        yield return this.m_IMDataList;

        yield return StartCoroutine(this.loadRecipeDataAsync());
    }

    private IEnumerator loadRecipeDataAsync()
    {
        if (this._dataEdit == null || this.recipeCtrl == null)
        {
            //オブジェクト付け替え
            this._dataEdit.transform.SetParent(transform, false);
            // The UserRecipeCtrl component is added after _dataEdit is reparented under this scene
            // with worldPositionStays false. Its resources are awaited before this coroutine ends.
            this.recipeCtrl = this._dataEdit.AddComponent<UserRecipeCtrl>();
            yield return this.recipeCtrl.loadResource();
        }

        yield return null;
    }

    /// <summary>
    /// iSearchType is a SearchType name as a string. Only "Recipe" and "RecipeNum" are stored; any
    /// other string, including "RecipeArea", is ignored.
    /// </summary>
    public void setREDataList(string iSearchType, List<TUserRecipeVEntity> iDataList)
    {
        switch (iSearchType)
        {
            case "Recipe": //対象が料理の場合
                this.m_RETYDataList = iDataList;
                break;
            case "RecipeNum": //対象が料理NOの場合
                this.m_RENMDataList = iDataList;
                break;
        }
    }

    /// <summary>
    /// Same routing as setREDataList, but for the per-tab ingredient lists.
    /// </summary>
    public void setREMLDataList(string iSearchType, List<TUserRecipeIngredientsVEntity> iDataList)
    {
        switch (iSearchType)
        {
            case "Recipe": //対象が料理の場合
                this.m_REISTYDataList = iDataList;
                break;
            case "RecipeNum": //対象が料理NOの場合
                this.m_REISNMDataList = iDataList;
                break;
        }
    }

    public void setNottingRecipe(bool ibool)
    {
        this.m_recipeNotting.SetActive(ibool);
    }

    //食材エリアリストをセットする
    public IEnumerator setRecipeISList(REISDetailCtrl iREISDetailCtrl, string iRecipeCD)
    {
        //リストの初期化
        if (this.m_REISDataList != null)
        {
            this.m_REISDataList.Clear();
        }

        //リストを作成
        IEnumerator recipeListIterator = this.recipeCtrl.m_userRecipeDataCtrl.getIngredientsAreaList(iRecipeCD);
        yield return recipeListIterator;

        this.m_REISDataList = recipeListIterator.Current as List<MIngredientsAreaVEntity>;
        yield return this.m_REISDataList;

        //食材エリアのセットを行う
        if (this.m_REISDataList != null)
        {
            // Started without being awaited, so this coroutine finishes while the rows may still
            // be building.
            StartCoroutine(iREISDetailCtrl.setRecipeArea(this.m_REISDataList, this.m_ResREISButton, this.m_ResREISTxt));
        }
    }

    /// <summary>
    /// The timeout comes from the ad parameters, or 10 seconds without them. A true first flag
    /// records the cooking type and switches scene. Otherwise a true second flag opens the apology
    /// popup, whose two callbacks reopen the guide panel with iReward true, using the fields saved
    /// by the detail popup.
    /// </summary>
    private IEnumerator setMovieReward(CockingType iCockingType, LackType iLackType, string iRecipeCD, MAdsVEntity iAds)
    {
        yield return m_footerCtrl.playMovieRewardAsync(iAds != null ? iAds.timeout_sec : 10, null, (bool arg, bool arg1) =>
        {
            if (arg)
            {
                this.setCockingType(iCockingType, iLackType, iRecipeCD);
                this.onClickBtnToCockingResult();
            }
            else if (arg || arg1)
            {
                // 「ごめんね」ポップアップ
                m_footerCtrl.openMoviePopup(
                    () => { this.onClickBtnToREISDetailPopup("gudeG", mREISLack, mLackCount, mRecipeName, mRecipeCD, mTicketA, mTicketS, true); },
                    () => { this.onClickBtnToREISDetailPopup("gudeG", mREISLack, mLackCount, mRecipeName, mRecipeCD, mTicketA, mTicketS, true); }
                );
            }
        });
    }

    /// <summary>
    /// Waits 3 seconds to match the countdown in the notice text, closes the notice, then plays the
    /// interstitial. On success, incentive data is fetched and its callback builds the reward
    /// popup.
    /// </summary>
    private IEnumerator setMovieInterstitial(MAdsVEntity iAds)
    {
        yield return new WaitForSeconds(3f);

        m_MovieInterstitialPopup.close();

        yield return m_footerCtrl.playMovieInterstitialAsync(iAds != null ? iAds.timeout_sec : 10, (bool arg, bool arg1) =>
        {
            if (arg)
            {
                StartCoroutine(getAdsIncentiveData());
            }
            else if (arg || arg1)
            {
                // Existing popups are cleared before the apology popup is shown.
                m_popupCtrl.deleteList();
                // 「ごめんね」ポップアップ
                m_footerCtrl.openMoviePopup(null, null);
            }
        });
    }

    private IEnumerator getAdsIncentiveData()
    {
        // Started on AppCtrl's instance rather than this scene, so the coroutine runs on that
        // object instead of this one.
        yield return AppCtrl.GetInstance().StartCoroutine(m_adsIncentiveDataCtrl.setAdsIncentive("CookingFinish", createMovieDetailPopup));
    }

    //動画広告ポップアップを作成する
    public void createMovieInterstitialPopup(MAdsVEntity iAds)
    {
        // 既に生成している場合は削除
        if (m_MovieInterstitialPopup != null)
        {
            // Any earlier notice popup is destroyed before a new one is built, so only one exists
            // at a time.
            Destroy(m_MovieInterstitialPopup.gameObject);
        }

        // --- 初期設定 ---
        this.m_MovieInterstitialPopup = Instantiate<GameObject>(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_MovieInterstitialPopup.name = "MovieInterstitialPopup";
        m_popupCtrl.setParent(m_MovieInterstitialPopup.transform);
        m_MovieInterstitialPopup.setPanel(new Vector2(-160f, 650f));
        m_MovieInterstitialPopup.setMessage(new Vector2(0, -25), new Vector2(-80f, -70f));
        m_MovieInterstitialPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_MovieInterstitialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        m_MovieInterstitialPopup.setMessageType(PopupBase.MessageType.Simple);
        m_MovieInterstitialPopup.setMessageArea(false);
        m_MovieInterstitialPopup.setTitle("動画広告");
        m_MovieInterstitialPopup.setMessage("動画を最後まで視聴すると、\n「新米チケット」を一つプレゼント！\n\n３秒後に動画を再生します。");

        m_MovieInterstitialPopup.open();
        // The countdown coroutine starts right after the notice opens.
        StartCoroutine(setMovieInterstitial(iAds));
    }

    //動画広告4実行選択ポップアップを作成する
    private void createMovieDetailPopup(MAdsIncentiveVEntity iAdsIncentive)
    {
        // 既に生成している場合は削除
        if (this.m_MovieDetailPopup != null)
        {
            // This is the callback from setAdsIncentive. It shows the reward described by the
            // incentive entity, and both of its buttons only close the popup.
            AppCtrl.Destroy(this.m_MovieDetailPopup.gameObject);
        }

        // --- 初期設定 ---
        this.m_MovieDetailPopup = Instantiate<GameObject>(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        this.m_MovieDetailPopup.name = "MovieDetailPopup";
        this.m_MovieDetailPopup.setPrefab(this.m_MovieDetail);
        GameObject getMovieDetail = this.m_MovieDetailPopup.getPrefab();
        this.m_MovieDetailCtrl = getMovieDetail.GetComponent<MovieDetailCtrl>();
        this.m_popupCtrl.setParent(this.m_MovieDetailPopup.transform);
        this.m_MovieDetailPopup.setPanel(new Vector2(-160f, 850f));
        this.m_MovieDetailPopup.setMessage(new Vector2(0f, 47.5f), new Vector2(-20f, -215f));
        this.m_MovieDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        this.m_MovieDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        this.m_MovieDetailPopup.setMessageType(PopupBase.MessageType.Simple);
        this.m_MovieDetailPopup.setCansel(true);
        this.m_MovieDetailPopup.setMessageArea(false);
        this.m_MovieDetailPopup.setMessageTxt(false);

        this.m_MovieDetailPopup.open();

        //・タイトルをセットする。
        this.m_MovieDetailPopup.setTitle("動画報酬");
        //ぐでたま動画報酬をセットする。
        this.m_MovieDetailCtrl.SetMovie(iAdsIncentive.incentive_type, iAdsIncentive.incentive_cd, iAdsIncentive.incentive_name, iAdsIncentive.incentive_num);
        //・キャンセル/OKのボタンを押したときのイベントをセットする
        this.m_MovieDetailPopup.setOnCanselEvent(
            () => {
                this.m_MovieDetailPopup.close();
            });

        this.m_MovieDetailPopup.setOnOKEvent(
            () => {
                this.m_MovieDetailPopup.close();
            });

        this.m_MovieDetailPopup.setOKButtonText("OK", false);

    }

    // 料理詳細のポップアップを作成する
    private void createREDetailDGPopup(string iCD, string iName, Sprite iImage, int iNum, int iTicketA, int iTicketS, Image[] iREISImg, int[] iREISCount, int[] iREISUser, bool[] iREISFlg)
    {
        // 料理詳細ポップアップが生成されている際は、削除する
        if (this.m_REDetailPopup != null)
        {
            Destroy(this.m_REDetailPopup.gameObject);
        }
        else if (this.m_REDetailCtrl != null)
        {
            Destroy(this.m_REDetailCtrl.gameObject);
        }

        // --- 初期設定 ---
        m_REDetailPopup = Instantiate<GameObject>(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_REDetailPopup.name = "REDetailPopup";
        m_REDetailPopup.setPrefab(m_ResREDetail);
        GameObject getREDetail = m_REDetailPopup.getPrefab();
        m_REDetailCtrl = getREDetail.GetComponent<REDetailCtrl>();
        m_popupCtrl.setParent(m_REDetailPopup.transform);
        m_REDetailPopup.setTitle(iName);
        m_REDetailPopup.setPanel(new Vector2(-160f, 1218f));
        m_REDetailPopup.setMessage(new Vector2(0f, -25f), new Vector2(-80f, -70f));

        m_REDetailCtrl.setRecipe(iImage, iNum);

        m_REDetailCtrl.setRecipeIngredients(iREISImg, iREISCount, iREISUser);

        m_REDetailCtrl.setTicket(iTicketA, iTicketS);

        m_REDetailCtrl.setObjectType(REDetailCtrl.ObjectType.Start);

        // Any active ingredient image whose flag is false switches the popup to the shorter Lack
        // layout. For example, flags {true, false} with both images active give Lack.
        for (int i = 0; i < iREISImg.Length; i++)
        {
            if (iREISImg[i].gameObject.activeInHierarchy && !iREISFlg[i])
            {
                m_REDetailPopup.setPanel(new Vector2(-160f, 1074f));
                m_REDetailCtrl.setObjectType(REDetailCtrl.ObjectType.Lack);
            }
        }
        mRecipeName = iName;
        mRecipeCD = iCD;
        mTicketA = iTicketA;
        mTicketS = iTicketS;

        // The guide price is the missing count times m_Gold. For example, 2 missing at 30 each
        // gives 60, which is shown on the guide button and passed to the guide panel.
        mREISLack = m_REDetailCtrl.getREISLack();
        mLackCount = mREISLack * m_Gold;

        //ポップアップ作成
        m_REDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_REDetailPopup.setMessageType(PopupBase.MessageType.Simple);
        m_REDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        m_REDetailPopup.setCansel(true);
        m_REDetailPopup.setMessageArea(false);
        m_REDetailPopup.setMessageTxt(false);
        m_REDetailCtrl.open();

        //ぐでチェフボタンが押された時のイベントセット
        m_REDetailCtrl.setOngudeChefEvent(
            () =>
            {
                this.setCockingType(CockingType.N, LackType.None, iCD);
                this.onClickBtnToCockingResult();
            });

        //CPが足りている場合のChefのイベントセット
        if (this.m_UserCoin >= this.m_ChefCoin)
        {
            m_REDetailCtrl.setOnChefEvent(
                () =>
                {
                    this.setCockingType(CockingType.CR, LackType.None, iCD);
                    this.onClickBtnToCockingResult();
                });

            //トップChefのチケットが足りている場合、トップChefのイベントセット
            if (this.m_UserCoin >= this.m_TopChefCoin)
            {
                m_REDetailCtrl.setOnTopChefEvent(
                    () =>
                    {
                        this.setCockingType(CockingType.CSR, LackType.None, iCD);
                        this.onClickBtnToCockingResult();
                    });
            }
            else
            {
                m_REDetailCtrl.setChefButton(CockingType.CSR.ToString());
            }
        }
        else
        {
            m_REDetailCtrl.setChefButton(CockingType.CR.ToString());
            //トップChefが足りているかだが、Chefが足りないのでトップChefボタンも消す
            m_REDetailCtrl.setChefButton(CockingType.CSR.ToString());
        }

        //新米チケット(R)ボタンが押された時のイベント
        m_REDetailCtrl.setOnTicketAEvent(
            () =>
            {
                this.setCockingType(CockingType.TR, LackType.None, iCD);
                this.onClickBtnToCockingResult();
            });

        //金ぐでチケボタンが押された時のイベントセット
        m_REDetailCtrl.setOnTicketSEvent(
            () =>
            {
                this.setCockingType(CockingType.TSR, LackType.None, iCD);
                this.onClickBtnToCockingResult();
            });
        //食材を調達する方法を表示
        m_REDetailCtrl.setOnAreaRIMTEvent(
            () =>
            {
                // The area view needs only the recipe code, so it passes an empty name and zero
                // tickets.
                this.onClickBtnToREISDetailPopup("AreaView", mREISLack, mLackCount, string.Empty, iCD, 0, 0, false);
            });
        //ぐでガイドで調理開始が押された時のイベントセット
        m_REDetailCtrl.setgudeGEvent(
            () =>
            {
                // The saved fields are read when the button is tapped, so they reflect the most
                // recently built detail popup.
                this.onClickBtnToREISDetailPopup("gudeG", mREISLack, mLackCount, mRecipeName, mRecipeCD, iTicketA, iTicketS);
            });

        //キャンセル時の挙動をセットする
        m_REDetailPopup.setOnCanselEvent(
            () =>
            {
                m_REDetailPopup.close();
            });
        //ChefとTopChefのVolumeの表記
        m_REDetailCtrl.setChefButtonText(string.Format("{0}", this.m_ChefCoin));
        m_REDetailCtrl.setTopChefButtonText(string.Format("{0}", this.m_TopChefCoin));
        //gudeGのボタン表記
        m_REDetailCtrl.setgudeGButtonText(string.Format("{0}", this.mLackCount));
    }

    //料理食材の入手方法のポップアップを作成する
    private void createREISDetailPopup(string iPanelType, int iREMTLack, int iGoldEgg, string iRecipeName, string iRecipeCD, int iTicketA, int iTicketS, bool iReward)
    {
        // 料理食材ポップアップが生成されている際は、削除する
        if (this.m_REISDetailPopup != null)
        {
            Destroy(this.m_REISDetailPopup.gameObject);
        }
        else if (this.m_REISDetailPopup != null)
        {
            Destroy(this.m_REISDetailPopup.gameObject);
        }

        // --- 初期設定 ---
        m_REISDetailPopup = Instantiate<GameObject>(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_REISDetailPopup.name = "REISDetailPopup";
        m_REISDetailPopup.setPrefab(this.m_ResREISDetail);
        GameObject getREISDetail = m_REISDetailPopup.getPrefab();
        m_REISDetailCtrl = getREISDetail.GetComponent<REISDetailCtrl>();
        m_popupCtrl.setParent(m_REISDetailPopup.transform);

        //・タイトルをセットする。
        m_REISDetailPopup.setTitle("食材の入手方法");

        m_REISDetailPopup.setPanel(new Vector2(-160f, 850f));

        m_REISDetailPopup.setMessage(new Vector2(0f, 55f), new Vector2(-80f, -290f));

        //新米チケット
        this.m_REISDetailCtrl.setTicket(iTicketA, iTicketS);

        //キャンセルボタン表示を消す
        m_REISDetailPopup.setCansel(false);
        m_REISDetailPopup.setMessageTxt(false);

        m_REISDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);

        //動画広告
        MAdsVEntity aGameCookingAds = new UserDataCtrl().setMovieParameters("Cooking");

        if (aGameCookingAds != null)
        {
            // The video alternative is offered outside the area view when the missing count is
            // below condition1, a reward ad is ready, and the roll is within the rate. The
            // fallback uses 3, 800 and 0.2, so 2 missing with a roll of 0.15 switches to "Move".
            if (iPanelType != "AreaView" && iREMTLack < int.Parse(aGameCookingAds.condition1) && m_footerCtrl.isPreparedMovieReward(aGameCookingAds.memory_mb) && UnityEngine.Random.value <= float.Parse(aGameCookingAds.rate))
            {
                iPanelType = "Move";
            }
        }
        else if (iPanelType != "AreaView" && iREMTLack < 3 && m_footerCtrl.isPreparedMovieReward(800) && UnityEngine.Random.value <= 0.2f)
        {
            iPanelType = "Move";
        }

        if (iReward)
        {
            iPanelType = "gudeG";
        }

        if (iPanelType == "gudeG")
        {
            // With 50 gold owned and a price of 60, the Lack layout is used, and its Double
            // buttons offer a gold purchase.
            if (this.m_UserGold >= iGoldEgg)
            {
                m_REISDetailCtrl.setGudeGType(REISDetailCtrl.gudeGType.gudeG);
            }
            else
            {
                m_REISDetailCtrl.setGudeGType(REISDetailCtrl.gudeGType.Lack);
            }
        }

        switch (iPanelType)
        {
            case "AreaView":
                //調達エリアを選択された場合、食材エリアの表記をさせる
                m_REISDetailCtrl.setPanelType(REISDetailCtrl.PanelType.AreaView);
                // The area list is filled asynchronously after the popup is configured and opened
                // below.
                StartCoroutine(setRecipeISList(m_REISDetailCtrl, iRecipeCD));

                break;
            case "gudeG":
                //ガイドGの挙動をセットする
                setLackType(LackType.Gold);
                // ぐでたまガイドのセットをする
                m_REISDetailCtrl.setPanelType(REISDetailCtrl.PanelType.gudeG);
                // ぐでたまガイドの表示文の設定。
                m_REISDetailCtrl.setgudeGText(string.Format("{0}", iGoldEgg));

                REISDetailCtrl.gudeGType aGuideGType = m_REISDetailCtrl.getGudeGType();
                if (aGuideGType == REISDetailCtrl.gudeGType.gudeG)
                {
                    this.m_REISDetailPopup.setTitle(iRecipeName);
                    this.m_REISDetailPopup.setPanel(new Vector2(-160f, 955f));
                    this.m_REISDetailPopup.setMessage(new Vector2(0f, -30f), new Vector2(-80f, -60f));
                    this.m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
                    this.m_REISDetailPopup.setCansel(true);
                }
                else
                {
                    this.m_REISDetailPopup.setTitle("ぐでたまゴールド不足");
                    this.m_REISDetailCtrl.setgudeGLackText("所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。");
                    // In the Lack layout, Accept opens the store popup and Reject closes this
                    // popup.
                    this.m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
                }
                break;
            case "Move":
                //動画の挙動をセットする
                setLackType(LackType.Moive);
                //動画で足りない食材を調達するパネルを表示させる
                m_REISDetailPopup.setTitle("動画を視聴で料理を開始");
                m_REISDetailCtrl.setPanelType(REISDetailCtrl.PanelType.Move);
                //サイズなどをセットする
                this.m_REISDetailPopup.setPanel(new Vector2(-160f, 955f));
                this.m_REISDetailPopup.setMessage(new Vector2(0f, -30f), new Vector2(-80f, -60f));
                this.m_REISDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
                this.m_REISDetailPopup.setCansel(true);
                break;
            default:
                break;
        }

        //ポップアップ作成
        m_REISDetailCtrl.open();

        //現在の所持CP/TPで作れる場合のイベントセットする
        if (iPanelType != "AreaView")
        {
            //ガイドで調理開始が押された時のイベントセット
            m_REISDetailCtrl.setOngudeChefEvent(
                () =>
                {
                    if (iPanelType == "Move")
                    {
                        // The ad parameters captured here supply the timeout that setMovieReward
                        // uses.
                        StartCoroutine(setMovieReward(CockingType.N, this._lackType, iRecipeCD, aGameCookingAds));
                    }
                    else
                    {
                        this.setCockingType(CockingType.N, this._lackType, iRecipeCD);
                        this.onClickBtnToCockingResult();
                    }
                });

            //CPが足りている場合のChefのイベントセット
            if (this.m_UserCoin >= this.m_ChefCoin)
            {
                m_REISDetailCtrl.setOnChefEvent(
                    () =>
                    {
                        if (iPanelType == "Move")
                        {
                            StartCoroutine(setMovieReward(CockingType.CR, this._lackType, iRecipeCD, aGameCookingAds));
                        }
                        else
                        {
                            this.setCockingType(CockingType.CR, this._lackType, iRecipeCD);
                            this.onClickBtnToCockingResult();
                        }
                    });

                //トップChefのチケットが足りている場合、トップChefのイベントセット
                if (this.m_UserCoin >= this.m_TopChefCoin)
                {
                    m_REISDetailCtrl.setOnTopChefEvent(
                        () =>
                        {
                            if (iPanelType == "Move")
                            {
                                StartCoroutine(setMovieReward(CockingType.CSR, this._lackType, iRecipeCD, aGameCookingAds));
                            }
                            else
                            {
                                this.setCockingType(CockingType.CSR, this._lackType, iRecipeCD);
                                this.onClickBtnToCockingResult();
                            }
                        });
                }
                else
                {
                    m_REISDetailCtrl.setChefButton(CockingType.CSR.ToString());
                }
            }
            else
            {
                m_REISDetailCtrl.setChefButton(CockingType.CR.ToString());
                //トップChefが足りているかだが、Chefが足りないのでトップChefボタンも消す
                m_REISDetailCtrl.setChefButton(CockingType.CSR.ToString());
            }

            //新米チケット(R)ボタンが押された時のイベント
            m_REISDetailCtrl.setOnTicketAEvent(
                () =>
                {
                    if (iPanelType == "Move")
                    {
                        StartCoroutine(setMovieReward(CockingType.TR, this._lackType, iRecipeCD, aGameCookingAds));
                    }
                    else
                    {
                        this.setCockingType(CockingType.TR, this._lackType, iRecipeCD);
                        this.onClickBtnToCockingResult();
                    }
                });

            //金ぐでチケボタンが押された時のイベントセット
            m_REISDetailCtrl.setOnTicketSEvent(
                () =>
                {
                    if (iPanelType == "Move")
                    {
                        StartCoroutine(setMovieReward(CockingType.TSR, this._lackType, iRecipeCD, aGameCookingAds));
                    }
                    else
                    {
                        this.setCockingType(CockingType.TSR, this._lackType, iRecipeCD);
                        this.onClickBtnToCockingResult();
                    }
                });

            //ChefとTopChefのVolumeの表記
            m_REISDetailCtrl.setChefButtonText(string.Format("{0}", this.m_ChefCoin));
            m_REISDetailCtrl.setTopChefButtonText(string.Format("{0}", this.m_TopChefCoin));
        }

        //ポップアップイベントセット
        m_REISDetailPopup.setOnOKEvent(
            () =>
            {
                m_REISDetailPopup.close();
            });

        //Acceptボタンが押された時の挙動
        m_REISDetailPopup.setOnAcceptEvent(
            () =>
            {
                OnStorePopup();
            });

        //Gudeガイド未所持Rejectボタンが押された時の挙動
        m_REISDetailPopup.setOnRejectEvent(
            () =>
            {
                m_REISDetailPopup.close();
            });

        //キャンセル時の挙動をセットする
        m_REISDetailPopup.setOnCanselEvent(
            () =>
            {
                m_REISDetailPopup.close();
            });

        // Labels are set for every button type; the button type chosen above decides which ones
        // are visible.
        m_REISDetailPopup.setOKButtonText("OK", false);
        m_REISDetailPopup.setAcceptButtonText("ぐでたま\nゴールド購入", false);
        m_REISDetailPopup.setRejectButtonText("キャンセル", false);
    }

    /// <summary>
    /// The store popup is built only on the first call; later calls reopen the same instance.
    /// Accept and Reject each raise the click wall, load a legal-notice web view with matching
    /// index and type (0 or 1), and close the store. finishWebViewAPI then receives the result.
    /// </summary>
    public void OnStorePopup()
    {
        if (this.m_StorePopup == null)
        {
            //ストア表示
            string title = "ぐでたまゴールド購入";

            this.m_StorePopup = Instantiate<GameObject>(this.m_ResPopup).GetComponent<CommonDGPopupCtrl>();
            this.m_StorePopup.name = "StoreDetail";
            this.m_StorePopup.setPrefab(this.m_StoreDetail);
            GameObject StorePopup = this.m_StorePopup.getPrefab();
            this.m_StorePopupCtrl = StorePopup.GetComponent<StorePopupCtrl>();
            this.m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
            this.m_popupCtrl.setParent(this.m_StorePopup.transform);
            this.m_StorePopup.setTitle(title);
            this.m_StorePopup.setPanel(new Vector2(-160f, 1400f));
            this.m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
            this.m_StorePopup.setMessageTxt(false);
            this.m_StorePopup.setCansel(true);
            this.m_StorePopup.setOnCanselEvent(
                () =>
                {
                    this.m_StorePopup.close();
                });
            this.m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
            this.m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
            //set twoButtoned method
            this.m_StorePopup.setOnAcceptEvent(
                () =>
                {
                    //rootCanvasオブジェクトを一時的にCollider無効化する
                    SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
                    // The getUrl index and the web type passed here must agree, as they do with 1
                    // in the Reject handler.
                    StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(this.m_userID, WebViewDataCtrl.Instance.getUrl(0), 0, false, this.finishWebViewAPI)); // 販売業者

                    this.m_StorePopup.close();
                });
            this.m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
            this.m_StorePopup.setOnRejectEvent(
                () =>
                {
                    //rootCanvasオブジェクトを一時的にCollider無効化する
                    SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
                    StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(this.m_userID, WebViewDataCtrl.Instance.getUrl(1), 1, false, this.finishWebViewAPI));

                    this.m_StorePopup.close();
                });

        }

        this.m_StorePopup.open();
        this.m_StorePopupCtrl.open();

        PlaySoundEffectEvent mButton = this.m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>();
        // The Reject button's sound effect is reassigned to the OK sound on every open.
        mButton._seName = ResourcePath.audio._se._buttonOK;

        this.m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
    }

    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        // openStorePopup is passed as the callback, so the flow returns to the store after the web
        // view.
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
    }

    /// <summary>
    /// Reuses OnStorePopup, which opens the existing store instance, then opens it once more.
    /// </summary>
    public void openStorePopup()
    {
        this.OnStorePopup();
        this.m_StorePopup.open();
    }

    //呼び出し元で使うgetParent()はToggle
    public Transform setAreaParent()
    {
        return this.m_REARparent;
    }

    public Transform getScroller()
    {
        return this.m_scrollerbar;
    }

    public List<TUserItemVEntity> getTicket()
    {
        return this.m_IMDataList;
    }

    //ボタンイベント系
    //料理の完成率を取得する
    public void setCompletionRate(int iNum, int iMax)
    {
        // Shown as completed over total, for example "12 / 40".
        m_RETxt.text = string.Format("{0} / {1}", iNum, iMax);
    }

    //すべての料理が完成した場合
    public void activeCompletionRate()
    {
        m_RETxt.gameObject.SetActive(true);
    }

    //クッキング結果へ遷移させる
    public void onClickBtnToCockingResult()
    {
        // The scene index is looked up by name. Shared popups are cleared after the scene change
        // is requested.
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc31CockingResult")._index);
        ClearPopup();
    }

    //所持アイテムへ遷移させる
    public void onClickBtnToUserItems()
    {
        // The static flag is set before the scene change, so Sc72UserItems can read it when it
        // loads.
        Sc72UserItems.m_SceneChangeFlag = true;
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc72UserItems")._index);
        ClearPopup();
    }

    //toggleの値がonになった時に呼び出す挙動をここにセットする
    //料理入手方法は別途にSearchされている。
    //(ただ動画などをきっかけに、料理を入手した場合は、検索を行う必要性がある)
    //料理入手方法
    public void onClickBtnToArea(bool iIsOn)
    {
        // Toggles also fire with false when deselected; those calls do nothing.
        if (iIsOn == false)
        {
            return;
        }
        //料理入手方法
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
        this.setGameObject(SearchType.RecipeArea, true);
        // Depends on recipeCtrl, which setItemList creates during initialization.
        StartCoroutine(this.recipeCtrl.loadRecipeAreaData());//料理の入手方法作成
    }

    //料理
    public void onClickBtnToType(bool iIsOn)
    {
        if (iIsOn == false)
        {
            return;
        }

        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);
        this.setGameObject(SearchType.Recipe, true);
        // The tab's lists may still be null if setREDataList has not yet filled them; they are
        // passed unchanged to loadRecipeData.
        StartCoroutine(this.recipeCtrl.loadRecipeData(
            SearchType.Recipe.ToString(),
            this.m_RETYDataList,
            this.m_REISTYDataList,
            this.m_RETYButtonPool,
            this.m_RETYparent));//料理で作成
    }

    //料理No
    public void onClickBtnToRecipeNum(bool iIsOn)
    {
        if (iIsOn == false)
        {
            return;
        }
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);

        this.setGameObject(SearchType.RecipeNum, true);
        StartCoroutine(this.recipeCtrl.loadRecipeData(
            SearchType.RecipeNum.ToString(),
            this.m_RENMDataList,
            this.m_REISNMDataList,
            this.m_RENMButtonPool,
            this.m_RENMparent));//料理NoでSearch
    }

    //動画選択ポップアップへ
    public void onClickBtnToMovieDetailPopup(MAdsVEntity iAds)
    {
        // Builds a fresh notice popup, which also starts the 3-second countdown, then opens it.
        this.createMovieInterstitialPopup(iAds);
        this.m_MovieInterstitialPopup.open();
    }

    //料理詳細ポップアップへ
    public void onClickBtnToREDetailPopup(string iCD, string iName, Sprite iImage, int iNum, int iTicketA, int iTicketS, Image[] iREISImg, int[] iREISCount, int[] iREISUser, bool[] iREISFlg)
    {
        // Rebuilds the detail popup from the tapped recipe's data, then opens it.
        this.createREDetailDGPopup(iCD, iName, iImage, iNum, iTicketA, iTicketS, iREISImg, iREISCount, iREISUser, iREISFlg);
        this.m_REDetailPopup.open();
    }

    //食材入手ポップアップへ
    public void onClickBtnToREISDetailPopup(string iPanelType, int iREMTLack, int iGoldEgg, string iRecipeName, string iRecipeCD, int iTicketA, int iTicketS, bool iReward = false)
    {
        // iReward defaults to false, so the video roll inside createREISDetailPopup can still
        // switch the layout to "Move".
        this.createREISDetailPopup(iPanelType, iREMTLack, iGoldEgg, iRecipeName, iRecipeCD, iTicketA, iTicketS, iReward);
        this.m_REISDetailPopup.open();
    }
}
