using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BR;
using UnityEngine.UI;

//==============================================================================
/// <summary>
/// Sc21CollectionDetail
/// </summary>
//==============================================================================
public class Sc21CollectionDetail : SceneBase {
  [Space]
  /// <summary> 表示リストタイプ </summary>
  public EntryType m_entryType = EntryType.ID;

  /// <summary>
  /// ユーザーアバターデータクラス
  /// </summary>
  [Header("UserAvatarDataCtrl")]
  private UserAvatarDataCtrl m_userAvaterDataCtrl;
  
  /// <summary> アバターCD </summary>
  [Header("AvatarCD")]
  private string m_avatarCD;

  /// <summary> アバタープレファブ </summary>
  [Header("AvaterPrefab")]
  [SerializeField]
  private GameObject m_avaterPrefab = null;

  [SerializeField]
  private TUserAvatarListVEntity m_UAData = null;
  [SerializeField]
  private List<TUserAvatarListVEntity> m_UADataList = null;

  /// <summary> AvatarDetail </summary>
  [Header("AvatarDetailCtrl")]
  [SerializeField]
  private AvatarDetailCtrl _avatarDetailCtrl;

  /// <summary> 連打防止用(ボタン押下) </summary>
  [Header("TapButton")]
  [SerializeField]
  private bool isPushReloadButton = false;
  /// <summary> リロードボタン制限時間(個人判断によるもの/以下として)  </summary>
  [SerializeField]
  private float m_WaitTime = 0;
  /// <summary> リロードボタン制限時間(個人判断によるもの/以上として) </summary>
  [SerializeField]
  private float m_CountTime;

  /// <summary> 戻るボタン </summary>
  [SerializeField]
  private Button m_LeftBtn = null;
  /// <summary> 進むボタン </summary>
  [SerializeField]
  private Button m_RightBtn = null;

  /// <summary> タップ管理 </summary>
  [SerializeField]
  private AvatarTapCtrl m_avatarTapCtrl = null;

  /// <summary> アバター毎の声を管理するクラス </summary>
  [Header("AvatarVoice")]
  [SerializeField]
  private AvatarVoiceCtrl _avatarVoiceCtrl = null;

  /// <summary>
  /// アバターがタップされた回数
  /// </summary>
  [SerializeField]
  private int m_avatarAnimTap = 0;

  #region Enum
  public enum EntryType {
    ID,
    Recipe,
    Skill,
    Event,
  }
  #endregion Enum

  /// <summary> ポップアップ制御クラス </summary>
  private PopupCtrl m_popupCtrl
  {
    get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; }
  }

  /// <summary> ヘッダー制御クラス </summary>
  private HeaderCtrl m_headerCtrl
  {
    get { return SceneCtrl.GetInstance()._sharedUI._headerCtrl; }
  }

  /// <summary> バック制御クラス </summary>
  private BackButtonCtrl m_backbuttonCtrl
  {
    get { return SceneCtrl.GetInstance()._sharedUI._backButtonCtrl; }
  }


  //==========================================================================
  /// <summary>
  /// Awake.
  /// </summary>
  //==========================================================================
  protected override void Awake()
  {
    // 当シーンに存在する自身をカスタムバックボタンプロパティ、ヘッダープロパティにバインド
    var tmp = FindObjectOfType<Sc21CollectionDetail>();
    if (tmp != null)
    {
      this.m_backbuttonCtrl.setCollectionDetail(tmp, this._avatarVoiceCtrl);
      this.m_headerCtrl.setCollectionDetail(tmp, this._avatarVoiceCtrl);
    }

    base.Awake();
  }

  //==========================================================================
  /// <summary>
  /// Start.
  /// </summary>
  //==========================================================================
  protected override void Start()
  {
    // 戻るボタンクリック時
    this.m_LeftBtn.onClick.AddListener(() => {
      // マルチタップ防止
      if (Input.touchCount <= 1)
      {
        this.onClickBtnToLeft();
      }
    });

    // 進むボタンクリック時
    this.m_RightBtn.onClick.AddListener(() => {
      // マルチタップ防止
      if (Input.touchCount <= 1)
      {
        this.onClickBtnToRight();
      }
    });
  }

  //==========================================================================
  /// <summary>
  /// onInitialize.
  /// </summary>
  //==========================================================================
  protected override IEnumerator onInitialize()
  {
    this.m_userAvaterDataCtrl = UserAvatarDataCtrl.Instance;
    yield return this.m_userAvaterDataCtrl.loadCollectionAsyc();

    StartCoroutine("setObject");
  }

  //==========================================================================
  /// <summary>
  /// onTerminate.
  /// </summary>
  //==========================================================================
  protected override IEnumerator onTerminate()
  {
    return base.onTerminate();
  }

  //--------------------------------------------------------------------
  /// <summary>
  /// Update.
  /// </summary>
  //--------------------------------------------------------------------
  private void Update()
  {
    if (this.isPushReloadButton == true)
    {
      this.m_WaitTime -= Time.deltaTime;
      if (m_WaitTime < 0)
      {
        this.isPushReloadButton = false;
      }
    }
  }

  /// <summary>
  /// EntryType set
  /// </summary>
  /// <param name="iEntryType"></param>
  private void setEntryType(String iEntryType)
  {
    this.m_entryType = (EntryType)Enum.Parse(typeof(EntryType), iEntryType);

  }


  private IEnumerator setObject()
  {
    this.m_UADataList = null;

    // 戻った時用に保存
    this.m_avaterPrefab = GameObject.Find("Avatar_ICON(Clone)").gameObject;
    yield return this.m_avaterPrefab;
    AvatarButtonCtrl avatarCtrl = this.m_avaterPrefab.GetComponent<AvatarButtonCtrl>();
    setEntryType(avatarCtrl.getEntryType());
    RecipeData.Instance.recipeType = this.m_entryType.ToString();

    yield return StartCoroutine("getMyAvaterData", this.m_entryType.ToString());

    this.m_UAData = this.m_userAvaterDataCtrl.getAvatarDetail(this.m_UADataList, avatarCtrl.getID());
    this.m_avatarCD = this.m_UAData.avatar_cd;

    yield return this._avatarVoiceCtrl.setAvatarVoice(this.m_avatarCD);

    yield return this._avatarDetailCtrl.setAvaterData(this.m_UAData.avatar_name,
                                                      this.m_UAData.avatar_num,
                                                      this.m_UAData.avatar_cd,
                                                      this.m_UAData.description,
                                                      this.m_UAData.skill_type,
                                                      this.m_UAData.collection_scale,
                                                      this.m_UAData.collection_angle,
                                                      this.m_UAData.collection_relative_x,
                                                      this.m_UAData.collection_relative_y,
                                                      this.m_UAData.read_flg.Equals("1"),
                                                      this.m_UAData.favorite_flg.Equals("1"),
                                                      this.m_UAData.my_avater_flg.Equals("1")
                                                      );


    if (!this.m_UAData.read_flg.Equals("1"))
    {
      setNewAvatarRead();
      this.m_UAData.read_flg = "1";
    }


    #if UNITY_EDITOR
    Debug.LogFormat("{0} , {1} , {2} , {3} , {4} , {5} , {6} , {7} , {8} , {9} , {10} , {11}"
                    , this.m_UAData.avatar_name
                    , this.m_UAData.avatar_num
                    , this.m_UAData.avatar_cd
                    , this.m_UAData.description
                    , this.m_UAData.skill_type
                    , this.m_UAData.collection_scale
                    , this.m_UAData.collection_angle
                    , this.m_UAData.collection_relative_x
                    , this.m_UAData.collection_relative_y
                    , this.m_UAData.read_flg.Equals("1")
                    , this.m_UAData.favorite_flg.Equals("1")
                    , this.m_UAData.my_avater_flg.Equals("1")
                   );
    #endif

    Destroy(this.m_avaterPrefab.gameObject);
    this.m_avaterPrefab = null;
    yield return null;
  }
  
  private IEnumerator getMyAvaterData(String iType)
  {
    EntryType iEntryType = (EntryType)Enum.Parse(typeof(EntryType), iType);
    yield return iEntryType;

    List<TUserAvatarListVEntity> iUADataList = new List<TUserAvatarListVEntity>();

    // 所持しているもの以外は取得しない
    iUADataList = this.m_userAvaterDataCtrl.getMyCollectionDetailList();

    if (this.m_UADataList == null)
    {
      switch (iEntryType)
      {
        case EntryType.ID:
          this.m_UADataList = iUADataList;
          break;

        //作るのデータ
        case EntryType.Recipe:
          this.m_UADataList = this.m_userAvaterDataCtrl.getRecipeTypeList(iUADataList);
          break;

        //アビリティのデータ
        case EntryType.Skill:
          this.m_UADataList = this.m_userAvaterDataCtrl.getSkillList(iUADataList);

          break;

        //来るのデータ
        case EntryType.Event:
          this.m_UADataList = this.m_userAvaterDataCtrl.getEventList(iUADataList);
          break;
      }

      if (this.m_UADataList == null || this.m_UADataList.Count == 0)
      {
        Debug.LogWarning(string.Format("Has no {0}Datas.", iEntryType.ToString()));
        yield break;
      }

    }
    StartCoroutine("setID", this.m_UADataList);
    yield return null;
  }

  private IEnumerator setID(List<TUserAvatarListVEntity> iDataList)
  {
    for (int i = 0; i < iDataList.Count; i++)
    {
      iDataList[i].id = i;
    }
    yield return null;
  }

  /// <summary>
  /// 新規アバターの場合に登録
  /// </summary>
  public void setNewAvatarRead()
  {
    string avatarName = this.m_UAData.avatar_cd;
    StartCoroutine(this.m_userAvaterDataCtrl.saveAsyc(2, avatarName, string.Empty));
  }

  public int setID(string iAvatarName)
  {
    int Id = this.m_userAvaterDataCtrl.getAvatarDetailID(this.m_UADataList, iAvatarName);
    return Id;
  }

  /// <summary>
  /// 左右矢印のイベント処理
  /// </summary>
  /// <param name="iID"></param>
  /// <returns></returns>
  private IEnumerator setIDList(int iID)
  {
    this.m_UAData = this.m_userAvaterDataCtrl.getAvatarDetail(this.m_UADataList, iID);

    if (this.m_UAData.id == 0)
    {
      if (this.m_UAData.avatar_num == 0)
      {
        this.m_UAData.avatar_num = 1;
      }

      this.m_UAData.lock_state_flg = "1";
    }
    if (this.m_avatarCD != this.m_UAData.avatar_cd)
    {
      this.m_avatarCD = this.m_UAData.avatar_cd;
      yield return this._avatarVoiceCtrl.setAvatarVoice(this.m_avatarCD);

      yield return this._avatarDetailCtrl.setAvaterData(this.m_UAData.avatar_name,
                                                        this.m_UAData.avatar_num,
                                                        this.m_UAData.avatar_cd,
                                                        this.m_UAData.description,
                                                        this.m_UAData.skill_type,
                                                        this.m_UAData.collection_scale,
                                                        this.m_UAData.collection_angle,
                                                        this.m_UAData.collection_relative_x,
                                                        this.m_UAData.collection_relative_y,
                                                        this.m_UAData.read_flg.Equals("1"),
                                                        this.m_UAData.favorite_flg.Equals("1"),
                                                        this.m_UAData.my_avater_flg.Equals("1")
                                                        );


      if (!this.m_UAData.read_flg.Equals("1"))
      {
        setNewAvatarRead();
        this.m_UAData.read_flg = "1";
      }

    }

  }

  /// <summary>
  /// 回数とアバター判別キーを登録
  /// </summary>
  /// <returns>The avatar tap data.</returns>
  public IEnumerator setAvatarTapData()
  {

    if (this.m_avatarTapCtrl.getAvatarCount() > 0)
    {
      yield return this.m_userAvaterDataCtrl.setTapAvatar(this.m_avatarCD, this.m_avatarTapCtrl.getAvatarCount(), "2");
    }

  }

  #region Button
  //左右矢印のボタンクリック時のイベント
  private IEnumerator AvatarTransition()
  {
    ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._userAvatarButton);
    yield return request;
    var userAvatarButton = request.asset as GameObject;

    var instance = GameObject.Instantiate(userAvatarButton);
    instance.SetActive(true);
    instance.name = "Avatar_ICON(Clone)";
    AvatarButtonCtrl avatarButtonCtrl = instance.GetComponent<AvatarButtonCtrl>();

    avatarButtonCtrl.setEntryType(this.m_entryType.ToString());
    avatarButtonCtrl.setAvaterList
      (
        this.m_UAData.id,
        this.m_UAData.avatar_no,
        this.m_UAData.avatar_name,
        this.m_UAData.avatar_num,
        this.m_UAData.avatar_cd,
        this.m_UAData.description,
        this.m_UAData.read_flg.Equals("1"),
        false,
        this.m_UAData.favorite_flg.Equals("1"),
        this.m_UAData.my_avater_flg.Equals("1")
      );

    GameObject.DontDestroyOnLoad(instance);

    AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc22Camera")._index);
  }

  /// <summary>
  /// マイアバター設定
  /// </summary>
  public void onClickBtnToAvater()
  {
    string avatarName = this.m_UAData.avatar_cd;

    TUserAvatarListVEntity target = new TUserAvatarListVEntity();
    switch (this.m_entryType)
    {
      case EntryType.Event:
        target = this.m_userAvaterDataCtrl.getSelectAvatarEvent();
        break;

      default:
        target = this.m_userAvaterDataCtrl.getSelectAvatar(this.m_UADataList);
        break;
    }

    target.my_avater_flg = "0";
    this.m_UAData.my_avater_flg = "1";


    StartCoroutine(this.m_userAvaterDataCtrl.setUserAvatar(avatarName));
    this._avatarDetailCtrl.setAvatar(this._avatarDetailCtrl.getAvater());
  }

  /// <summary>
  /// お気に入り設定
  /// </summary>
  public void onClickBtnToBookmark()
  {
    string avatarName = this.m_UAData.avatar_cd;

    string FlagType = "0";

    // お気に入りの場合
    if (this._avatarDetailCtrl.getBookmark())
    {
      // DBに登録するように
      FlagType = "1";
      this.m_UAData.favorite_flg = "1";
    }
    else
    {
      // DBから削除
      this.m_UAData.favorite_flg = "0";
    }

    StartCoroutine(this.m_userAvaterDataCtrl.saveAsyc(1, avatarName, FlagType));
    this._avatarDetailCtrl.setBookmark(this._avatarDetailCtrl.getBookmark());
  }
  #endregion

  #region Transition

  //==========================================================================
  /// <summary>
  /// onClickBtnToLeft.
  /// </summary>
  //==========================================================================
  public void onClickBtnToLeft()
  {
    // 連打防止用(ボタンを押した一回はカウントをしない)
    if (this.isPushReloadButton == true)
    {
      return;
    }
    this.isPushReloadButton = true;


    if (this.m_avatarTapCtrl.getAvatarCount() > 0)
    {
      AppCtrl.GetInstance().StartCoroutine(setAvatarTapData());
      this.m_avatarTapCtrl.clearAvatarCount();
    }

    // SE再生用をすべて解放
    this._avatarVoiceCtrl.stopSE();


    if (this.m_UAData != null)
    {
      this.m_UAData = null;
    }

    // 処理終了後に表示を次に進める
    int id = this._avatarDetailCtrl.getID(this.m_UADataList, false);
    if (id >= 0)
    {
      AppCtrl.GetInstance().StartCoroutine(setIDList(id));
    }

    this.m_WaitTime = this.m_CountTime;
  }

  //==========================================================================
  /// <summary>
  /// onClickBtnToRight.
  /// </summary>
  //==========================================================================
  public void onClickBtnToRight()
  {
    // 連打防止用(ボタンを押した一回はカウントをしない)
    if (this.isPushReloadButton == true)
    {
      return;
    }
    this.isPushReloadButton = true;


    if (this.m_avatarTapCtrl.getAvatarCount() > 0)
    {
      AppCtrl.GetInstance().StartCoroutine(setAvatarTapData());
      this.m_avatarTapCtrl.clearAvatarCount();
    }

    this._avatarVoiceCtrl.stopSE();

    if (this.m_UAData != null)
    {
      this.m_UAData = null;
    }

    // 処理終了後に表示を次に進める
    int id = this._avatarDetailCtrl.getID(this.m_UADataList, true);
    if (id <= this.m_UADataList.Count - 1)
    {
      AppCtrl.GetInstance().StartCoroutine(setIDList(id));
    }

    this.m_WaitTime = this.m_CountTime;
  }

  //==========================================================================
  /// <summary>
  /// onClickBtnToCamera.
  /// </summary>
  //==========================================================================
  public void onClickBtnToCamera()
  {
    StartCoroutine(AvatarTransition());
  }

  #endregion

  #region その他


  //==========================================================================
  /// <summary>
  /// OnApplicationPause.
  /// </summary>
  /// <param name="iPauseStatus">If set to <c>true</c> i pause status.</param>
  //==========================================================================
  private void OnApplicationPause(bool iPauseStatus)
  {
    // アプリバックグラウンド移行時に
    if (this.m_avatarTapCtrl.getAvatarCount() > 0)
    {
      AppCtrl.GetInstance().StartCoroutine(this.setAvatarTapData());
      this.m_avatarTapCtrl.clearAvatarCount();
    }
  }

  #endregion
}
