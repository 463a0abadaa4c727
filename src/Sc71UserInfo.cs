/*
 * Drives the user profile screen: on initialization it loads the popup prefabs, fetches the
 * current user, fills the name, comment, avatar name, inquiry ID, paid and free currency texts and
 * the avatar sprite, and shows the app version. A button press calls onClickBtnToChange with a
 * type (1 name, 2 comment, 3 avatar) kept in m_InfoChangeType, which later steps read to pick the
 * input or avatar popup, the value and type sent by saveData, and the text of the result popup. On
 * OK, an unchanged value opens a no-change popup. Otherwise UserInfoDataCtrl saves the value and
 * calls back requestApiFinishedCoroutine, which shows success or an error and, on success, reloads
 * the profile.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using AssetBundles;
using BR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
//─────────────────────────────────────────

/// <summary>
/// UserInfoシーンの処理を行うクラス
/// </summary>
public class Sc71UserInfo : SceneBase
{
    #region PrefabGameObject
    /// <summary>
    /// Prefabs loaded once in onInitialize; every create method instantiates m_PopupCommonDG, so no
    /// popup can be built before that load has finished.
    /// </summary>
    private GameObject m_PopupCommonDG;
    private GameObject m_UserAvatarChangeDetail;
    private GameObject m_UserInfoChangeDetail;
    private GameObject m_BtnIconAvatar;
    #endregion

    #region Popup
    /// <summary>
    /// Live popup instances; each create method destroys the previous instance before building a
    /// new one, so each field holds at most one popup.
    /// </summary>
    private CommonDGPopupCtrl m_UserInfoAvatarChangeDetailPopup;
    private CommonDGPopupCtrl m_UserInfoChangePopup;
    private CommonDGPopupCtrl m_ResultPopup;
    #endregion

    #region PopupCtrl
    /// <summary>
    /// Content controllers taken from the inner prefab of the popups above; they are replaced
    /// whenever their popup is rebuilt.
    /// </summary>
    private UserInfoChangeDetailCtrl m_UserInfoChangeDetailCtrl;
    private UserInfoAvatarChangeDetailCtrl m_UserInfoAvatarChangeDetailCtrl;
    #endregion

    private UserInfoDataCtrl m_UserInfoDataCtrl;
    private int m_UserId;
    /// <summary>
    /// 1 name, 2 comment and 3 avatar are set by onClickBtnToChange; 4 and 5 are set only by
    /// requestApiFinishedCoroutine after a failed save and stay until the next onClickBtnToChange.
    /// </summary>
    private int m_InfoChangeType;
    /// <summary>
    /// Values last loaded by settingProfile; onClickBtnToSendChangeInfo compares input against them
    /// to decide between the no-change popup and a save.
    /// </summary>
    private string m_SaveName = string.Empty;
    private string m_SaveComment = string.Empty;
    private string m_SaveAvatarCd = string.Empty;

    //パス
    private const string PASS = "Avatars/Images";

    private TextReader txtReader;
    /// <summary>
    /// Starts as null and collects the lines of the build-version text file; string concatenation
    /// treats the null start as empty.
    /// </summary>
    private string description;

    #region 画面内オブジェクトの管理
    #region ユーザプロフィール
    /// <summary>
    /// Profile texts and the avatar image are written only by settingProfile and
    /// GetSpriteAssetBundle.
    /// </summary>
    [SerializeField]
    private Text _name;

    [SerializeField]
    private Text _comment;

    [SerializeField]
    private Text _avatarName;

    [SerializeField]
    private Text _havePaidGold;

    [SerializeField]
    private Text _haveFreeGold;

    [SerializeField]
    private Image _avaterImg;
    #endregion
    #region ユーザID
    [SerializeField]
    private Text _inquiryId;
    #endregion
    #region バージョン
    [SerializeField]
    private Text _appVersion;
    #endregion
    #endregion

    /// <summary>
    /// userInfoPopup
    /// </summary>
    [SerializeField]
    private PopupCtrl _popupCtrl;

    #region UNITY_STANDARD_METHODS
    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }
    #endregion

    protected override IEnumerator onInitialize()
    {
        // The user ID is read once here and reused for the profile fetch, the avatar list and
        // every save.
        m_UserId = new UserDataCtrl().getUser().user_id;

        m_UserInfoDataCtrl = UserInfoDataCtrl.Instance;

        // Popups are parented under this shared controller, which also supplies the children
        // destroyed in OnDestroy.
        _popupCtrl = BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;

        // The four loads run one after another; each yield waits for its request, so every asset
        // is ready when the casts below run.
        ResourceRequest aRequestPopupCommondDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return aRequestPopupCommondDG;

        ResourceRequest aRequestUserAvatarChangeDetail = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._userInfoAvatarChangeDetail);
        yield return aRequestUserAvatarChangeDetail;

        ResourceRequest aRequestUserInfoChangeDetail = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._userInfoChangeDetail);
        yield return aRequestUserInfoChangeDetail;

        ResourceRequest aRequestBtnIconAvatar = Resources.LoadAsync<GameObject>(ResourcePath.userinfo._btnIconAvatar);
        yield return aRequestBtnIconAvatar;

        // The "as" cast yields null if a loaded asset is missing or is not a GameObject.
        m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
        m_UserInfoChangeDetail = aRequestUserInfoChangeDetail.asset as GameObject;
        m_UserAvatarChangeDetail = aRequestUserAvatarChangeDetail.asset as GameObject;
        m_BtnIconAvatar = aRequestBtnIconAvatar.asset as GameObject;

        //ユーザ情報を取得して、表示する
        StartCoroutine(getUserAsync(m_UserId));

        string txtBuffer = string.Empty;
        string textFileName = "jenkinsBuildVersion.txt";
        string path = string.Empty;
        // Production and staging show only Application.version; any other environment appends the
        // build-version text.
        if (AppCtrl.environmentName == "production" || AppCtrl.environmentName == "staging")
        {
            _appVersion.text = Application.version;
        }
        else
        {
            // The jar:file URL reads a file packed inside the Android APK, which
            // Application.dataPath points to on that platform.
            path = "jar:file://" + Application.dataPath + "!/assets/" + textFileName;
            WWW www = new WWW(path);
            yield return www;
            txtReader = new StringReader(www.text);
            www.Dispose();
            // Lines are joined without separators, so lines "a" and "b" become "ab" after the
            // version.
            while ((txtBuffer = txtReader.ReadLine()) != null)
            {
                description += txtBuffer;
            }
            _appVersion.text = UnityEngine.Application.version + description;
        }
    }

    protected override IEnumerator onTerminate()
    {
        // Adds nothing to the base termination.
        return base.onTerminate();
    }

    /// <summary>
    /// The iterator is yielded so the coroutine waits for it to finish; its Current is then read as
    /// the fetched user entity.
    /// </summary>
    private IEnumerator getUserAsync(int iUserId)
    {
        IEnumerator aIterator = new UserDataCtrl().getUserInfoAsync(iUserId);
        yield return aIterator;
        TUserVEntity aUser = aIterator.Current as TUserVEntity;
        // If Current is not a TUserVEntity, aUser is null here.
        settingProfile(aUser);
    }

    /// <summary>
    /// m_InfoChangeType is sent as the change type, and requestApiFinishedCoroutine receives the
    /// result code.
    /// </summary>
    private IEnumerator saveData(string iChangeValue)
    {
        yield return m_UserInfoDataCtrl.saveAsyc(m_InfoChangeType, m_UserId, iChangeValue, requestApiFinishedCoroutine);
    }

    /// <summary>
    /// Fills the screen and refreshes the cached values; the avatar sprite arrives later because it
    /// loads in its own coroutine.
    /// </summary>
    private void settingProfile(TUserVEntity aUser)
    {
        //保存用にメンバ変数に情報を保存する
        m_SaveName = aUser.user_name;
        m_SaveComment = aUser.comment;
        m_SaveAvatarCd = aUser.avatar_cd;

        _name.text = aUser.user_name;
        _comment.text = aUser.comment;
        _avatarName.text = aUser.avatar_name;
        _inquiryId.text = aUser.inquiry_id;

        _havePaidGold.text = aUser.money.ToString();
        _haveFreeGold.text = aUser.money_free.ToString();

        // The avatar code doubles as the asset name inside the avatar images bundle path.
        StartCoroutine(GetSpriteAssetBundle(aUser.avatar_cd));
    }

    /// <summary>
    /// Builds the avatar selection popup; onClickBtnToChange opens it right after this returns.
    /// </summary>
    private void createInfoAvatarChangePopup()
    {
        //ポップアップ表示更新するため、生成前に破棄
        if (m_UserInfoAvatarChangeDetailPopup != null)
        {
            Destroy(m_UserInfoAvatarChangeDetailPopup.gameObject);
        }

        // ポップアップ生成
        m_UserInfoAvatarChangeDetailPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UserInfoAvatarChangeDetailPopup.name = "UserInfoAvatarDetail";
        m_UserInfoAvatarChangeDetailPopup.setPrefab(m_UserAvatarChangeDetail);
        GameObject aPopup = m_UserInfoAvatarChangeDetailPopup.getPrefab();
        m_UserInfoAvatarChangeDetailCtrl = aPopup.GetComponent<UserInfoAvatarChangeDetailCtrl>();

        // The avatar buttons are created in a coroutine, so the popup can open before the list is
        // complete.
        StartCoroutine(m_UserInfoAvatarChangeDetailCtrl.createAvatar(m_BtnIconAvatar, m_UserId));

        // ポップアップの設定
        _popupCtrl.setParent(m_UserInfoAvatarChangeDetailPopup.transform);
        m_UserInfoAvatarChangeDetailPopup.setTitle("アイコン変更");
        m_UserInfoAvatarChangeDetailPopup.setPanel(new Vector2(-160f, 1400f));
        m_UserInfoAvatarChangeDetailPopup.setMessage(new Vector2(0.0f, 20.0f), new Vector2(-80.0f, -480f));

        m_UserInfoAvatarChangeDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UserInfoAvatarChangeDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoAvatarChangeDetailPopup.setMessageType(PopupBase.MessageType.Simple);
        m_UserInfoAvatarChangeDetailPopup.setMessageArea(false);
        m_UserInfoAvatarChangeDetailPopup.setMessageTxt(false);
        m_UserInfoAvatarChangeDetailPopup.setCansel(true);
        m_UserInfoAvatarChangeDetailPopup.setOnCanselEvent(delegate ()
        {
            m_UserInfoAvatarChangeDetailPopup.close();
        });
        // The button type was already set to Single above; this later Double call is the one left
        // in place, giving the OK and cancel pair.
        m_UserInfoAvatarChangeDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
        m_UserInfoAvatarChangeDetailPopup.setAcceptButtonText("OK", false);
        // OK leads to onClickBtnToSendChangeInfo, which sees type 3 and takes the avatar branch.
        m_UserInfoAvatarChangeDetailPopup.setOnAcceptEvent(delegate ()
        {
            onClickBtnToSendChangeInfo();
        });
        m_UserInfoAvatarChangeDetailPopup.setRejectButtonText("キャンセル", false);
        m_UserInfoAvatarChangeDetailPopup.setOnRejectEvent(delegate ()
        {
            m_UserInfoAvatarChangeDetailPopup.close();
        });

        //初期はボタン非アクティブ
        m_UserInfoAvatarChangeDetailPopup._btnOK.interactable = false;
    }

    /// <summary>
    /// Builds the text input popup for a name or comment; for example, type 2 gives the title
    /// "コメント変更", a 30-character limit, a 700×150 field and line breaks turned off.
    /// </summary>
    private void createInfoChangePopup()
    {
        //ポップアップサイズ設定
        string titleText = string.Empty;
        int charBufferCount = 0;
        string placeholderText = string.Empty;
        bool isNewLineAvailable = true;
        Vector2 rectSize = new Vector2(0, 0);

        // Any type other than 1 takes the comment settings.
        if (m_InfoChangeType == 1)
        {
            titleText = "名前変更";
            placeholderText = "名前を入力してください。";
            charBufferCount = 10;
            // Name: 10 characters, a 700×80 field, line breaks left allowed.
            rectSize = new Vector2(700, 80f);
        }
        else
        {
            titleText = "コメント変更";
            placeholderText = "コメントを入力してください。";
            charBufferCount = 30;
            rectSize = new Vector2(700, 150f);
            isNewLineAvailable = false;
        }

        //ポップアップ表示更新するため、生成前に破棄
        if (m_UserInfoChangePopup != null)
        {
            // Destroying the old popup also drops the old content controller, which is reassigned
            // below.
            Destroy(m_UserInfoChangePopup.gameObject);
        }

        // ポップアップ生成
        m_UserInfoChangePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_UserInfoChangePopup.name = "UserInfoDetail";
        m_UserInfoChangePopup.setPrefab(m_UserInfoChangeDetail);
        GameObject aPopup = m_UserInfoChangePopup.getPrefab();
        m_UserInfoChangeDetailCtrl = aPopup.GetComponent<UserInfoChangeDetailCtrl>();

        // ポップアップの設定
        _popupCtrl.setParent(m_UserInfoChangePopup.transform);
        m_UserInfoChangePopup.setTitle(titleText);
        m_UserInfoChangePopup.setPanel(new Vector2(-160f, 800f));
        m_UserInfoChangePopup.setMessage(new Vector2(0.0f, 50.0f), new Vector2(-20f, -220f));

        m_UserInfoChangePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setMessageType(PopupBase.MessageType.Simple);
        m_UserInfoChangePopup.setMessageArea(false);
        m_UserInfoChangePopup.setMessageTxt(false);
        m_UserInfoChangePopup.setCansel(true);
        m_UserInfoChangePopup.setOnCanselEvent(delegate ()
        {
            m_UserInfoChangePopup.close();
        });
        m_UserInfoChangePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_UserInfoChangePopup.setOKButtonText("OK", false);
        // OK leads to onClickBtnToSendChangeInfo, which trims and compares the typed text.
        m_UserInfoChangePopup.setOnOKEvent(delegate ()
       {
           onClickBtnToSendChangeInfo();
       });

        //初期はボタン非アクティブ
        m_UserInfoChangePopup._btnOK.interactable = false;

        // The input field is configured only after the popup is built and its controller fetched.
        m_UserInfoChangeDetailCtrl.initializeInputField(charBufferCount, placeholderText, rectSize, isNewLineAvailable);
        // Registers changeOkBtnInterractable as the input-change callback; this is the only code
        // here that enables OK in the text popup.
        m_UserInfoChangeDetailCtrl.changeInput(changeOkBtnInterractable);
    }

    /// <summary>
    /// Shows the result of a save; titles and messages come from m_InfoChangeType, where 4 and 5
    /// are the error cases set by requestApiFinishedCoroutine.
    /// </summary>
    private void createInfoChangeResultPopup()
    {
        //ポップアップ表示更新するため、生成前に破棄
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }

        string title = string.Empty;
        string message = string.Empty;

        //アバター変更は呼び出し前で処理をしてるため、
        //操作タイプをみてAPI処理の結果を判定する。
        switch (m_InfoChangeType)
        {
            case 1:
                title = "名前変更完了";
                message = "名前を変更しました。";
                break;
            case 2:
                title = "コメント変更完了";
                message = "コメントを変更しました。";
                break;
            case 3:
                title = "アイコン変更完了";
                message = "アイコンを変更しました。";
                break;
            case 4:
                title = "アイコン変更エラー";
                message = "所持していないアバターが\n選択されました。";
                break;
            case 5:
                title = "入力禁止文字";
                message = "入力内容に使用禁止文字が含まれています。";
                break;
            // Any other type leaves the title and message empty.
            default:
                break;
        }

        // ポップアップ生成
        m_ResultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "UserInfoResultDetail";

        // ポップアップの設定
        _popupCtrl.setParent(m_ResultPopup.transform);
        m_ResultPopup.setPanel(new Vector2(-160f, 700f));
        m_ResultPopup.setMessage(new Vector2(0.0f, 10.0f), new Vector2(-100f, -380f));

        m_ResultPopup.setCansel(true);
        m_ResultPopup.setTitle(title);
        m_ResultPopup.setMessage(message);
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);
        // The popup opens before its cancel and OK handlers are attached.
        m_ResultPopup.open();
        m_ResultPopup.setOnCanselEvent(delegate ()
        {
            m_ResultPopup.close();
        });
        m_ResultPopup.setOKButtonText("OK", false);
        m_ResultPopup.setOnOKEvent(delegate ()
        {
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// Shown when the chosen value equals the cached one, so no save is sent; only types 1 to 3
    /// have text.
    /// </summary>
    private void createInfoNoChangeResultPopup()
    {
        //ポップアップ表示更新するため、生成前に破棄
        if (m_ResultPopup != null)
        {
            Destroy(m_ResultPopup.gameObject);
        }

        string title = string.Empty;
        string message = string.Empty;

        switch (m_InfoChangeType)
        {
            case 1:
                title = "名前変更";
                message = "名前を変更しました。";
                break;
            case 2:
                title = "コメント変更";
                message = "コメントを変更しました。";
                break;
            case 3:
                title = "アイコン変更";
                message = "アイコンを変更しました。";
                break;
            default:
                break;
        }

        // ポップアップ生成
        m_ResultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        m_ResultPopup.name = "UserInfoNoChangeResultDetail";
        // Set to Little here, but the later call sets None, which is what stays.
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

        // ポップアップの設定
        _popupCtrl.setParent(m_ResultPopup.transform);
        m_ResultPopup.setPanel(new Vector2(-160f, 800f));
        m_ResultPopup.setMessage(new Vector2(0.0f, 30.0f), new Vector2(-80f, -320f));

        m_ResultPopup.setCansel(true);
        m_ResultPopup.setTitle(title);
        m_ResultPopup.setMessage(message);
        m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setMessageType(PopupBase.MessageType.Simple);
        m_ResultPopup.setMessageArea(true);
        m_ResultPopup.setMessageTxt(true);
        m_ResultPopup.open();
        // Cancel is enabled again and the button type is set again below; both repeat earlier
        // calls with the same values.
        m_ResultPopup.setCansel(true);
        m_ResultPopup.setOnCanselEvent(delegate ()
        {
            m_ResultPopup.close();
        });
        m_ResultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        m_ResultPopup.setOKButtonText("OK", false);
        m_ResultPopup.setOnOKEvent(delegate ()
        {
            m_ResultPopup.close();
        });
    }

    /// <summary>
    /// Loads the avatar texture from the bundle at the avatar images root joined with the code by
    /// Path.Combine, for example root "R" and code "c" give "R/c".
    /// </summary>
    private IEnumerator GetSpriteAssetBundle(string iSpriteName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(System.IO.Path.Combine(ResourcePath.avatar._avatarImagesRoot, iSpriteName));

        yield return request;
        Texture2D iTexture = request.GetAsset<Texture2D>();

        // The sprite covers the whole texture with its pivot at the center, (0.5, 0.5).
        _avaterImg.sprite = Sprite.Create(iTexture, new Rect(0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);
    }

    /// <summary>
    /// Acts only on the name/comment popup, so a call made after that popup is destroyed fails.
    /// </summary>
    private void changeOkBtnInterractable(bool value)
    {
        m_UserInfoChangePopup._btnOK.interactable = value;
    }

    /// <summary>
    /// Return code 0 means success: the result popup uses the current type (1 to 3), and the
    /// profile is fetched again so the screen and cached values match the server.
    /// </summary>
    public void requestApiFinishedCoroutine(int iUserId, int iReturnCD, int iApiType)
    {
        //変更ボタン操作後は画面更新し、状況をプレイヤーまで連絡する。
        if (iReturnCD == 0)
        {
            //更新結果をプレイヤーまで連絡する
            createInfoChangeResultPopup();

            //処理後の結果をもって画面を更新
            StartCoroutine(getUserAsync(iUserId));
        }
        else
        {
            //APIの結果をチェック、4はアバター変更エラー、5は入力禁止文字エラー
            if (iApiType == 3)
            {
                // A failed avatar save (type 3) becomes 4, the error for an avatar the player does
                // not own; any other failure becomes 5, forbidden characters.
                m_InfoChangeType = 4;
            }
            else
            {
                m_InfoChangeType = 5;
            }

            //更新結果をプレイヤーまで連絡する
            createInfoChangeResultPopup();
        }
    }

    #region UI_ACTION
    /// <summary>
    /// ユーザ情報変更のクリックイベント
    /// </summary>
    public void onClickBtnToChange(int iType)
    {
        //アバター変更は別処理で行う
        if (iType == 3)
        {
            // The type must be stored before the popup is built, because createInfoChangePopup
            // reads it to choose its settings.
            m_InfoChangeType = iType;
            createInfoAvatarChangePopup();
            m_UserInfoAvatarChangeDetailPopup.open();
        }
        else
        {
            m_InfoChangeType = iType;
            createInfoChangePopup();
            m_UserInfoChangePopup.open();
        }
    }

    /// <summary>
    /// 入力情報送信ボタンのクリックイベント
    /// </summary>
    private void onClickBtnToSendChangeInfo()
    {
        //アバター変更は別処理で行う
        if (m_InfoChangeType == 3)
        {
            //前回と同じアバターが選択された場合は、処理を終了する
            if (m_UserInfoAvatarChangeDetailCtrl.getSelectAvatarName() == m_SaveAvatarCd)
            {
                // Choosing the avatar code already shown sends no request.
                createInfoNoChangeResultPopup();
            }
            else
            {
                // The selected name is read again here and sent as the new avatar code.
                StartCoroutine(saveData(m_UserInfoAvatarChangeDetailCtrl.getSelectAvatarName()));
            }
        }
        else
        {
            //InputField末尾に余白が入るので、入力値を取得して、末尾の空白を除去
            string checkValue = m_UserInfoChangeDetailCtrl.getInputText().TrimEnd();

            //内容が変わっていない場合は変更なしのポップアップを表示し、処理を終了する
            if (checkValue == (m_InfoChangeType == 1 ? m_SaveName : m_SaveComment))
            {
                // The trimmed input is compared with the cached name for type 1 or the cached
                // comment otherwise, so a match opens the no-change popup instead of saving.
                createInfoNoChangeResultPopup();
            }
            else
            {
                // The trimmed value, not the raw input, is what gets saved.
                StartCoroutine(saveData(checkValue));
            }
        }
    }
    #endregion

    /// <summary>
    /// Destroys every child object of the shared popup controller's transform when this scene
    /// object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        //破棄漏れを防止
        foreach (Transform n in _popupCtrl.transform)
        {
            Destroy(n.gameObject);
        }
    }
}
