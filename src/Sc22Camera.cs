/*
 * Runs a camera scene: a live webcam feed is drawn on a RawImage and on a background quad, an
 * avatar can be placed over it, and the shutter captures the visible screen area as a photo. Awake
 * and Start prepare the UI. onInitialize loads the popup prefabs, picks the avatar, wires the
 * buttons and shows the help page once per save data. The webcam starts from Update, which
 * launches SwitchCameraAsync whenever the scene is Active and no WebCamTexture exists; the switch
 * button reruns it with the other device. SaveWebCamTexAsync freezes the feed into m_PhotoPreview,
 * and Retry, handed to the share popup from OnClickPreview, resumes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>Sc22 camera.</summary>
public class Sc22Camera : SceneBase
{
    #region カメラ変数

    /// <summary>The camera view.</summary>
    [Space, Header("Views")]
    [SerializeField]
    private RawImage m_CameraView;

    /// <summary>The photo preview.</summary>
    [SerializeField]
    private RawImage m_PhotoPreview;

    /// <summary>The flush.</summary>
    [SerializeField]
    private CameraFlush m_Flush;

    /// <summary>The object view.</summary>
    [SerializeField]
    private GameObject m_ObjectView;

    /// <summary>The camera target avatar.</summary>
    [SerializeField]
    private CameraTargetAvatar m_CameraTargetAvatar;

    /// <summary>The header.</summary>
    [SerializeField]
    private GameObject m_Header;

    /// <summary>The footer.</summary>
    [SerializeField]
    private GameObject m_Footer;

    /// <summary>The buttons.</summary>
    [SerializeField]
    private GameObject m_Buttons;

    /// <summary>The logo.</summary>
    [SerializeField]
    private GameObject m_Logo;

    /// <summary>The copy write.</summary>
    [SerializeField]
    private GameObject m_CopyWrite;

    /// <summary>The camera quad.</summary>
    [SerializeField]
    private MeshRenderer m_CameraQuad;

    /// <summary>The camera quad object.</summary>
    [SerializeField]
    private GameObject m_CameraQuadObject;

    #endregion カメラ変数

    #region ボタン変数

    /// <summary>The back button.</summary>
    [Header("Buttons")]
    [SerializeField]
    private Button m_BackButton;

    /// <summary>The switch button.</summary>
    [SerializeField]
    private Button m_SwitchButton;

    /// <summary>The shutter button.</summary>
    [SerializeField]
    private Button m_ShutterButton;

    #endregion ボタン変数

    /// <summary>The web cam texture.</summary>
    private WebCamTexture m_WebCamTexture;

    /// <summary>The camera type.</summary>
    private CameraType m_CameraType;

    /// <summary>The canvas.</summary>
    private Canvas m_Canvas;

    /// <summary>The camera size.</summary>
    private Vector2 m_CameraSize = new Vector2(1920.0f, 1080.0f);

    /// <summary>The resource popup.</summary>
    private GameObject m_ResPopup;

    /// <summary>The resource common popup.</summary>
    private GameObject m_ResCommonPopup;

    /// <summary>The res web view detail.</summary>
    private GameObject m_ResWebViewDetail;

    /// <summary>The avatar.</summary>
    private GameObject m_Avatar;

    /// <summary>The avatar transform.</summary>
    private Transform m_AvatarTransform;

    /// <summary>The share photo view popup.</summary>
    private SharePhotoViewPopup m_SharePhotoViewPopup;

    /// <summary>The common popup.</summary>
    private CommonDGPopupCtrl m_CommonPopup;

    /// <summary>The web view ctrl.</summary>
    private WebViewCtrl m_WebViewCtrl;

    /// <summary>The u a data.</summary>
    private TUserAvatarListVEntity m_UAData;

    /// <summary>The camera view size.</summary>
    private Vector2 m_CameraViewSize;

    /// <summary>The web view data ctrl.</summary>
    private WebViewDataCtrl m_WebViewDataCtrl;

    /// <summary>The prefix.</summary>
    private static readonly string PREFIX = "_brazil";

    /// <summary>The camera help key.</summary>
    private static readonly string KEY_CAMERAHELP = "_cameraHelp";

    /// <summary>Gets the _prefix.</summary>
    public string _prefix => PREFIX;

    /// <summary>Gets the _key APTIME.</summary>
    public string _keyAPTIME => KEY_CAMERAHELP;

    /// <summary>Gets the m_popup ctrl.</summary>
    private PopupCtrl m_popupCtrl {
        // Resolved through the SceneCtrl singleton on every access; used to parent the help popup
        // and the share popup.
        get { return SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl; }
    }

    /// <summary>Awake this instance.</summary>
    protected override void Awake()
    {
        base.Awake();
        // With fewer than two capture devices there is nothing to switch to, and hiding the button
        // keeps OnClickBtnSwitch, reached only through this button, from selecting CameraType.In,
        // which reads devices[1].
        var devices = WebCamTexture.devices.Length;
        if (devices < 2)
        {
            m_SwitchButton.gameObject.SetActive(false);
        }

        // Avatar controls start hidden; the object-view handlers show them once an avatar exists.
        m_Buttons.SetActive(false);
    }

    /// <summary>Start this instance.</summary>
    protected override void Start()
    {
        base.Start();
        m_Canvas = transform.parent.GetComponent<Canvas>();
        // Cached before FitCameraView overwrites sizeDelta, so every fit is computed from the
        // layout's own size rather than from the previous fit.
        m_CameraViewSize = m_CameraView.rectTransform.sizeDelta;
        // Device index 0 is the default; Update starts it once the scene becomes Active.
        m_CameraType = CameraType.Out;
        // Stays black until SwitchCameraAsync assigns a playing texture and sets the colour to
        // white.
        m_CameraView.color = Color.black;
    }

    /// <summary>Ons the initialize.</summary>
    protected override IEnumerator onInitialize()
    {
        // Must finish before OnClickHelp below, whose callback instantiates m_ResCommonPopup.
        yield return StartCoroutine(LoadPopup());
        SetAvatar();

        // Same scale as the unmirrored case in invertBackGround.
        m_CameraQuadObject.transform.localScale = new Vector3(7.927663f, 4.77f, 1);

        //Camera Switch
        m_SwitchButton.onClick.AddListener(OnClickBtnSwitch);

        m_BackButton.onClick.AddListener(OnClickBtnBack);
        m_ShutterButton.onClick.AddListener(OnClickBtnShutter);

        // Forwards clicks on the object view to OnClickObjectView. GetComponent expects an
        // EventTrigger already on m_ObjectView. The BaseEventData is cast to PointerEventData
        // because the entry is registered for PointerClick.
        var entry = new UnityEngine.EventSystems.EventTrigger.Entry();
        entry.eventID = UnityEngine.EventSystems.EventTriggerType.PointerClick;
        entry.callback.AddListener((x) => { var data = (UnityEngine.EventSystems.PointerEventData)x; OnClickObjectView(data); });
        UnityEngine.EventSystems.EventTrigger trigger = m_ObjectView.GetComponent<UnityEngine.EventSystems.EventTrigger>();
        trigger.triggers.Add(entry);

        // The flag is stored before the help opens, so the help shows automatically only on the
        // first visit, even if OnClickHelp returns early.
        if (!SingletonMonoBehaviour<SaveData>.GetInstance().get(PREFIX, KEY_CAMERAHELP, false))
        {
            SingletonMonoBehaviour<SaveData>.GetInstance().set(PREFIX, KEY_CAMERAHELP, true);
            OnClickHelp();
        }
    }

    /// <summary>
    /// Stops the webcam and drops the reference before running the base termination, whose
    /// coroutine is returned directly rather than yielded.
    /// </summary>
    protected override IEnumerator onTerminate()
    {
        //WebCam Stop
        m_WebCamTexture.Stop();
        m_WebCamTexture = null;

        return base.onTerminate();
    }

    /// <summary>Update this instance.</summary>
    private void Update()
    {
        var state = getState();
        // A null texture while Active means the camera has not started. On this path
        // SwitchCameraAsync assigns m_WebCamTexture before its first yield, so it is started once,
        // unless no device exists; in that case it exits without creating a texture.
        if (state == SceneState.Active && m_WebCamTexture == null)
        {
            StartCoroutine(SwitchCameraAsync());
        }
    }

    #region UIインスペクタ格納

    /// <summary>Loads the popup.</summary>
    /// <returns>The popup.</returns>
    private IEnumerator LoadPopup()
    {
        // The three prefabs load one after another; a missing resource leaves its field null
        // because the cast with as yields null.
        var request   = Resources.LoadAsync<GameObject>(ResourcePath.popup._sharephotoview);
        yield return request;
        m_ResPopup    = request.asset as GameObject;

        request       = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
        yield return request;
        m_ResCommonPopup = request.asset as GameObject;

        request          = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail);
        yield return request;
        m_ResWebViewDetail = request.asset as GameObject;
    }

    /// <summary>Sets the avatar.</summary>
    private void SetAvatar()
    {
        // Looks for an avatar icon instance by its clone name; without one, the target avatar gets
        // a null prefab.
        var avatarObj = GameObject.Find("Avatar_ICON(Clone)");
        if (avatarObj != null)
        {
            AvatarButtonCtrl avatarCtrl = avatarObj.GetComponent<AvatarButtonCtrl>();
            UserAvatarDataCtrl data = UserAvatarDataCtrl.Instance;
            // The icon's entry type string selects which filtered list the icon's ID is looked up
            // in.
            var ItemData = getMyAvaterData(avatarCtrl.getEntryType(), data);
            m_UAData = data.getAvatarDetail(ItemData, avatarCtrl.getID());
            m_CameraTargetAvatar.SetAvatarPrefab(m_UAData);
        }
        else
        {
            m_CameraTargetAvatar.SetAvatarPrefab(null);
        }
    }

#endregion UIインスペクタ格納

    #region アバターデータの例外処理

    /// <summary>Gets my avater data.</summary>
    /// <param name="iType">The i type.</param>
    /// <param name="data">The data.</param>
    /// <returns>The my avater data.</returns>
    private List<TUserAvatarListVEntity> getMyAvaterData(string iType, UserAvatarDataCtrl data)
    {
        // Enum.Parse accepts a member name or a numeric string, such as "Recipe" or "1", and
        // throws on anything else.
        var type = (EntryType)System.Enum.Parse(typeof(EntryType), iType);
        List<TUserAvatarListVEntity> ItemList = new List<TUserAvatarListVEntity>();

        // The whole collection is fetched first; EntryType.ID keeps it unfiltered and the other
        // types narrow it.
        ItemList = data.getMyCollectionDetailList();
        switch (type)
        {
            case EntryType.ID:
                break;
            case EntryType.Recipe:
                ItemList = data.getRecipeTypeList(ItemList);
                break;
            case EntryType.Skill:
                ItemList = data.getSkillList(ItemList);
                break;
            case EntryType.Event:
                ItemList = data.getEventList(ItemList);
                break;
        }

        // A null or empty result is logged with the type name and returned as null, which
        // SetAvatar passes straight to getAvatarDetail.
        if (ItemList == null || ItemList.Count == 0)
        {
            Debug.LogWarning(string.Format("Has no {0}Datas.", type.ToString()));
            return null;
        }

        // Renumbers the returned entries by position, so a three-item Skill list gets ids 0, 1 and
        // 2.
        for (int i = 0; i < ItemList.Count; i++)
        {
            ItemList[i].id = i;
        }

        return ItemList;
    }

    #endregion アバターデータの例外処理

    #region 描画処理

    /// <summary>Fits the camera view.</summary>
    private void FitCameraView()
    {
        var newSize = Vector2.zero;
        //カメラが横、横の場合
        if(m_WebCamTexture.videoRotationAngle == 0)
        {
            // Only a feed with rotation 0 is fitted to the screen; a rotated feed takes the fixed
            // m_CameraSize.
            var ratio = transform.parent.GetComponent<CanvasScaler>().referenceResolution;
            float targetAspect = (float)Screen.width / Screen.height;
            // Integer division: a 1920x1080 feed gives 1, and a 640x480 feed also gives 1.
            int angle = m_WebCamTexture.width / m_WebCamTexture.height;
            // Example on a 1080x1920 screen: targetAspect is 0.5625, which is below 1. With a
            // 1920x1080 feed and a cached view height of 1080, the width becomes 1920 * 1 * (1080
            // / 1080) = 1920 and the height stays 1080.
            if (targetAspect < angle) 
            {
                newSize = new Vector2(m_WebCamTexture.width * angle * (m_CameraViewSize.y / m_WebCamTexture.height), m_CameraViewSize.y);
            } 
            else 
            {
                newSize = new Vector2(m_CameraViewSize.x, m_WebCamTexture.height * angle * (m_CameraViewSize.x / m_WebCamTexture.width));
            }
        }
        else
        {
            // Rotated feeds use the requested 1920x1080 size.
            newSize = m_CameraSize;
        }
        m_CameraView.rectTransform.sizeDelta = newSize;
        // The z rotation undoes videoRotationAngle; for CameraType.In a further 180-degree turn
        // about Y mirrors the image.
        if(m_CameraType == CameraType.Out)
        {
            m_CameraView.rectTransform.eulerAngles = (Vector3.forward * -m_WebCamTexture.videoRotationAngle);
        }
        else
        {
            m_CameraView.rectTransform.eulerAngles = (Vector3.forward * -m_WebCamTexture.videoRotationAngle) + new Vector3(0, 180.0f, 0.0f);
        }
        
        Debug.Log("camera width : " + m_WebCamTexture.width + ", height : " + m_WebCamTexture.height);
    }

    /// <summary>Inverts the background.</summary>
    private void invertBackGround()
    {
        //カメラの縮尺設定
        var eulare = new Vector3(0, 0, -90);

        // The quad is always turned -90 degrees on z. A negative x scale mirrors it for
        // CameraType.In, matching the Y turn given to m_CameraView.
        m_CameraQuadObject.transform.rotation = Quaternion.Euler(eulare);
        if(m_CameraType == CameraType.Out)
        {
            m_CameraQuadObject.transform.localScale = new Vector3(7.927663f, 4.77f, 1);
        }
        else
        {
            m_CameraQuadObject.transform.localScale = new Vector3(-7.927663f, 4.77f, 1);
        }
    }

    #endregion 描画処理

    #region ボタンイベント

    /// <summary>Ons the click button switch.</summary>
    private void OnClickBtnSwitch()
    {
        // Flips the camera type and restarts the feed; the button stays disabled while
        // SwitchCameraAsync runs.
        if(m_CameraType == CameraType.Out)
        {
            m_CameraType = CameraType.In;
        }
        else
        {
            m_CameraType = CameraType.Out;
        }
        StartCoroutine(SwitchCameraAsync());
    }

    /// <summary>Ons the click button back.</summary>
    private void OnClickBtnBack()
    {
        int ID = SingletonMonoBehaviour<SceneCtrl>.GetInstance().popPrevScene();

        // ItemExchangeから戻ってきていたら復帰先をロビーに変更
        if (ID == (int)Scene.ItemExchange)
        {
            ID = (int)Scene.Lobby;
        }

        SingletonMonoBehaviour<SceneCtrl>.GetInstance().enableIsBacked();
        SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(ID);
    }

    /// <summary>Ons the click button shutter.</summary>
    private void OnClickBtnShutter()
    {
        StartCoroutine(SaveWebCamTexAsync());
    }

    /// <summary>Ons the click help.</summary>
    public void OnClickHelp()
    {
        // Any previous help popup is destroyed first, so only one exists at a time.
        if (m_CommonPopup != null)
        {
            Destroy(m_CommonPopup.gameObject);
        }
        m_WebViewDataCtrl = WebViewDataCtrl.Instance;
        int user_id = new UserDataCtrl().getUser().user_id;
        // Without a WebViewDataCtrl instance nothing is shown.
        if (m_WebViewDataCtrl == null)
            return;

        // Loads the "html_camera" page for the current user and builds the popup in the callback,
        // which receives the URL; the type and flag arguments are not used here.
        StartCoroutine(
            m_WebViewDataCtrl.loadAsyc(
                user_id,
                "html_camera",
                0, 
                true,
                (url, type, flag) =>
                {
                    int tHeight = 0;

                    tHeight = 1480;

                    //共通ポップアップ
                    m_CommonPopup = Instantiate(m_ResCommonPopup).GetComponent<CommonDGPopupCtrl>(); //共通ポップアップ
                    m_CommonPopup.name = "WebViewDetail";
                    m_CommonPopup.setTitle("操作方法");
                    m_CommonPopup.setPanel(new Vector2(-60, tHeight));
                    m_CommonPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
                    m_CommonPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
                    m_CommonPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
                    m_CommonPopup.setMessageType(PopupBase.MessageType.Simple);
                    m_CommonPopup.setMessageArea(false);
                    m_CommonPopup.setMessageTxt(false);
                    m_CommonPopup.setCansel(true);
                    // Parented to the shared popup layer before it opens.
                    m_popupCtrl.setParent(m_CommonPopup.transform);

                    m_CommonPopup.open(); //共通ポップアップOpen

                    // The web view prefab is added after open. Its WebViewCtrl is taken from the
                    // instance the popup returns, so the page opens inside the popup and is bound
                    // to the popup's accept button.
                    m_CommonPopup.setPrefab(m_ResWebViewDetail); //共通ポップアップにWebViewPrefabを追加する。

                    m_WebViewCtrl = m_CommonPopup.getPrefab().GetComponent<WebViewCtrl>(); //PrefabからWebViewCtrlを取得
                    m_WebViewCtrl.openWebView(m_WebViewCtrl.transform, url, m_CommonPopup._btnAccept);

                    //Cancelボタン処理
                    m_CommonPopup.setOnCanselEvent(() =>
                    {
                        // Cancel and OK run the same teardown: close the web view, close the
                        // popup, then destroy the web view object and then the popup object.
                        m_WebViewCtrl.closeWebView();       //共通ポップアップCancel
                        m_CommonPopup.close();               //共通ポップアップClose

                        Destroy(m_WebViewCtrl.gameObject);   //WebViewPrefab破棄
                        Destroy(m_CommonPopup.gameObject);//共通ポップアップ破棄
                    });

                    //OKボタン処理
                    m_CommonPopup.setOKButtonText("OK", false);
                    m_CommonPopup.setOnOKEvent(() =>
                    {
                        m_WebViewCtrl.closeWebView();    //共通ポップアップOK
                        m_CommonPopup.close();            //共通ポップアップClose

                        Destroy(m_WebViewCtrl.gameObject);//WebViewPrefab破棄
                        Destroy(m_CommonPopup.gameObject);//共通ポップアップ破棄
                    });
                })
                );
    }

    /// <summary>アバター回転</summary>
    public void OnPointerDownRotation(int num)
    {
        // num comes from the UI event and is cast straight to RotationType; OnPointerUpRotation
        // stops the rotation by passing None.
        CameraTargetAvatar.RotationType type = (CameraTargetAvatar.RotationType)num;
        m_CameraTargetAvatar.SetRotation(type);
    }

    public void OnPointerUpRotation()
    {
        m_CameraTargetAvatar.SetRotation(CameraTargetAvatar.RotationType.None);
    }

    /// <summary>アバター生成</summary>
    public void OnClickObjectView (UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Before an avatar exists, a click places one at the pointer. Afterwards the click goes to
        // the avatar, and its returned flag shows or hides the controls.
        if (m_CameraTargetAvatar.GetAvatar() != null)
        {
            var active = m_CameraTargetAvatar.OnClickObjectView();
            m_Buttons.SetActive(active);
        }
        else
        {
            m_CameraTargetAvatar.GenerationAvatar(eventData);
        }
    }

    public void OnDragObjectView()
    {
        if (m_CameraTargetAvatar.GetAvatar() != null)
        {
            // Controls are hidden while dragging and shown again on pointer release.
            m_CameraTargetAvatar.OnDragObjectView();
            m_Buttons.SetActive(false);
        }
    }

    public void OnPointerUpObjectView()
    {
        if(m_CameraTargetAvatar.GetAvatar() != null)
        {
            m_CameraTargetAvatar.OnPointerUpObjectView();
            m_Buttons.SetActive(true);
        }
    }

    /// <summary>Ons the click preview.</summary>
    public void OnClickPreview()
    {
        // The preview holds the Texture2D made by SaveWebCamTexAsync. It is encoded to PNG and
        // passed to the share popup with Retry, which the popup can call to resume shooting. The
        // avatar name is passed too, or an empty string when no avatar data was loaded.
        var tex = (Texture2D)m_PhotoPreview.texture;
        m_SharePhotoViewPopup = Instantiate(m_ResPopup).GetComponent<SharePhotoViewPopup>();
        m_SharePhotoViewPopup.name = "SharePhotoViewPopup";
        m_SharePhotoViewPopup.SetPhotoData(Retry, tex.EncodeToPNG(), m_UAData != null ? m_UAData.avatar_name : string.Empty);
        m_popupCtrl.setParent(m_SharePhotoViewPopup.transform);
        m_SharePhotoViewPopup.open();
    }

    /// <summary>カメラを切り替えます</summary>
    private IEnumerator SwitchCameraAsync()
    {
        // Disabled until the new feed has delivered a frame and been fitted, so switches cannot
        // overlap. With no devices the coroutine exits before creating a texture.
        m_SwitchButton.interactable = false;
        var devices = WebCamTexture.devices;
        if (devices.Length == 0)
        {
            yield break;
        }
        string deviceName = string.Empty;
        if (m_CameraType == CameraType.Out)
        {
            deviceName = devices[0].name;
        }
        else
        {
            deviceName = devices[1].name;
        }
        Debug.Log("device name : " + deviceName);
        // An existing feed is stopped and blacked out, and destroyed only after the current frame
        // ends.
        if (m_WebCamTexture != null)
        {
            m_WebCamTexture.Stop();
            m_CameraView.color = Color.black;
            yield return new WaitForEndOfFrame();
            Destroy(m_WebCamTexture);
        }
        invertBackGround();
        // Requests 1920x1080; the device may deliver another size, which is why fitting waits for
        // real frames.
        m_WebCamTexture = new WebCamTexture(deviceName, (int)m_CameraSize.x, (int)m_CameraSize.y);
        m_WebCamTexture.Play();
        m_CameraView.texture = m_WebCamTexture;
        m_CameraQuad.material.mainTexture = m_WebCamTexture;
        m_CameraView.color = Color.white;

        // FitCameraView reads the width, height and videoRotationAngle, so it runs only after a
        // frame has arrived.
        while(!m_WebCamTexture.didUpdateThisFrame)
        {
            yield return null;
        }

        // 描画
        FitCameraView();
        m_SwitchButton.interactable = true;
    }

    /// <summary>Saves the web cam tex async.</summary>
    private IEnumerator SaveWebCamTexAsync()
    {
        //バナーとレイヤー変更
        m_Header.SetActive(false);
        m_Footer.SetActive(false);
        m_Buttons.SetActive(false);
        m_Logo.SetActive(true);
        m_CopyWrite.SetActive(true);
        m_CameraTargetAvatar.TakePicture(false);

        // ReadPixels reads what was rendered, so it runs only after the frame with the changed UI
        // has been drawn.
        yield return new WaitForEndOfFrame();

        Texture2D flipTex;
        Vector2 size;

        if(m_WebCamTexture.videoRotationAngle == 0)
        {
            // The captured area is the view's canvas size times scaleFactor, clamped to the
            // screen, centred on screen and shifted by the anchored position converted to pixels.
            size = new Vector2(Mathf.Min(Screen.width, m_CameraView.rectTransform.sizeDelta.x * m_Canvas.scaleFactor), Mathf.Min(Screen.height, m_CameraView.rectTransform.sizeDelta.y * m_Canvas.scaleFactor));
            flipTex = new Texture2D((int)size.x, (int)size.y, TextureFormat.ARGB32, false);
            flipTex.ReadPixels(new Rect(new Vector2(Screen.width - size.x, Screen.height - size.y) / 2 + m_CameraView.rectTransform.anchoredPosition * m_Canvas.scaleFactor, size), 0, 0);
        }
        else
        {
            // Rotated feeds swap the axes. Example with scaleFactor 1, a 1080x1920 screen and a
            // 1920x1080 view: size is min(1080, 1080) by min(1920, 1920), so 1080x1920, starting
            // at (0,0) plus the anchored offset.
            size = new Vector2(Mathf.Min(Screen.width, m_CameraView.rectTransform.sizeDelta.y * m_Canvas.scaleFactor), Mathf.Min(Screen.height, m_CameraView.rectTransform.sizeDelta.x * m_Canvas.scaleFactor));
            flipTex = new Texture2D((int)size.x, (int)size.y, TextureFormat.ARGB32, false);
            flipTex.ReadPixels(new Rect(new Vector2(Screen.width - size.x, Screen.height - size.y) / 2 + m_CameraView.rectTransform.anchoredPosition * m_Canvas.scaleFactor, size), 0, 0);
        }
        flipTex.Apply();

        // The previous capture is destroyed before it is replaced, so repeated shots do not keep
        // old textures.
        if (m_PhotoPreview.texture != null)
        {
            Destroy(m_PhotoPreview.texture);
        }
        m_PhotoPreview.texture = flipTex;
        m_PhotoPreview.gameObject.SetActive(true);
        
        //フラッシュする
        m_Flush.SetFlush();

        // The live feed stays paused until Retry plays it again.
        m_WebCamTexture.Pause();
    }

    /// <summary>Retries this instance.</summary>
    private void Retry()
    {
        // Undoes SaveWebCamTexAsync; the controls reappear only if the avatar is still selected.
        m_WebCamTexture.Play();
        m_Header.SetActive(true);
        m_Footer.SetActive(true);
        m_Buttons.SetActive(m_CameraTargetAvatar.GetIsSelect());
        m_Logo.SetActive(false);
        m_CopyWrite.SetActive(false);
        m_CameraTargetAvatar.TakePicture(true);
        m_PhotoPreview.gameObject.SetActive(false);
    }
    #endregion ボタンイベント

    /// <summary>エントリータイプ</summary>
    public enum EntryType
    {
        /// <summary>
        /// Members match the entry type strings parsed in getMyAvaterData.
        /// </summary>
        ID = 0,
        Recipe = 1,
        Skill = 2,
        Event = 3,
    }

    /// <summary>CameraType</summary>
    public enum CameraType
    {
        /// <summary>
        /// In uses device index 1 and is drawn mirrored; Out uses device index 0.
        /// </summary>
        In,
        Out
    }
}
