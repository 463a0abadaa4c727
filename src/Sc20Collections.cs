/*
 * Drives the collection screen. onInitialize loads collection data through UserAvatarDataCtrl,
 * adds a UserAvatarCtrl to a host object and waits for its resources, then loads the popup, detail
 * and recipe-button prefabs. Four toggles, indexed by EntryType, each show their own tab object
 * and ask UserAvatarCtrl to build that tab's list. They use the data list, button pool and parent
 * this class keeps for the tab; setDataList fills the data lists by tab name. The starting tab
 * comes from RecipeData.Instance.recipeType, which is cleared once it has been read. Tapping an
 * item opens a how-to-obtain popup, and owned items also load their cooking recipe buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BR;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 図鑑シーンクラス
/// 図鑑UI操作、UserAvatarCtrl.csで作成したボタンUIの親オブジェクト保持、
/// 合成レシピ情報のロードを行う
/// - I/O -
/// # Input
///  - @param entryType
///    シーン遷移するときにタブを開いた状態にできる変数
///  - @param checkFooter
///    フッターボタンの有効/無効
///  - @param m_entryObject
///    各カテゴリタブのオブジェクト保持変数
///  - @param m_UAparent
///    各UIボタンの親オブジェクト保持変数
///  - @param m_UASLparent
///    各UIボタンの親オブジェクト保持変数
///  - @param AssetBundle
///    以下のファイルへのパス
///    - 素材集.prefab
///    - 素材集ポップアップ_表示スクリプト有.prefab
///    - 合成レシピパネル.prefab
///  - @param m_ResPopup
///    ポップアップ作る用プレハブ(Popup_DG2)
///  - @param m_ResColDetail
///    アイテム詳細プレハブ(素材集ポップアップ_表示スクリプト有)
///  - @param m_ResBtnRecipe
///    調理レシピ
///  - @param m_ColDetailPopup
///    アイテム詳細ポップアップスクリプト
///  - @param m_ColDetailCtrl
///    アイテム詳細プレハブ用のスクリプト
///  - @param _gameObject
///    UserAvatarCtrl.csをアタッチするオブジェクト
///  - @param m_avaterCtrl
///    アバター作成用スクリプト(UserAvatarCtrl.cs)
/// </summary>
public class Sc20Collections : SceneBase
{
    #region Serialize fields

    #region Header_CTRL
    /// <summary>
    /// 素材集カテゴリタブ種別
    /// </summary>
    [Space]
    public EntryType _entryType;
    #endregion

    #region Header_CTRL
    /// <summary>
    /// ヘッダースクリプトを触るかどうか
    /// </summary>
    [Header("HeaderCtrl")]
    public bool checkFooter;
    #endregion

    #region Resource_Path    
    /// <summary>
    /// Set in onInitialize. createColPopup needs m_ResPopup and m_ResColDetail, and setRecipeBtn
    /// passes m_ResBtnRecipe on as the template for each recipe button.
    /// </summary>
    private GameObject m_ResPopup = null;
    private GameObject m_ResColDetail = null;
    private GameObject m_ResBtnRecipe = null;
    #endregion

    #region Prefab_Ctrl
    /// <summary>
    /// Hold the detail popup currently shown and its content controller; each createColPopup call
    /// replaces both.
    /// </summary>
    private CommonDGPopupCtrl m_ColDetailPopup = null;
    private ColDetailCtrl m_ColDetailCtrl = null;
    private Coroutine m_RecipeBtnCoroutine = null;
    #endregion

    #region UserAvaterCtrl
    /// <summary>
    /// ユーザーアバターコントロールをアタッチするオブジェクト
    /// </summary>
    [Header("UserAvaterCtrl")]
    [SerializeField]
    GameObject _gameObject = null;
    /// <summary>
    /// Added at runtime by loadAvaterDataAsync. The tab handlers and setRecipeBtn call into it, so
    /// they rely on onInitialize having finished.
    /// </summary>
    UserAvatarCtrl m_avaterCtrl = null;
    /// <summary>
    /// アバターデータ作成/呼び出し
    /// </summary>
    UserAvatarDataCtrl m_avatarDataCtrl = null;
    #endregion

    #region DataList Avater
    /// <summary>
    /// No.表示のヘッダーパネルの子オブジェクト
    /// </summary>
    [Header("No")]
    public Transform m_UAparent;

    /// <summary>
    /// 合成表示のヘッダーパネルの子オブジェクト
    /// </summary>
    [Header("Recipe")]
    [SerializeField]
    private List<TUserAvatarListVEntity> m_UAREDataList = null;
    /// <summary>
    /// Passed to UserAvatarCtrl.loadAvaterData together with this tab's data list and parent.
    /// </summary>
    private List<GameObject> m_UAREButtonPool = null;
    public Transform m_UAREparent = null;

    /// <summary>
    /// スキル表示のヘッダーパネルの子オブジェクト
    /// </summary>
    [Header("Skill")]
    [SerializeField]
    private List<TUserAvatarListVEntity> m_UASLDataList = null;
    private List<GameObject> m_UASLButtonPool = null;
    public Transform m_UASLparent = null;

    /// <summary>
    /// イベント表示のヘッダーパネルの子オブジェクト
    /// </summary>
    [Header("Event")]
    [SerializeField]
    private List<TUserAvatarListVEntity> m_UAETDataList = null;
    private List<GameObject> m_UAETButtonPool = null;
    public Transform m_UAETparent = null;

    /// <summary>
    /// Indexed by (int)EntryType, so the inspector order must be ID, Recipe, Skill, Event.
    /// </summary>
    [Header("Toggle")]
    public Toggle[] m_UAToggle;

    #endregion

    /// <summary>
    /// レシピリスト
    /// </summary>
    private List<MAvatarRecipeListVEntity> m_RecipeBtnList = null;

    /// <summary>
    /// 素材集の各カテゴリタブのオブジェクト保持変数
    /// </summary>
    public GameObject[] m_entryObject = new GameObject[4];

    /// <summary>
    /// 素材集カテゴリタブ名
    /// </summary>
    public enum EntryType
    {
        /// <summary>
        /// The enum values double as indices into m_UAToggle and m_entryObject. Their names, via
        /// ToString, are the same strings matched in onInitialize and setDataList.
        /// </summary>
        ID,
        Recipe,
        Skill,
        Event,
    };

    /// <summary>
    /// Scrollバー変数
    /// </summary>
    [Header("Scrollerbar")]
    [SerializeField]
    private Transform m_scrollerbar = null;

    /// <summary>
    /// 完成度テキスト
    /// </summary>
    [Header("CompletionRate")]
    [SerializeField]
    private Text m_CRTxt;

    #endregion Serialize fields


    /// <summary>
    /// ポップアップマネージャ
    /// </summary>
    private PopupCtrl m_popupCtrl { get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }

    /// <summary>
    /// Awakeに他のクラスの初期化処理が行われているのでオーバーライドして先に初期化を完了させておく
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// リソースロード
    /// </summary>
    /// <returns></returns>
    protected override IEnumerator onInitialize()
    {
        // アバターデータ作成/呼び出し
        m_avatarDataCtrl = UserAvatarDataCtrl.Instance;
        // Collection data must finish loading before the lists are cleared and before
        // UserAvatarCtrl is created below.
        yield return m_avatarDataCtrl.loadCollectionAsyc();
        // The serialized tab lists are cleared so that each stays null until setDataList supplies
        // it.
        initDataList();

        // アバターデータ生成
        yield return StartCoroutine(loadAvaterDataAsync());

        // 素材集_表示スクリプト有_ポップアップを取得
        var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        m_ResPopup = request.asset as GameObject;

        // Detail-popup content prefab, instantiated into the popup through setPrefab in
        // createColPopup.
        request = Resources.LoadAsync<GameObject>(ResourcePath.collections._colDetail);
        yield return request;
        m_ResColDetail = request.asset as GameObject;

        // Template for one recipe button, handed to ColDetailCtrl.createButton.
        request = Resources.LoadAsync<GameObject>(ResourcePath.collections._recipeButton);
        yield return request;
        m_ResBtnRecipe = request.asset as GameObject;
        
        // The listeners are registered before isOn is set below, so turning on the starting toggle
        // fires its handler and loads that tab's list. If the toggle is already on, no change
        // event fires, which is why setGameObject is also called directly.
        m_UAToggle[(int)EntryType.ID].onValueChanged.AddListener(onClickBtnToID);
        m_UAToggle[(int)EntryType.Recipe].onValueChanged.AddListener(onClickBtnToRecipe);
        m_UAToggle[(int)EntryType.Skill].onValueChanged.AddListener(onClickBtnToSkill);
        m_UAToggle[(int)EntryType.Event].onValueChanged.AddListener(onClickBtnToEvent);

        // A null or unknown value falls through to the ID tab, so entering the scene without a
        // requested tab always opens ID.
        switch (RecipeData.Instance.recipeType)
        {
            case "ID":
                m_UAToggle[(int)EntryType.ID].isOn = true;
                setGameObject(EntryType.ID, true);
                break;
            case "Recipe":
                m_UAToggle[(int)EntryType.Recipe].isOn = true;
                setGameObject(EntryType.Recipe, true);
                break;
            case "Skill":
                m_UAToggle[(int)EntryType.Skill].isOn = true;
                setGameObject(EntryType.Skill, true);
                break;
            case "Event":
                m_UAToggle[(int)EntryType.Event].isOn = true;
                setGameObject(EntryType.Event, true);
                break;
            default:
                m_UAToggle[(int)EntryType.ID].isOn = true;
                setGameObject(EntryType.ID, true);
                break;
        }
        // Cleared so that a later entry without an explicit request starts on ID again.
        RecipeData.Instance.recipeType = null;

        SceneCtrl.GetInstance()._sharedUI.setEnable(true);
        // Sound listeners are added only after the starting toggle is set, so that first selection
        // plays no sound.
        yield return setButtonSE();
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    /// <summary>
    /// 各ボタンに音付与
    /// </summary>
    /// <returns></returns>
    IEnumerator setButtonSE()
    {
        for (int i = 0; i < m_UAToggle.Length; i++)
        {
            PlaySoundEffectEvent playSoundEffect = m_UAToggle[i].GetComponent<PlaySoundEffectEvent>();
            // The lambda ignores the new value, so both switching on and switching off play the
            // effect. playSoundEffect is declared inside the loop, so each toggle plays its own
            // component.
            m_UAToggle[i].onValueChanged.AddListener(x => playSoundEffect.play());
        }
        yield return null;
    }

    /// <summary>
    /// ポップアップ削除
    /// </summary>
    private void deletePopup()
    {
        // Runs just after a scene change is requested, clearing the popups held by the shared
        // popup manager.
        m_popupCtrl.deleteList();
    }

    /// <summary>
    /// 使えない変数にnull入れるだけ
    /// </summary>
    private void initDataList()
    {
        m_UAREDataList = null;
        m_UASLDataList = null;
        m_UAETDataList = null;
    }

    /// <summary>
    /// カテゴリタブのアクティブ切り替え
    /// </summary>
    /// <param name="_entry"></param>
    /// <param name="ibool"></param>
    private void setGameObject(EntryType _entry, bool ibool)
    {
        // カテゴリ種別の一覧
        Array enumArray = Enum.GetValues(typeof(EntryType));

        // Every tab object is hidden first, then only the requested one is set to ibool. For
        // example, setGameObject(Skill, true) leaves only index 2 active, while passing false
        // leaves all four hidden. m_entryObject needs at least one entry per enum value.
        for (int i = 0; i < enumArray.Length; i++)
        {
            // 各機能のアクティブ情報をすべて無効化
            m_entryObject[i].SetActive(false);
        }
        // 指定されたカテゴリのみ設定
        foreach (EntryType entry in enumArray)
        {
            if (_entry == entry)
            {
                m_entryObject[(int)entry].SetActive(ibool);
            }
        }
    }

    /// <summary>
    /// アイテム詳細表示ポップアップ作成
    /// </summary>
    /// <param name="iNo"></param>
    /// <param name="iImage"></param>
    /// <param name="ilock"></param>
    private void createColPopup(string iNo, Sprite iImage, bool ilock)
    {
        // The previous popup is destroyed before a new one is built, so only one detail popup
        // exists at a time.
        if (m_RecipeBtnCoroutine != null)
        {
            StopCoroutine(m_RecipeBtnCoroutine);
            m_RecipeBtnCoroutine = null;
        }
        if (m_ColDetailPopup != null)
        {
            Destroy(m_ColDetailPopup.gameObject);
        }
        else if (m_ColDetailCtrl != null)
        {
            Destroy(m_ColDetailCtrl.gameObject);
        }

        // ポップアップ作成
        //  ./_GO2/_Prefabs/1_Common/Popop/Others/Prefab/Popup_DG2.prefab
        m_ColDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
        m_ColDetailPopup.name = "ColDetailPopup";

        // ポップアップオブジェクトセット・オープン
        //  ./_GO2/_Prefabs/13_Collections/Prefabs/素材集ポップアップ_表示スクリプト有.prefab
        m_ColDetailPopup.setPrefab(m_ResColDetail);
        // After setPrefab, getPrefab returns the content instance inside the popup, which carries
        // ColDetailCtrl.
        var colDetail = m_ColDetailPopup.getPrefab();

        // アイテム詳細コントロール取得
        m_ColDetailCtrl = colDetail.GetComponent<ColDetailCtrl>();

        // ポップアップ演出
        m_popupCtrl.setParent(m_ColDetailPopup.transform);
        m_ColDetailPopup.setPanel(new Vector2(-160, 800));
        m_ColDetailPopup.setMessage(new Vector2(0, -25), new Vector2(-80, -230));
        m_ColDetailPopup.open();
        m_ColDetailPopup.setTitle("入手方法");

        // ポップアップコンポーネント部の処理
        m_ColDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_ColDetailPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
        m_ColDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
        m_ColDetailPopup.setCansel(true);
        // ポップアップ初期化処理
        m_ColDetailPopup.setMessageTxt(false);

        // A true ilock shows the item as possessed, with its number, image and recipe buttons;
        // false shows the not-possessed layout with no recipes.
        if (ilock)
        {
            // Runs in parallel with the opening, so the recipe buttons appear once their list has
            // loaded, after the popup is already visible.
            m_RecipeBtnCoroutine = StartCoroutine(setRecipeBtn(iNo, m_ColDetailCtrl));
            m_ColDetailCtrl.setRecipiType(ColDetailCtrl.RecipiType.Possession);
            m_ColDetailCtrl.SetPossession(iNo, iImage);
        }
        else
        {
            m_ColDetailCtrl.setRecipiType(ColDetailCtrl.RecipiType.NotPossession);
        }
        m_ColDetailCtrl.open();

        // Cancel only closes the popup; the object stays alive until the next createColPopup
        // destroys it.
        m_ColDetailPopup.setOnCanselEvent(() => { m_ColDetailPopup.close(); });
    }

    /// <summary>
    /// 調理レシピ作成ボタン・レシピボタンsetUp
    /// </summary>
    /// <param name="iNo"></param>
    /// <param name="iColDetailCtrl"></param>
    /// <returns></returns>
    IEnumerator setRecipeBtn(string iNo, ColDetailCtrl iColDetailCtrl)
    {
        // 表示レシピリストクリア
        if (m_RecipeBtnList != null) { m_RecipeBtnList.Clear(); }

        // iNo must be numeric, or int.Parse throws. Leading zeros are dropped and then re-padded,
        // so "12" or "0012" both become "AVT0012".
        int number = int.Parse(iNo);
        // AvatarID番号をstring型に変換
        // ヘッダー詰め
        string spriteTxt = string.Format("AVT{0:0000}", number);

        // As with the event maps, the iterator is yielded to completion and its final Current is
        // read as the result.
        var recipeListIterator = m_avaterCtrl.m_UserAvatarDataCtrl.loadBtnRecipeList(spriteTxt);
        yield return recipeListIterator;
        m_RecipeBtnList = recipeListIterator.Current as List<MAvatarRecipeListVEntity>;
        // Yielding an ordinary object just waits one frame before the buttons are created.
        yield return m_RecipeBtnList;

        // レシピからボタンの枚数分prefab作成
        m_RecipeBtnCoroutine = StartCoroutine(iColDetailCtrl.createButton(m_RecipeBtnList, m_ResBtnRecipe));
        yield return null;
    }

    /// <summary>
    /// ユーザーアバター情報ロード
    /// </summary>
    /// <returns></returns>
    IEnumerator loadAvaterDataAsync()
    {
        // The component is added and its resources loaded only once; later calls just wait one
        // frame.
        if (m_avaterCtrl == null)
        {
            m_avaterCtrl = _gameObject.AddComponent<UserAvatarCtrl>();
            yield return m_avaterCtrl.loadResource();
        }
        yield return null;
    }

    /// <summary>
    /// 各一覧の情報をリストに加え構築
    /// 各Toggleの適用リストをセット
    /// </summary>
    /// <param name="iEntryType"></param>
    /// <param name="iUADataList"></param>
    public void setDataList(string iEntryType, List<TUserAvatarListVEntity> iUADataList)
    {
        // Names that match no case, including "ID", are ignored; the ID tab builds under
        // m_UAparent instead of a stored list.
        switch (iEntryType)
        {
            case "Recipe":
                m_UAREDataList = iUADataList;
                break;
            case "Skill":
                m_UASLDataList = iUADataList;
                break;
            case "Event":
                m_UAETDataList = iUADataList;
                break;
        }
    }

    /// <summary>
    /// idトグルボタンの親オブジェクトGet
    /// </summary>
    /// <returns></returns>
    public Transform getIDparent()
    {
        return m_UAparent;
    }

    public Transform getScrollerbar()
    {
        return m_scrollerbar;
    }

    public void setCompletionRate(int iNum, int iMax)
    {
        // For example, 12 collected out of 150 shows "12 / 150".
        m_CRTxt.text = string.Format("{0} / {1}", iNum, iMax);
    }

    /// <summary>
    /// Returns only the direct children of m_UAparent, in hierarchy order; deeper descendants are
    /// not included.
    /// </summary>
    public List<GameObject> setChildObject()
    {
        int i = 0;
        List<GameObject> returnList = new List<GameObject>();

        foreach (Transform item in m_UAparent.transform)
        {
            // 各Toggleの子オブジェクト
            returnList.Add(item.gameObject);
            i++;
        }
        return returnList;
    }

    /// <summary>
    /// ソート並び順ID付与処理
    /// </summary>
    /// <param name="iDataList"></param>
    /// <returns></returns>
    IEnumerator setID(List<TUserAvatarListVEntity> iDataList)
    {
        for (int i = 0; i < iDataList.Count; i++)
        {
            // Overwrites each entry's id with its position, starting at 0, so a three-item list
            // gets 0, 1 and 2.
            iDataList[i].id = i;
        }
        yield return null;
    }

    /// <summary>
    /// 素材集詳細ボタンで号遷移_素材集詳細シーン
    /// </summary>
    public void onClickBtnToCollectionDetail()
    {
        // The scene change is requested first, then the shared popup list is cleared.
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc21CollectionDetail")._index);
        deletePopup();
    }

    /// <summary>
    /// 調理ボタンで号遷移
    /// </summary>
    public void onClickBtnToCocking()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
        deletePopup();
    }

    /// <summary>
    /// AvatarIdのListのボタンが押されたときのポップアップ作成＆呼び出し
    /// 図鑑が使用
    /// </summary>
    public void onClickBtnToColPopup(string iNo, Sprite iImage, bool ilock)
    {
        // createColPopup builds the popup and opens it.
        createColPopup(iNo, iImage, ilock);
        m_ColDetailPopup.open();
    }

    /// <summary>
    /// 各idページのカテゴリボタンイベント 
    /// </summary>
    public void onClickBtnToID(bool iIsOn)
    {
        // Toggle changes also report false for the tab being left; returning early means only the
        // newly selected tab does any work.
        if (iIsOn == false)
        {
            return;
        }
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", String.Empty);

        // With two or more touches the analytics log is still sent, but the tab object and its
        // list are not switched.
        if (Input.touchCount <= 1)
        {
            setGameObject(EntryType.ID, true);
            // The ID tab is built by loadID; the other tabs go through loadAvaterData with their
            // own list, pool and parent.
            StartCoroutine(m_avaterCtrl.loadID());
        }
    }

    public void onClickBtnToRecipe(bool iIsOn)
    {
        if (iIsOn == false)
        {
            return;
        }
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", String.Empty);

        if (Input.touchCount <= 1)
        {
            setGameObject(EntryType.Recipe, true);
            // EntryType.Recipe.ToString() yields "Recipe", the same key that setDataList used to
            // store m_UAREDataList.
            StartCoroutine(m_avaterCtrl.loadAvaterData(EntryType.Recipe.ToString(), m_UAREDataList, m_UAREButtonPool, m_UAREparent));
        }
    }

    public void onClickBtnToSkill(bool iIsOn)
    {
        if (iIsOn == false)
        {
            return;
        }
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", String.Empty);

        if (Input.touchCount <= 1)
        {
            setGameObject(EntryType.Skill, true);
            // Same flow as Recipe, using the Skill list, pool and parent.
            StartCoroutine(m_avaterCtrl.loadAvaterData(EntryType.Skill.ToString(), m_UASLDataList, m_UASLButtonPool, m_UASLparent));
        }
    }

    public void onClickBtnToEvent(bool iIsOn)
    {
        if (iIsOn == false)
        {
            return;
        }
        AppCtrl.sendAnalyticsLog("CATEGORY", "ACTION", String.Empty);

        if (Input.touchCount <= 1)
        {
            setGameObject(EntryType.Event, true);
            // Same flow as Recipe, using the Event list, pool and parent.
            StartCoroutine(m_avaterCtrl.loadAvaterData(EntryType.Event.ToString(), m_UAETDataList, m_UAETButtonPool, m_UAETparent));
        }
    }
}
