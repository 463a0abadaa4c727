/*
 * Configures a popup that shows either one OK button or an accept and reject pair, plus an
 * optional cancel button. Callers set texts, the button layout and handlers, then call open. open
 * shows only the buttons for the chosen type before PopupBase opens the popup.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using AssetBundles;

public class SearchSortPopup : PopupBase
{
	public Text _txtButton;
	/// <summary>
	/// When true, open shows the cancel button.
	/// </summary>
	public bool _canselButton;
	public enum ButtonType : int
	{
		Single = 0,
		Double,
	}

	[Space]
	public ButtonType _buttonType = ButtonType.Single;

	[Header("Cansel")]
	public Text _txtCansel;
	public Button _btnCansel;

	[Header("Single")]
	public Text _txtOK;
	public Button _btnOK;

	[Header("Double")]
	public Text _txtAccept;
	public Button _btnAccept;
	public Text _txtReject;
	public Button _btnReject;

	[Space]
	public bool _disableOnButtonClicked = true;

	private UnityEvent m_OnCanselClideked { get { return _btnCansel.onClick; } }
	private UnityEvent m_OnOKClideked { get { return _btnOK.onClick; } }
	private UnityEvent m_OnAcceptClideked { get { return _btnAccept.onClick; } }
	private UnityEvent m_OnRejectClideked { get { return _btnReject.onClick; } }

	public void setButtonTitle(string iText)
	{
		_txtButton.text = iText;
	}

	public void setOKButtonText(string iText)
	{
		_txtOK.text = iText;
	}

	public void setAcceptButtonText(string iText)
	{
		_txtAccept.text = iText;
	}

	public void setRejectButtonText(string iText)
	{
		_txtReject.text = iText;
	}

	public void setOnCanselEvent(UnityAction iAction)
	{
		setButtonEvent(m_OnCanselClideked, iAction);
	}

	public void setOnOKEvent(UnityAction iAction)
	{
		setButtonEvent(m_OnOKClideked, iAction);
	}

	public void setOnAcceptEvent(UnityAction iAction)
	{
		setButtonEvent(m_OnAcceptClideked, iAction);
	}

	public void setOnRejectEvent(UnityAction iAction)
	{
		setButtonEvent(m_OnRejectClideked, iAction);
	}

	/// <summary>
	/// Takes effect at the next open, since button visibility is only changed there.
	/// </summary>
	public void setButtonType(ButtonType iButtonType)
	{
		_buttonType = iButtonType;
	}
	
	public void setCanselType(bool iCanselType)
	{
		_canselButton = iCanselType;
	}

	public override void open()
	{
		bool tFlg = true;
		_btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
		_btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
		_btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);
		_btnCansel.gameObject.SetActive(_canselButton == tFlg);

		base.open();
	}

	private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		// Clearing runtime listeners keeps repeated setup from stacking handlers;
		// RemoveAllListeners does not remove listeners set in the Inspector.
		iEvent.RemoveAllListeners();

		if (iAction != null)
		{
			iEvent.AddListener(iAction);
		}

		// close is added after the action, so the action runs first. The flag is read now, so
		// changing it later does not affect buttons already set up.
		if (_disableOnButtonClicked)
		{
			iEvent.AddListener(close);
		}
	}
}
