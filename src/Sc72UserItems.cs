/*
 * Shows the player's boost items, ingredients and tickets in three tabs, and handles two server
 * actions: selling an ingredient and expanding ingredient storage. onInitialize loads the popup
 * and bar prefabs. readData then fetches the player's money and the three lists and opens the
 * first tab. Each tab's bars are built only the first time that tab is shown. A sell or an
 * expansion goes through saveData, and saveApiFinishedCoroutine reads the shared
 * m_SellOrUpperLimitReleaseFlag to pick its result, so that flag must be set before the request
 * starts. The gold store popup is built once and then reopened.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Sc72UserItems : SceneBase
{

    /// <summary>
    /// True for a sell request and false for a storage expansion. saveData and
    /// saveApiFinishedCoroutine both branch on it, so the click handlers set it before starting the
    /// save.
    /// </summary>
    private bool m_SellOrUpperLimitReleaseFlag;
    private int m_UserId;
    /// <summary>
    /// Paid plus free currency, refreshed before each expansion check and compared with
    /// m_ExtBoxMoney.
    /// </summary>
    private int m_UserMoney;
    /// <summary>
    /// Index of the visible tab (0 boost, 1 ingredients, 2 tickets, matching GetApiType); changeTab
    /// returns early when asked for this same index.
    /// </summary>
    private int m_SaveType;
    /// <summary>
    /// Expansions still allowed, as last reported by a load or a successful save; zero makes the
    /// expand button show the limit-reached result instead of a confirmation.
    /// </summary>
    private int m_ExtBoxUpNum;
    /// <summary>
    /// Currency cost of one expansion; it is passed to the expansion popup and compared with
    /// m_UserMoney.
    /// </summary>
    private int m_ExtBoxMoney;
    /// <summary>
    /// Coin rate for selling ingredients, as last reported by a callback; it is handed to the sell
    /// detail control.
    /// </summary>
    private int m_SellIngredientsToCoin;
    /// <summary>
    /// Handler the expansion popup's OK button invokes; createUpperLimitReleasePopup sets it from
    /// the requested call type.
    /// </summary>
    private ActionPopUpDelegate m_PopUpDelegate;
    /// <summary>
    /// Tab whose parent panel is active; changeTab hides that panel before showing the new one.
    /// </summary>
    private int m_SaveParentObjectType;

    /// <summary>
    /// Per-tab panels, indexed by GetApiType like the content containers and toggles below.
    /// </summary>
    [SerializeField]
    private GameObject[] _contentParentsObjects;
    /// <summary>
    /// Containers that bars are parented under, one per tab.
    /// </summary>
    [SerializeField]
    private GameObject[] _contentsObjects;
    /// <summary>
    /// Per-tab empty-list messages, shown when that tab's list is null.
    /// </summary>
    [SerializeField]
    private GameObject[] _textNotItem;
    [SerializeField]
    private PopupCtrl _popupCtrl;
    [SerializeField]
    private Text _ingredientsBoxMax;
    [SerializeField]
    private Toggle[] _itemTypeTgls;

    /// <summary>
    /// One flag per tab, set once its bars are built, so changeTab does not build a tab a second
    /// time.
    /// </summary>
    private bool[] m_OpenFlags = new bool[3];


    private GameObject m_PopupCommonDG;
    private GameObject m_SellFoodStaffDetail;
    private GameObject m_UpperLimitReleaseDetail;
    private GameObject m_StoreDetail;
    private GameObject m_ResBar;

    /// <summary>
    /// Each create method destroys the previous instance of its popup before building a new one;
    /// the store popup is instead kept and reopened.
    /// </summary>
    private CommonDGPopupCtrl m_SellFoodStaffPopup;
    private CommonDGPopupCtrl m_UpperLimitReleasePopup;
    private CommonDGPopupCtrl m_StorePopup;
    private CommonDGPopupCtrl m_ResultPopup;
    private SellFoodstaffCtrl m_SellFoodstaffCtrl;
    private UpperLimitReleaseCtrl m_UpperLimitReleaseCtrl;

    /// <summary>
    /// Null when the player has none of that kind; createTab then shows the matching empty message.
    /// </summary>
    private List<TUserItemBoostVEntity> m_BoostItemDataList;
    private List<TUserIngredientsVEntity> m_IngredientsDataList;
    private List<TUserItemVEntity> m_TicketDataList;
    /// <summary>
    /// Content container of the visible tab; changeTab hides it on a switch and deleteContent
    /// clears its children.
    /// </summary>
    private GameObject m_SaveBoxContentObject;
    /// <summary>
    /// Scene set as the back destination when the screen is entered with _sceneChangeFlag set.
    /// </summary>
    private const string SCENENAME = "Sc30Cocking";

    /// <summary>
    /// Static, so code outside this instance can set it through m_SceneChangeFlag before the screen
    /// initializes; onInitialize reads it and resets it.
    /// </summary>
    private static bool _sceneChangeFlag = false;

    public static bool m_SceneChangeFlag
    {
        set { _sceneChangeFlag = value; }
    }

    private ItemListDataCtrl m_ItemListDataCtrl;

    private StorePopupCtrl m_StorePopupCtrl;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator onInitialize()
    {
        // Tab to open first: 0 (boost items) normally, or 1 (ingredients) when _sceneChangeFlag
        // was set.
        int aType = 0;
        m_UserId = new UserDataCtrl().getUser().user_id;

        m_ItemListDataCtrl = ItemListDataCtrl.Instance;
        if (m_ItemListDataCtrl == null)
        {
            Debug.Log("Null");
        }

        // All popups are parented under this shared controller, which is why OnDestroy clears its
        // children.
        _popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

        // The five prefab loads run one after another, each awaited before the next starts, so
        // every asset is assigned before readData builds any bar or popup.
        ResourceRequest aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return aRequestPopupCommondDG;

        ResourceRequest aRequestPopupBuyFoodstaffCtrlDetail = Resources.LoadAsync<GameObject>(ResourcePath.useritems._sellFoodstaffDetail);
        yield return aRequestPopupBuyFoodstaffCtrlDetail;

        ResourceRequest aRequestPopupUpperLimitReleaseCtrlDetail = Resources.LoadAsync<GameObject>(ResourcePath.useritems._upperLimitReleaseDetail);
        yield return aRequestPopupUpperLimitReleaseCtrlDetail;

        ResourceRequest aRequestStoreDetail = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
        yield return aRequestStoreDetail;

        ResourceRequest aBarRequest = Resources.LoadAsync<GameObject>(ResourcePath.useritems._btnBarItem);
        yield return aBarRequest;

        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
        m_SellFoodStaffDetail = aRequestPopupBuyFoodstaffCtrlDetail.asset as GameObject;
        m_UpperLimitReleaseDetail = aRequestPopupUpperLimitReleaseCtrlDetail.asset as GameObject;
        m_StoreDetail = aRequestStoreDetail.asset as GameObject;
        m_ResBar = aBarRequest.asset as GameObject;
        // The boost tab's container is the default visible one.
        m_SaveBoxContentObject = _contentsObjects[0];

        if (_sceneChangeFlag)
        {
            aType = 1;
            // Also resets the static flag, so the next entry opens on the first tab again.
            backButtonNextSceneChange();
        }

        // Tabs and toggle sounds are set up only after the user and item data have arrived.
        yield return StartCoroutine(readData(aType));

        setFirstButtonSESound();
    }

    /// <summary>
    /// Adds a sound component to each tab toggle and plays it whenever that toggle's value changes.
    /// It runs after setTab, so the toggle switched on during loading makes no sound.
    /// </summary>
    private void setFirstButtonSESound()
    {
        foreach (Toggle ibutton in _itemTypeTgls)
        {
            PlaySoundEffectEvent iEffect = ibutton.gameObject.AddComponent<PlaySoundEffectEvent>();
            iEffect._seName = ResourcePath.audio._se._buttonOK;
            ibutton.onValueChanged.AddListener((x) =>
            {
                iEffect.play();
            });
        }
    }

    private void backButtonNextSceneChange()
    {
        _backScene = SCENENAME;
        _sceneChangeFlag = false;
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    private IEnumerator readData(int iType)
    {
        // The coroutine is yielded directly, so its final Current holds the fetched user.
        IEnumerator aIterator = new UserDataCtrl().getUserInfoAsync(m_UserId);
        yield return aIterator;

        TUserVEntity aUser = aIterator.Current as TUserVEntity;

        // Paid and free currency are summed; for example, 120 paid plus 30 free gives 150.
        m_UserMoney = aUser.money + aUser.money_free;

        // Each load calls laodApiFinishedCoroutine, which updates the rates and the storage
        // counter, before the next load starts.
        yield return m_ItemListDataCtrl.loadAsyc<TUserItemBoostVEntity>(m_UserId, (int)GetApiType.CONVENIENTITEM, laodApiFinishedCoroutine);
        yield return m_ItemListDataCtrl.loadAsyc<TUserIngredientsVEntity>(m_UserId, (int)GetApiType.FOODSTUFF, laodApiFinishedCoroutine);
        yield return m_ItemListDataCtrl.loadAsyc<TUserItemVEntity>(m_UserId, (int)GetApiType.TICKET, laodApiFinishedCoroutine);

        // The lists are read only after all three loads have finished, and any of them may be
        // null.
        m_BoostItemDataList = m_ItemListDataCtrl.getBoostItemList();
        m_IngredientsDataList = m_ItemListDataCtrl.getIngredientsList();
        m_TicketDataList = m_ItemListDataCtrl.getItemList();

        setTab(iType);
    }

    /// <summary>
    /// A sell sends the chosen item code and the quantity read from the sell detail; an expansion
    /// sends an empty code and zero quantity. The branch is chosen by the shared flag, and callers
    /// pass that same flag as iSellOrExpansion so the two agree.
    /// </summary>
    private IEnumerator saveData(string iItemCd, bool iSellOrExpansion)
    {
        if (m_SellOrUpperLimitReleaseFlag)
        {
            yield return m_ItemListDataCtrl.saveAsyc(m_UserId, iSellOrExpansion, iItemCd, m_SellFoodstaffCtrl.getFoodstaffNum(), saveApiFinishedCoroutine);
        }
        else
        {
            yield return m_ItemListDataCtrl.saveAsyc(m_UserId, iSellOrExpansion, string.Empty, 0, saveApiFinishedCoroutine);
        }
    }

    /// <summary>
    /// The values double as tab indices into the serialized arrays and as the load API type.
    /// </summary>
    private enum GetApiType
    {
        CONVENIENTITEM, FOODSTUFF, TICKET
    };

    /// <summary>
    /// Builds one bar per entry of the chosen list under that tab's container. Only ingredient bars
    /// get their sell button wired to the sell popup. The method only adds bars, which is why
    /// saveApiFinishedCoroutine calls deleteContent first.
    /// </summary>
    private void createTab(int iTabType)
    {
        DeepCopy.BaseCopy.Items aItemList = new DeepCopy.BaseCopy.Items();
        // Passing the item as a parameter gives each listener its own value; capturing aItemList
        // directly would make every button see the last one assigned.
        System.Action<Button, DeepCopy.BaseCopy.Items> createSellStaffCtrlPopup = (Button button, DeepCopy.BaseCopy.Items iList) =>
        {
            button.onClick.AddListener(() =>
            {
                createSellFoodStaffPopup(iList);
            });
        };

        switch (iTabType)
        {
            case (int)GetApiType.CONVENIENTITEM:
                if (m_BoostItemDataList != null)
                {
                    foreach (TUserItemBoostVEntity iTData in m_BoostItemDataList)
                    {
                        aItemList = DeepCopy.BaseCopy.ItemListCopy(m_UserId, iTData.item_cd, iTData.item_name, iTData.item_description, iTData.item_num);
                        GameObject aObject = createPrefab(_contentsObjects[iTabType], m_ResBar);
                        UserItemBarCtrl aUserItemBarCtrl = aObject.GetComponent<UserItemBarCtrl>();
                        aUserItemBarCtrl.createContentDetails(aObject, aItemList, iTabType);
                    }
                }
                else
                {
                    _textNotItem[0].gameObject.SetActive(true);
                }
                break;
            case (int)GetApiType.FOODSTUFF:
                if (m_IngredientsDataList != null)
                {
                    foreach (TUserIngredientsVEntity iIData in m_IngredientsDataList)
                    {
                        aItemList = DeepCopy.BaseCopy.ItemListCopy(m_UserId, iIData.ingredient_cd, iIData.ingredient_name, iIData.ingredient_description, iIData.ingredient_num);
                        GameObject aObject = createPrefab(_contentsObjects[iTabType], m_ResBar);
                        UserItemBarCtrl aUserItemBarCtrl = aObject.GetComponent<UserItemBarCtrl>();
                        aUserItemBarCtrl.createContentDetails(aObject, aItemList, iTabType);
                        createSellStaffCtrlPopup(aUserItemBarCtrl._buttonSell, aItemList);
                    }
                }
                else
                {
                    _textNotItem[1].gameObject.SetActive(true);
                }
                break;
            case (int)GetApiType.TICKET:
                if (m_TicketDataList != null)
                {
                    foreach (TUserItemVEntity iMData in m_TicketDataList)
                    {
                        aItemList = DeepCopy.BaseCopy.ItemListCopy(m_UserId, iMData.item_cd, iMData.item_name, iMData.item_description, iMData.item_num);
                        GameObject aObject = createPrefab(_contentsObjects[iTabType], m_ResBar);
                        UserItemBarCtrl aUserItemBarCtrl = aObject.GetComponent<UserItemBarCtrl>();
                        aUserItemBarCtrl.createContentDetails(aObject, aItemList, iTabType);
                    }
                }
                else
                {
                    _textNotItem[2].gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// SetParent keeps the world position by default, so local position and scale are reset
    /// afterwards to place the bar at the container's origin at normal size.
    /// </summary>
    public GameObject createPrefab(GameObject iParentObject, GameObject iPrefabObject)
    {
        GameObject aObject = Instantiate(iPrefabObject);
        aObject.gameObject.transform.SetParent(iParentObject.transform);
        aObject.gameObject.transform.localPosition = Vector3.zero;
        aObject.gameObject.transform.localScale = Vector3.one;
        return aObject;
    }

    /// <summary>
    /// Destroys any earlier sell popup and builds a new one from the shared dialog prefab with the
    /// sell detail inside. OK sells through onClickBtnModal, and cancel only closes the popup.
    /// </summary>
    private void createSellFoodStaffPopup(DeepCopy.BaseCopy.Items iList)
    {
        if (m_SellFoodStaffPopup != null)
        {
            Destroy(m_SellFoodStaffPopup.gameObject);
        }
        m_SellFoodStaffPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_SellFoodStaffPopup.name = "SellFoodstaffDetailParent";

        m_SellFoodStaffPopup.setPrefab(m_SellFoodStaffDetail);
        GameObject aObject = m_SellFoodStaffPopup.getPrefab();
        m_SellFoodstaffCtrl = aObject.GetComponent<SellFoodstaffCtrl>();

        _popupCtrl.setParent(m_SellFoodStaffPopup.transform);

        m_SellFoodStaffPopup.setTitle(iList.item_name);
        m_SellFoodStaffPopup.setPanel(new Vector2(-160f, 1100f));
        m_SellFoodStaffPopup.setMessage(new Vector2(0, 30), new Vector2(-080f, -320));
        m_SellFoodStaffPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_SellFoodStaffPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_SellFoodStaffPopup.setMessageType(PopupBase.MessageType.Simple);
        m_SellFoodStaffPopup.setMessageArea(false);
        m_SellFoodStaffPopup.setMessageTxt(false);

        m_SellFoodStaffPopup.setCansel(true);
        m_SellFoodStaffPopup.setOnCanselEvent(() =>
        {
            m_SellFoodStaffPopup.close();
        });

        m_SellFoodStaffPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_SellFoodStaffPopup.setOKButtonText("売却", false);
        m_SellFoodStaffPopup.setOnOKEvent(() => { onClickBtnModal(iList.item_cd); });

        // The detail control receives the OK button and the coin rate; saveData later reads the
        // chosen quantity back from it.
        m_SellFoodstaffCtrl.initializeSetting(m_SellFoodStaffPopup._btnOK, iList, m_SellIngredientsToCoin);

        m_SellFoodStaffPopup.open();
    }

    /// <summary>
    /// Call type 0 asks the player to confirm an expansion (OK starts the save), 1 reports a
    /// finished expansion (OK closes), and 2 reports too little currency (OK opens the store). Any
    /// other value leaves the delegate null and the button text empty.
    /// </summary>
    private void createUpperLimitReleasePopup(int iCallType)
    {
        string aButtonText = string.Empty;
        int aPopUpType = 0;

        if (m_PopUpDelegate != null)
        {
            m_PopUpDelegate = null;
        }

        switch (iCallType)
        {
            case 0:
                aButtonText = "OK";
                aPopUpType = 1;
                m_PopUpDelegate = new ActionPopUpDelegate(onClickBtnToUpperLimitRelease);
                break;
            case 1:
                aButtonText = "OK";
                aPopUpType = 0;
                m_PopUpDelegate = new ActionPopUpDelegate(onClickBtnToUpperLimitReleaseFinish);
                break;
            case 2:
                aButtonText = "ぐでたまゴールド購入";
                aPopUpType = 0;
                m_PopUpDelegate = new ActionPopUpDelegate(OnStorePopup);
                break;
            default:
                break;
        }

        if (m_UpperLimitReleasePopup != null)
        {
            Destroy(m_UpperLimitReleasePopup.gameObject);
        }
        m_UpperLimitReleasePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UpperLimitReleasePopup.name = "UpperLimitReleaseDetailParent";
        m_UpperLimitReleasePopup.setPrefab(m_UpperLimitReleaseDetail);
        GameObject aObject = m_UpperLimitReleasePopup.getPrefab();
        m_UpperLimitReleaseCtrl = aObject.GetComponent<UpperLimitReleaseCtrl>();
        _popupCtrl.setParent(m_UpperLimitReleasePopup.transform);

        m_UpperLimitReleasePopup.setTitle("食材庫拡張");
        m_UpperLimitReleasePopup.setPanel(new Vector2(-160f, 1200f));
        m_UpperLimitReleasePopup.setMessage(new Vector2(0, 30), new Vector2(-080f, -320));
        m_UpperLimitReleasePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UpperLimitReleasePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UpperLimitReleasePopup.setMessageType(PopupBase.MessageType.Simple);
        m_UpperLimitReleasePopup.setMessageArea(false);
        m_UpperLimitReleasePopup.setMessageTxt(false);

        m_UpperLimitReleasePopup.setCansel(true);
        m_UpperLimitReleasePopup.setOnCanselEvent(() =>
        {
            m_UpperLimitReleasePopup.close();
        });

        m_UpperLimitReleasePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UpperLimitReleasePopup.setOKButtonText(aButtonText, false);
        // m_PopUpDelegate is read when OK is pressed, not when the popup is built.
        m_UpperLimitReleasePopup.setOnOKEvent(() => { m_PopUpDelegate(aPopUpType); });

        // The detail shows its content according to the call type, the amount added per expansion
        // and the expansion cost.
        m_UpperLimitReleaseCtrl.initializeSetting(iCallType, AppDefine.instance._nums._ingredientsLimitExpandAmount, m_ExtBoxMoney);

        m_UpperLimitReleasePopup.open();
    }

    /// <summary>
    /// Builds the store popup only on its first call; later calls skip to reopening it. Each of its
    /// two buttons raises the click wall and loads a legal-notice web view, whose result goes to
    /// finishWebViewAPI.
    /// </summary>
    public void OnStorePopup(int value)
    {
        if (m_StorePopup == null)
        {
            string aTitle = "ぐでたまゴールド購入";

            m_StorePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
            m_StorePopup.name = "StoreDetail";

            m_StorePopup.setPrefab(m_StoreDetail);
            GameObject aObject = m_StorePopup.getPrefab();
            m_StorePopupCtrl = aObject.GetComponent<StorePopupCtrl>();

            _popupCtrl.setParent(m_StorePopup.transform);

            m_StorePopup.setTitle(aTitle);
            m_StorePopup.setPanel(new Vector2(-160f, 1400f));
            m_StorePopup.setMessage(new Vector2(0, 30), new Vector2(-080f, -320));
            m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
            m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
            m_StorePopup.setMessageType(PopupBase.MessageType.Simple);
            m_StorePopup.setMessageArea(false);
            m_StorePopup.setMessageTxt(false);

            m_StorePopup.setCansel(true);
            m_StorePopup.setOnCanselEvent(() =>
            {
                m_StorePopup.close();
            });


            m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
            m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
            m_StorePopup.setOnAcceptEvent(() =>
            {
                // The click wall blocks input while the web view data loads.
                SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
                StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(
                    new UserDataCtrl().getUser().user_id
                    , WebViewDataCtrl.Instance.getUrl(0)
                    , (int)AppDefine.InquiryWebviewType.COMMERCIAL_TRANSACTION
                    , false
                    , finishWebViewAPI));
            });

            // Only the reject button's existing sound component is retargeted, so the prefab must
            // already carry one.
            PlaySoundEffectEvent iEffect = m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>();
            iEffect._seName = ResourcePath.audio._se._buttonOK;
            m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
            m_StorePopup.setOnRejectEvent(() =>
            {
                SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
                StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(
                    new UserDataCtrl().getUser().user_id
                    , WebViewDataCtrl.Instance.getUrl(1)
                    , (int)AppDefine.InquiryWebviewType.PAYED_NOTATION
                    , false
                    , finishWebViewAPI));

            });
        }

        m_StorePopup.open();
        m_StorePopupCtrl.open();
        m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
    }

    /// <summary>
    /// true shows the sell-completed message, and false shows the message that no more expansion is
    /// possible. The popup uses no inner prefab, only a title and text.
    /// </summary>
    private void createResaultPopup(bool iSellOrRelease)
    {
        string aTitle = string.Empty;
        string aText = string.Empty;


        if (iSellOrRelease)
        {
            aTitle = "売却完了";
            aText = "食材の売却が完了しました。";
        }
        else
        {
            aTitle = "食材庫拡張";
            aText = "これ以上拡張できません。";
        }

        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }
        m_ResultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "SellDetailParent";
        _popupCtrl.setParent(m_ResultPopup.transform);

        m_ResultPopup.setPanel(new Vector2(-160f, 700f));
        m_ResultPopup.setMessage(new Vector2(0, 10), new Vector2(-100f, -380));
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setTitle(aTitle);
        m_ResultPopup.setMessage(aText);
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);
        m_ResultPopup.open();

        m_ResultPopup.setOnCanselEvent(() =>
        {
            m_ResultPopup.close();
        });

        m_ResultPopup.setOKButtonText("OK", false);
        m_ResultPopup.setOnOKEvent(() =>
        {
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// Runs after each of the three loads with the latest coin rate, remaining expansions and cost.
    /// It rewrites the counter as total ingredients over the user's box limit, e.g. 37/50, or 0
    /// over the limit when there is no ingredient list.
    /// </summary>
    public void laodApiFinishedCoroutine(int iIngredientsToCoin, int iExtBoxUpNum, int iExtBoxMoney)
    {
        m_ExtBoxUpNum = iExtBoxUpNum;
        m_ExtBoxMoney = iExtBoxMoney;
        m_SellIngredientsToCoin = iIngredientsToCoin;

        m_IngredientsDataList = m_ItemListDataCtrl.getIngredientsList();
        if (m_IngredientsDataList != null)
        {
            _ingredientsBoxMax.text = m_ItemListDataCtrl.getIngredientsTotalNumber() + "/" + new UserDataCtrl().getUser().item_box_limit_num;
        }
        else
        {
            _ingredientsBoxMax.text = 0 + "/" + new UserDataCtrl().getUser().item_box_limit_num;
        }
    }

    /// <summary>
    /// After a sell, it stores the new values, shows completion and rebuilds the ingredient tab.
    /// After an expansion, the return code picks the popup: 0 is success (new count and cost are
    /// stored, then the finish popup), 1 prompts the store, and 2 shows the limit result. The
    /// counter is refreshed in every case.
    /// </summary>
    public void saveApiFinishedCoroutine(int iReturnCd, int iIngredientsToCoin, int iExtBoxUpNum, int iExtBoxMoney)
    {
        if (m_SellOrUpperLimitReleaseFlag)
        {
            m_ExtBoxUpNum = iExtBoxUpNum;
            m_ExtBoxMoney = iExtBoxMoney;
            m_SellIngredientsToCoin = iIngredientsToCoin;
            createResaultPopup(true);
            // The old bars must be removed before createTab, because createTab only adds bars.
            deleteContent();
            m_IngredientsDataList = m_ItemListDataCtrl.getIngredientsList();
            createTab((int)GetApiType.FOODSTUFF);
        }
        else
        {
            switch (iReturnCd)
            {
                case 0:
                    m_ExtBoxUpNum = iExtBoxUpNum;
                    m_ExtBoxMoney = iExtBoxMoney;
                    createUpperLimitReleasePopup(1);
                    break;
                case 1:
                    createUpperLimitReleasePopup(2);
                    break;
                case 2:
                    createResaultPopup(false);
                    break;
                default:
                    break;
            }
        }

        if (m_IngredientsDataList != null)
        {
            _ingredientsBoxMax.text = m_ItemListDataCtrl.getIngredientsTotalNumber() + "/" + new UserDataCtrl().getUser().item_box_limit_num;
        }
        else
        {
            _ingredientsBoxMax.text = 0 + "/" + new UserDataCtrl().getUser().item_box_limit_num;
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the loop still visits every child.
    /// Afterwards the reference points at the ingredient container, which is the tab a sell refresh
    /// rebuilds.
    /// </summary>
    private void deleteContent()
    {
        if (m_SaveBoxContentObject != null)
        {
            foreach (Transform transform in m_SaveBoxContentObject.transform)
            {
                UnityEngine.Object.Destroy(transform.gameObject);
            }
            m_SaveBoxContentObject = null;
            m_SaveBoxContentObject = _contentsObjects[1];
        }
    }

    /// <summary>
    /// Sets up the first tab: activates its panel, records it as current, marks it built and
    /// creates its bars. The index is recorded before the toggle is switched on, so a changeTab
    /// call for the same index returns at once.
    /// </summary>
    public void setTab(int iTabType)
    {
        _contentParentsObjects[iTabType].gameObject.SetActive(true);
        m_SaveParentObjectType = iTabType;
        m_SaveType = iTabType;
        m_SaveBoxContentObject = _contentsObjects[iTabType];
        m_OpenFlags[iTabType] = true;
        _itemTypeTgls[iTabType].isOn = true;
        createTab(iTabType);
    }

    /// <summary>
    /// Hides the old panel and container, shows the new ones and builds bars only on the tab's
    /// first visit.
    /// </summary>
    public void changeTab(int iTabType)
    {
        if (m_SaveType == iTabType)
        {
            return;
        }

        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", string.Empty);

        _contentParentsObjects[m_SaveParentObjectType].gameObject.SetActive(false);
        _contentParentsObjects[iTabType].gameObject.SetActive(true);
        m_SaveParentObjectType = iTabType;
        m_SaveType = iTabType;
        m_SaveBoxContentObject.gameObject.SetActive(false);
        m_SaveBoxContentObject = _contentsObjects[iTabType];
        m_SaveBoxContentObject.gameObject.SetActive(true);

        if (!m_OpenFlags[iTabType])
        {
            m_OpenFlags[iTabType] = true;
            createTab(iTabType);
        }
    }

    private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
    {
        // openStorePopup is handed to the store control as the callback that brings the store
        // popup back.
        m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
    }

    public void openStorePopup()
    {
        OnStorePopup(0);
        m_StorePopup.open();
    }

    /// <summary>
    /// Re-reads currency from the cached user, then chooses what to show. With no expansions left,
    /// it shows the limit result. When the cost exceeds the currency held (e.g. 100 needed with 80
    /// held), it opens type 2. Otherwise it opens the type 0 confirmation.
    /// </summary>
    public void onClickBtnToUpperLimitReleaseDetail()
    {
        int aPopUpType = 0;
        TUserVEntity aUser = new UserDataCtrl().getUser();
        m_UserMoney = aUser.money + aUser.money_free;

        if (m_ExtBoxUpNum == 0)
        {
            createResaultPopup(false);
            return;
        }

        if (m_UserMoney < m_ExtBoxMoney)
        {
            aPopUpType = 2;
        }
        createUpperLimitReleasePopup(aPopUpType);
    }

    private void onClickBtnModal(string iItemCd)
    {
        // The flag is set before the coroutine starts, so saveData and its callback both take the
        // sell branch.
        m_SellOrUpperLimitReleaseFlag = true;
        StartCoroutine(saveData(iItemCd, m_SellOrUpperLimitReleaseFlag));
    }

    public delegate void ActionPopUpDelegate(int iValue);

    /// <summary>
    /// Closes the confirmation and sends the expansion with the flag cleared;
    /// saveApiFinishedCoroutine then shows the outcome.
    /// </summary>
    public void onClickBtnToUpperLimitRelease(int iValue)
    {
        m_UpperLimitReleasePopup.close();
        m_SellOrUpperLimitReleaseFlag = false;
        StartCoroutine(saveData(null, m_SellOrUpperLimitReleaseFlag));
    }

    public void onClickBtnToUpperLimitReleaseFinish(int iValue)
    {
        m_UpperLimitReleasePopup.close();
    }

    public void onClickBtnToAccounting(int iValue)
    {
        m_UpperLimitReleasePopup.close();
    }

    public void onClickBtnToUserItemDetail()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc73UserItemDetail")._index);
    }

    /// <summary>
    /// Popups were parented under the shared popup controller rather than this scene, so every
    /// child of that controller is destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        foreach (Transform transform in _popupCtrl.transform)
        {
            UnityEngine.Object.Destroy(transform.gameObject);
        }
    }
}
