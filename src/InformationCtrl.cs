/*
 * Builds the scrollable list of information entries from InformationDataCtrl and keeps their read
 * state in step. loadNoticeList fetches the records, loads the button prefab asynchronously and
 * creates one pooled IFButtonCtrl per record under the parent given by SetParent. Tapping a button
 * opens its message or URL popup and, for an unread record, reports it as read. clearData destroys
 * the pool and drops the records so that the next loadNoticeList builds the list again, and it
 * refreshes the new-badge states on the view popup and the home icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BR;

public class InformationCtrl : MonoBehaviour
{
    private List<MInfomationVEntity> m_IFDataList;
    /// <summary>
    /// Null until the first button is created; loadNoticeList treats a non-null pool as a list that
    /// is already built.
    /// </summary>
    private List<GameObject> m_IFButtonPool;
    private GameObject m_ResIFButton;
    private RectTransform m_Parent;

    private Sc06Home m_sc06Home;
    private IFPTViewPopupCtrl m_ifptViewPopupCtrl;
    private InformationDataCtrl m_informationDataCtrl;

    void Awake()
    {
        m_sc06Home = FindObjectOfType<Sc06Home>();
        m_informationDataCtrl = InformationDataCtrl.Instance;
        m_ifptViewPopupCtrl = FindObjectOfType<IFPTViewPopupCtrl>();
    }

    public IEnumerator loadNoticeList()
    {
        // Skips reloading while a list is already built; only clearData resets the pool to null.
        if (m_IFButtonPool != null) { yield break; }

        m_IFDataList = m_informationDataCtrl.getInfomationList();

        // With no records the badges are refreshed and no prefab is loaded, so the pool stays null
        // and a later call tries again.
        if (m_IFDataList == null || m_IFDataList.Count == 0)
        {
            m_sc06Home.setIFPTIcon();
            m_ifptViewPopupCtrl.setInformationNew(false);   
            Debug.LogWarning("Has no IFDatas.");
            yield break;
        }


        //Create IFButton
        ResourceRequest request = (ResourceRequest)Resources.LoadAsync<GameObject>(ResourcePath.popupElement._ifButton);
        yield return request;
        m_ResIFButton = request.asset as GameObject;
        createNoticeList();

        yield return null;
    }

    void createNoticeList()
    {
        // Every pooled button is hidden first so getFreeIFButton can hand them out again from the
        // start of the pool.
        if (m_IFButtonPool != null)
        {
            for (int i = 0; i < m_IFButtonPool.Count; i++)
                m_IFButtonPool[i].SetActive(false);
        }

        for (int i = 0; i < m_IFDataList.Count; i++)
        {
            var obj = getFreeIFButton();
            obj.SetActive(true);
            var buttonCtrl = obj.GetComponent<IFButtonCtrl>();


            // View type "0" is a plain message and passes the text; any other value is treated as
            // a web view and passes the URL instead of text.
            if (m_IFDataList[i].info_view_type == "0")  
            {
                buttonCtrl.SetIFList(
                    m_IFDataList[i].info_title,
                    m_IFDataList[i].info_type,
                    m_IFDataList[i].info_start_at,
                    m_IFDataList[i].info_end_at,
                    m_IFDataList[i].info_view_type,
                    m_IFDataList[i].info_text,
                    m_IFDataList[i].read_flg);
            }
            else
            {  
                buttonCtrl.SetIFList(
                    m_IFDataList[i].info_title,
                    m_IFDataList[i].info_type,
                    m_IFDataList[i].info_start_at,
                    m_IFDataList[i].info_end_at,
                    m_IFDataList[i].info_view_type,
                    string.Empty,
                    m_IFDataList[i].read_flg,
                    m_IFDataList[i].info_url);           
            }


            // reference 参照するのでローカル変数にする必要あり
            int infoID = m_IFDataList[i].info_id;
            // The read flag is captured as it was when the list was built; tapping does not change
            // it, and only a rebuild reads it again.
            string readflg = m_IFDataList[i].read_flg;
            if (m_IFDataList[i].info_view_type == "0")
            {
                buttonCtrl.setOnTappedEvent(
                (IFButtonCtrl button) =>
                {
                    buttonCtrl.onClickBtnToIFMessagePopup();

                    // An unread entry hides its marker and runs the read report on the AppCtrl
                    // instance rather than on this component. An already read entry clears the
                    // list at once so the badges are recomputed.
                    if (readflg.Equals("0"))
                    {
                        buttonCtrl.setNew(infoID);
                        AppCtrl.GetInstance().StartCoroutine(setInforeadflg(infoID));
                    }
                    else
                    {
                        clearData();
                    }
                });
            }
            else
            {
                buttonCtrl.setOnTappedEvent(
                (IFButtonCtrl button) =>
                {
                    buttonCtrl.onClickBtnToIFUrlPopup();

                    if (readflg.Equals("0"))
                    {
                        buttonCtrl.setNew(infoID);
                        AppCtrl.GetInstance().StartCoroutine(setInforeadflg(infoID));
                    }
                    else
                    {
                        clearData();
                    }
                });
            }

        }
    }

    /// <summary>
    /// get Free IfpopupButton
    /// </summary>
    /// <returns></returns>
    GameObject getFreeIFButton()
    {
        if (m_IFButtonPool == null)
            m_IFButtonPool = new List<GameObject>();


        // Reuses the first inactive button. A fresh one is parented under m_Parent, which
        // SetParent must have set, and is returned inactive for the caller to activate.
        for (int i = 0; i < m_IFButtonPool.Count; i++)
        {
            if (!m_IFButtonPool[i].activeSelf)
                return m_IFButtonPool[i];
        }

        GameObject newObj = (GameObject)Instantiate(m_ResIFButton);
        newObj.transform.SetParent(m_Parent.transform, false);
        m_IFButtonPool.Add(newObj);

        newObj.SetActive(false);
        return newObj;
    }

    void clearData()
    {
        // Clears only when both the records and the pool exist, but the badge refresh below runs
        // either way.
        if (m_IFDataList != null && m_IFButtonPool != null) 
        {
            m_IFDataList.Clear();
            m_IFDataList = null;
            for (int i = 0; i < m_IFButtonPool.Count; i++)
                GameObject.Destroy(m_IFButtonPool[i].gameObject);
            m_IFButtonPool.Clear();
            m_IFButtonPool = null;
        }

        m_ifptViewPopupCtrl.setInformationNew(m_informationDataCtrl.getInformationReleasable());
        m_sc06Home.setIFPTIcon();
    }

    IEnumerator setInforeadflg(int infoID)
    {
        // Hands clearData to setUserInfo as its callback, so the list reset is passed to the data
        // controller.
        yield return m_informationDataCtrl.setUserInfo(infoID, clearData);
    }

    public void SetParent(RectTransform rect)
    {
        m_Parent = rect;
    }

    /// <summary>
    /// Lets outside callers reset the list and refresh the badges.
    /// </summary>
    public void clearIF()
    {
        clearData();
    }
}
