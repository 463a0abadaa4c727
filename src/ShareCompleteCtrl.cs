/*
 * Shows the completion panel after a save or share. It sets the message for the given kind and
 * wires two buttons: one returns to the previous scene and closes the enclosing share popup, and
 * the other hands off to that popup's retry path.
 */
using UnityEngine;
using UnityEngine.UI;

using BR;

public class ShareCompleteCtrl : MonoBehaviour
{
    [Header("Buttons")]
    [SerializeField]
    private Button m_BackCollectionsButton;

    [SerializeField]
    private Button m_RetryButton;

    [SerializeField]
    private Text m_CompleteText;

    /// <summary>
    /// Found by type in Start, so one SharePhotoViewPopup is expected in the scene, and both button
    /// handlers depend on it.
    /// </summary>
    private SharePhotoViewPopup m_SharePhotoViewPopup;

    // Use this for initialization
    void Start ()
    {
        m_SharePhotoViewPopup = FindObjectOfType<SharePhotoViewPopup>();
    }
    
    public void SetShareComplete(CompleteType type)
    {

        switch (type) {
        case CompleteType.Save:
            m_CompleteText.text = "保存が完了しました。\n撮影を続けますか?";
            break;
        case CompleteType.Share:
            m_CompleteText.text = "シェアが完了しました。\n撮影を続けますか?";
            break;
        }

        m_BackCollectionsButton.onClick.AddListener(OnClickBackCollectionsButton);
        m_RetryButton.onClick.AddListener(OnClickRetryButton);
    }

    void OnClickBackCollectionsButton()
    {

        int prev = SceneCtrl.GetInstance().popPrevScene();
        // A previous GachaSelect is replaced by GachaResult, so going back lands on the result
        // screen instead.
        if ( prev == (int)TAPP_SCENE.GachaSelect ) {
            prev = (int)TAPP_SCENE.GachaResult;
        }

        SceneCtrl.GetInstance().enableIsBacked();
        AppSceneManager.GetInstance().changeScene(prev);
        m_SharePhotoViewPopup.close();
    }

    void OnClickRetryButton()
    {
        m_SharePhotoViewPopup.Retry();
    }

    public enum CompleteType
    {
        Save,
        Share,
    }
}
