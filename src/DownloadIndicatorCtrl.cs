/*
 * Shows download progress as an image fill, with an optional item counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadIndicatorCtrl : MonoBehaviour
{
    [SerializeField] private Text m_Count;
    [SerializeField] private Image m_Progress;

    public void setProgress(float iProgress)
    {
        m_Count.enabled = false;
        setFillAmount(iProgress);
    }

    public void setProgress(float iProgress, int iIndex, int iLength)
    {
        m_Count.enabled = true;
        // For example, progress 0.456, index 3 and length 10 shows "3 / 10 (45.6 %)".
        m_Count.text = string.Format("{0:0} / {1:0} ({2:0.0} %)", iIndex, iLength, iProgress * 100f);
        setFillAmount(iProgress);
    }

    void setFillAmount(float iProgress)
    {
        // Unity clamps fillAmount to the 0 to 1 range, so progress must be a fraction, not a
        // percentage.
        m_Progress.fillAmount = iProgress;
    }
}
