/*
 * Hosts the two panels of the share flow, switching between the photo panel and the completion
 * panel, and keeps a retry callback supplied by the caller.
 */
using UnityEngine;
using UnityEngine.UI;

using BR;

public class SharePhotoViewPopup : PopupBase
{
    [SerializeField]
    private SharePhotoCtrl m_SharePhoto;
    [SerializeField]
    private ShareCompleteCtrl m_ShareComplete;

    private UnityEngine.Events.UnityAction m_RetryCallback = null;


    /// <summary>
    /// Resets to the photo panel each time, so a reused popup starts on the share view.
    /// </summary>
    public void SetPhotoData(UnityEngine.Events.UnityAction callback, byte[] photoBytes, string charaName)
    {
        m_RetryCallback = callback;

        m_SharePhoto.SetPhotoBytes(photoBytes, charaName);

        m_SharePhoto.gameObject.SetActive(true);
        m_ShareComplete.gameObject.SetActive(false);
    }

    public void Retry()
    {
        // The callback is optional, and the popup closes either way.
        if (m_RetryCallback != null )
        {
            m_RetryCallback();
        }

        close();
    }

    public void ShareCompleate( ShareCompleteCtrl.CompleteType type )
    {
        m_SharePhoto.gameObject.SetActive(false);
        m_ShareComplete.gameObject.SetActive(true);

        m_ShareComplete.SetShareComplete(type);
    }

    public enum PopupType
    {
        Share,
        Complete,
    }
}
