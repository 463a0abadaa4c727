/*
 * Popup showing either a single OK button or an accept/reject pair, chosen by _buttonType when
 * open runs. Each handler setter replaces that button's script listeners with the given action. If
 * _disableOnButtonClicked is set, it appends close, so the popup dismisses after the action. Texts
 * and handlers can be set in any order, but setButtonType must come before open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CommonPopupCtrl : PopupBase
{
	public enum ButtonType
	{
		Single,
		Double
	}

	[Space]
	public ButtonType _buttonType;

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

	private UnityEvent m_OnOKClideked
	{
		get { return _btnOK.onClick; }
	}

	private UnityEvent m_OnAcceptClideked
	{
		get { return _btnAccept.onClick; }
	}

	private UnityEvent m_OnRejectClideked
	{
		get { return _btnReject.onClick; }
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

	public void setButtonType(ButtonType iButtonType)
	{
		_buttonType = iButtonType;
	}

	public override void open()
	{
		// Exactly one layout is visible, because each button's active state is derived from the
		// same enum value.
		this._btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
		this._btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
		this._btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);

		base.open();
	}

	void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		iEvent.RemoveAllListeners();

		if(iAction != null)
		{
			iEvent.AddListener(iAction);
		}
		// With the flag off, the popup stays open after a press until the caller closes it.
		if(_disableOnButtonClicked)
		{
			iEvent.AddListener(close);
		}
	}
}
