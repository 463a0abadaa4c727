/*
 * Acts as the container for popups. Other code parents popup objects under it, and two cleanup
 * routines destroy its children: one destroys only leaf children and the other destroys all
 * children, each first gathering them into a list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using BR;

public class PopupCtrl : MonoBehaviour
{
	[SerializeField]private GameObject m_popupBGObject;

	private SharedUICtrl m_sharedUICtrl { get{ return SceneCtrl.GetInstance()._sharedUI; } }

	[Header("Scene")]
	private float screenX;
	private float screenY;
	private float scale;

    [Header("ScenePopup")]
    //シーン遷移時に消すリスト
    [SerializeField]private List<Transform> m_Popup = new List<Transform>();
	
	[Header("Popup")]
    //ポップアップのリスト
    [SerializeField]private List<Transform> m_PopupChild = new List<Transform>();

    private void Awake()
    {
        //画面サイズ
        screenX = (float)Screen.width;
        screenY = (float)Screen.height;
        float mySizeX = 0.75f;
        float monitorSizeX = screenX / screenY;

        // The screen's aspect ratio is divided by 0.75 and then scaled by 0.85; for example, a
        // 1080x1920 screen gives 0.5625 / 0.75 * 0.85 = 0.6375.
        scale=(monitorSizeX/mySizeX)*0.85f;
    }

    public void setParent(Transform iTransform)
    {
       // worldPositionStays is false, so the child keeps its local position and scale under this
       // container.
       iTransform.SetParent(this.transform,false);
    }
    //ポップアップリスト作成
   void setPopupList()
    {
        int childNum = 0;
        foreach (Transform child in transform)
        {
            // Children that have children of their own are skipped, so deletePopupList removes
            // only leaf popups.
            if(child.childCount==0)
            {
               m_PopupChild.Add(child);
            }
                childNum++;
        }
    }
    //ポップアップ削除
    void deletePopupList()
    {
        setPopupList();
        if (m_PopupChild.Count != 0)
        {
            for (int i = 0; i < m_PopupChild.Count; i++)
            {
                // Destroy takes effect at the end of the frame, so these objects still exist until
                // then.
                Destroy(m_PopupChild[i].gameObject);
            }
            m_PopupChild.Clear();
        }
    }
    //シーン遷移時に削除するリスト作成
    void setList()
    {
        int childNum=0;
        foreach(Transform child in transform)
        {
            m_Popup.Add(child);
            childNum++;
        }
    }

    public void deleteList()
    {
        setList();
        //シーン遷移時に消すリスト消去
        if(m_Popup.Count!=0)
        {
            for(int i=0;i<m_Popup.Count;i++)
            {
                Destroy(m_Popup[i].gameObject);
            }
            m_Popup.Clear();
        }
    }
}
