/*
 * The gift page of the home screen's news and gifts popup: one PTButtonCtrl for each gift waiting
 * in the present box (PresentDataCtrl). Tapping a gift receives it on the server and shows what it
 * was; onClickBtnToBulk receives them all, and onClickBtnToAutoReturn switches whether AP gifts are
 * received as they come.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PresentCtrl : MonoBehaviour
{
	private RectTransform m_Parent;
	private List<GameObject> m_PTButtonList = new List<GameObject>();
	private GameObject m_ResPTButton;

	private Sc06Home m_sc06Home;
	private IFPTViewPopupCtrl m_ifptViewPopupCtrl;
	private PresentDataCtrl m_presentDataCtrl;

	void Awake()
	{
		m_sc06Home = FindObjectOfType<Sc06Home>();
		m_ifptViewPopupCtrl = GetComponentInParent<IFPTViewPopupCtrl>();
		m_presentDataCtrl = PresentDataCtrl.Instance;
	}

	public IEnumerator loadPresentList()
	{
		if (m_ResPTButton == null)
		{
			ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._ptButton);
			yield return request;
			m_ResPTButton = request.asset as GameObject;
		}

		foreach (GameObject aButton in m_PTButtonList)
			Destroy(aButton);
		m_PTButtonList.Clear();

		List<TUserPresentBoxVEntity> aPresentList = m_presentDataCtrl.getPresentBoxList("0");
		if (aPresentList == null) { yield break; }

		foreach (TUserPresentBoxVEntity aPresent in aPresentList)
		{
			GameObject newObj = Instantiate(m_ResPTButton);
			newObj.transform.SetParent(m_Parent, false);
			m_PTButtonList.Add(newObj);

			PTButtonCtrl buttonCtrl = newObj.GetComponent<PTButtonCtrl>();
			buttonCtrl.setPresent(aPresent);
			buttonCtrl.setOnTappedEvent(() =>
			{
				StartCoroutine(m_presentDataCtrl.saveAsyc(1, aPresent.present_box_id, new UserDataCtrl(), (iApiType) =>
				{
					setReceived();
					buttonCtrl.onClickBtnToPTContentPopup();
				}));
			});
		}
	}

	public void SetParent(RectTransform rect)
	{
		m_Parent = rect;
	}

	public void onClickBtnToBulk()
	{
		int aPresentNum = m_presentDataCtrl.getPresentBoxList("0").Count;
		StartCoroutine(m_presentDataCtrl.saveAsyc(2, 0, new UserDataCtrl(), (iApiType) =>
		{
			setReceived();
			m_sc06Home.onClickBtnToPTBulkPopup(aPresentNum);
		}));
	}

	public void onClickBtnToAutoReturn()
	{
		StartCoroutine(m_presentDataCtrl.setUserBulkReturn(new UserDataCtrl(), m_ifptViewPopupCtrl.setPresentFlg));
	}

	private void setReceived()
	{
		m_ifptViewPopupCtrl.setPresentNew(m_presentDataCtrl.getPresentReleasable());
		m_sc06Home.setIFPTIcon();
		StartCoroutine(loadPresentList());
	}
}
