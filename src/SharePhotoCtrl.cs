/*
 * Handles the save and share buttons for a captured photo. Saving lazily loads the common dialog
 * prefab, writes the PNG under external storage's DCIM/Camera, waits for the file, passes the path
 * to the gallery component and shows a popup. Sharing writes a temporary copy once, fetches the
 * user's invitation templates, fills in the character name and opens the SocialWorker chooser,
 * whose callback shows a popup. Both paths need SetPhotoBytes to have run before a tap, and both
 * share the loaded prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR.iOS;

using System;
using System.IO;

using SWorker;

using BR;
public class SharePhotoCtrl : MonoBehaviour
{
    private PopupCtrl m_popupCtrl { get{ return SceneCtrl.GetInstance()._sharedUI._popupCtrl; } }
    
    [Header("Buttons")]
    [SerializeField]
    private Button m_SaveButton;

    [SerializeField]
    private Button m_RetryButton;
    
    [SerializeField]
    private Button m_SnsButton;
    
    [SerializeField]
    private AddImageGalleryCtrl m_AddImageGallery;

    private GameObject m_PopupCommonDG;
    
    private SharePhotoViewPopup m_SharePhotoViewPopup;

    /// <summary>
    /// Set by SetPhotoBytes. Both save paths write these bytes unchanged as the PNG.
    /// </summary>
    private byte[] m_PhotoBytes;
    private string m_CharaName;
    /// <summary>
    /// Null until the first share writes the temporary file, after which later share taps reuse
    /// that same path.
    /// </summary>
    private string m_SnsPath = null;


    public void SetPhotoBytes(byte[] photoBytes, string charaName)
    {
        m_PhotoBytes = photoBytes;
        m_CharaName = charaName;
    }

    // Use this for initialization
    void Start ()
    {
        m_SaveButton.onClick.AddListener(OnClickSaveButton);
        m_RetryButton.onClick.AddListener(OnClickRetryButton);
        m_SnsButton.onClick.AddListener(OnClickSnsButton);
        
        m_SharePhotoViewPopup = FindObjectOfType<SharePhotoViewPopup>();
    }

    IEnumerator SavePhoto()
    {

        // The prefab is loaded once and kept, and CreateResultPopup instantiates it, so it must be
        // loaded before any popup is shown.
        if( m_PopupCommonDG == null ) {
            ResourceRequest commonDG = Resources.LoadAsync<GameObject>( ResourcePath.popup._commonDG );
            yield return commonDG;
            m_PopupCommonDG = commonDG.asset as GameObject;
        }

        string path = string.Empty;

        // android写真を保存するパスの取得
        using  (AndroidJavaClass cls_Environment = new AndroidJavaClass("android.os.Environment")) {
            // getExternalStorageDirectory gives the storage root, and DCIM/Camera is appended to
            // it.
            using( AndroidJavaObject obj_Env = cls_Environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
            {
                 path = obj_Env.Call<string>("toString") + "/DCIM/Camera/";
            }
        }

        if (!Directory.Exists(path)) {
            Directory.CreateDirectory (path);
        }

        // The name is Capture plus six date digits and six time digits (yyMMddHHmmss); the G
        // format inserts the string unchanged.
        string fileName = string.Format ("Capture{0:G}.png", DateTime.Today.ToString ("yyMMdd") + DateTime.Now.ToString ("HHmmss"));
        path += fileName;

        byte[] pngData = m_PhotoBytes;

        Debug.Log("save path : " + path);

        if (path.Length > 0) {
            File.WriteAllBytes (path, pngData);
        }

        while(!File.Exists(path)) yield return null;

        Debug.Log("saved photo");
        // Reached only once the file exists, because the loop above yields one frame at a time
        // until then.
        m_AddImageGallery.ScanMedia(path);
        yield return null;


        CreateResultPopup("端末に保存しました。");
    }

    IEnumerator SaveTempPhoto()
    {

        if( m_PopupCommonDG == null ) {
            ResourceRequest commonDG = Resources.LoadAsync<GameObject>( ResourcePath.popup._commonDG );
            yield return commonDG;
            m_PopupCommonDG = commonDG.asset as GameObject;
        }

        if (m_SnsPath == null ) {
            // Written under Application.persistentDataPath rather than DCIM, using the same
            // timestamp naming as SavePhoto.
            string path = System.IO.Path.Combine( Application.persistentDataPath, string.Format ("Capture{0:G}.png", DateTime.Today.ToString ("yyMMdd") + DateTime.Now.ToString ("HHmmss"))); byte[] pngData = m_PhotoBytes;
            if (path.Length > 0) {
                File.WriteAllBytes (path, pngData);
            }

            while(!File.Exists(path)) yield return null;

            Debug.Log("saved sns photo");
            m_SnsPath = path;
        }

        InvitationDataCtrl invitationDataCtrl = InvitationDataCtrl.Instance;
        // Waits for the invitation query for the current user to finish before the list is read.
        yield return invitationDataCtrl.selectInvitation( new UserDataCtrl().getUser().user_id );
        var dataList = invitationDataCtrl.getInvitation();
        // Only the entry typed ShareTwitter supplies the template, and every {#avatar_name} in it
        // is replaced with m_CharaName.
        MInvitationVEntity data = dataList.Where( arg => arg.invitation_type == "ShareTwitter").FirstOrDefault();
        
        string shareText = data.invitation_message;
        shareText = shareText.Replace("{#avatar_name}",m_CharaName);
        SocialWorker.CreateChooser( shareText, m_SnsPath, OnCompleteSNS);
    }

    public void OnCompleteSNS(SocialWorkerResult result)
    {
        Debug.Log(result.ToString());
        // The same message is shown whatever the result, which is only logged.
        CreateResultPopup("シェアを終了しました。");
    }

    /// <summary>
    /// Builds a single-button completion dialog from the loaded prefab, parents it under the shared
    /// popup container and opens it. OK only closes it.
    /// </summary>
    private void CreateResultPopup( string popupText )
    {
        CommonDGPopupCtrl resultPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
        resultPopup.name = "ShareComplete";

        m_popupCtrl.setParent(resultPopup.transform);
        resultPopup.setTitle( "完了" );
        resultPopup.setPanel(new Vector2 (-160f, 950f));
        resultPopup.setMessage (new Vector2 (0f, 30f), new Vector2 (-80f, -320f));
        resultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
        resultPopup.setMessageType(PopupBase.MessageType.Simple);
        resultPopup.setMessageArea(true);
        resultPopup.setMessageTxt(true);
        resultPopup.setMessage(popupText);
        resultPopup.setCansel(false);
        resultPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        resultPopup.setOKButtonText("OK", false);

        resultPopup.setOnOKEvent (() => {
            resultPopup.close ();
        });
        
        resultPopup.open();
    }

    void OnClickSaveButton()
    {
        StartCoroutine( SavePhoto() );
    }

    void OnClickRetryButton()
    {

        m_SharePhotoViewPopup.Retry();
    }

    void OnClickSnsButton()
    {
        StartCoroutine( SaveTempPhoto() );
    }
}
