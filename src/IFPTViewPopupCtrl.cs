/*
 * Popup of the home screen with two pages, news (IF) and gifts (PT), switched by two toggles. It
 * is a CommonDGPopupCtrl, so its buttons, texts and sizes are set as for any such popup.
 * m_popupType keeps the page last shown, so that a detail popup opened from a page comes back to
 * it through setPageCtrl. Showing the news page fills its list through the InformationCtrl under
 * this popup, and the gift page its list through the PresentCtrl. Each toggle carries a "new"
 * mark, and the gift page shows whether gifts are received automatically.
 */
using UnityEngine;
using UnityEngine.UI;

public class IFPTViewPopupCtrl : CommonDGPopupCtrl
{
	public enum PopupType
	{
		Information = 0,
		Present
	}

	[Header("Page")]
	public PopupType m_popupType;
	/// <summary>Both indexed by PopupType.</summary>
	[SerializeField] private Toggle[] _pageToggles;
	[SerializeField] private GameObject[] _pageObjects;
	/// <summary>Parents of the news buttons and of the gift buttons.</summary>
	[SerializeField] private RectTransform _informationContent;
	[SerializeField] private RectTransform _presentContent;

	[Header("New")]
	[SerializeField] private GameObject _informationNew;
	[SerializeField] private GameObject _presentNew;

	[Header("Present")]
	[SerializeField] private GameObject _presentAutoReturnMark;

	void Awake()
	{
		for (int i = 0; i < _pageToggles.Length; i++)
		{
			PopupType aType = (PopupType)i;
			_pageToggles[i].onValueChanged.AddListener((isOn) =>
			{
				if (isOn && m_popupType != aType)
				{
					setPageCtrl(aType);
				}
			});
		}
	}

	/// <summary>Shows the page of iViewType ("PT" or "Present" for gifts, anything else news).</summary>
	public void open(string iViewType)
	{
		setPageCtrl((iViewType == "PT" || iViewType == PopupType.Present.ToString()) ? PopupType.Present : PopupType.Information);
		open();
	}

	/// <summary>Shows one page and hides the other; the news page loads its list once, the gift page each time.</summary>
	public void setPageCtrl(PopupType iPopupType)
	{
		m_popupType = iPopupType;
		for (int i = 0; i < _pageObjects.Length; i++)
		{
			_pageObjects[i].SetActive(i == (int)iPopupType);
			_pageToggles[i].isOn = i == (int)iPopupType;
		}

		if (iPopupType == PopupType.Information)
		{
			InformationCtrl aInformationCtrl = GetComponentInChildren<InformationCtrl>();
			aInformationCtrl.SetParent(_informationContent);
			StartCoroutine(aInformationCtrl.loadNoticeList());
		}
		else
		{
			PresentCtrl aPresentCtrl = GetComponentInChildren<PresentCtrl>();
			aPresentCtrl.SetParent(_presentContent);
			StartCoroutine(aPresentCtrl.loadPresentList());
		}
	}

	public void setInformationNew(bool iNew)
	{
		_informationNew.SetActive(iNew);
	}

	public void setPresentNew(bool iNew)
	{
		_presentNew.SetActive(iNew);
	}

	/// <summary>Whether the user's gifts are received automatically (ap_auto_return).</summary>
	public void setPresentFlg(bool iAutoReturn)
	{
		_presentAutoReturnMark.SetActive(iAutoReturn);
	}
}
