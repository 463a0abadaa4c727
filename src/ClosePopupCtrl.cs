/*
 * Popup showing either one OK button or an accept/reject pair, plus an optional cancel button. The
 * choice comes from _buttonType and _canselButton at the moment open runs. Each setOn...Event call
 * replaces that button's listeners with the given action. When _disableOnButtonClicked is true it
 * also appends close, so a press dismisses the popup after the action. setButtonType and
 * setCanselType only store flags, so call them before open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ClosePopupCtrl : PopupBase
{
	public enum ButtonType
	{
		Single,
		Double
	}

	public bool _canselButton;
	[Space]
	public ButtonType _buttonType;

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

    private UnityEvent m_OnCanselClideked
	{
		get { return _btnCansel.onClick; }
	}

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
		bool s_boolean = true;
		this._btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
		this._btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
		this._btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);
		// The cancel button is shown only when _canselButton is true. Its default is false, so it
		// stays hidden unless set.
		this._btnCansel.gameObject.SetActive(_canselButton == s_boolean);

		base.open();
	}

	void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		// RemoveAllListeners drops listeners added from script but keeps persistent ones wired in
		// the Inspector.
		iEvent.RemoveAllListeners();

		// A null action still leaves close attached, which gives a button that only dismisses the
		// popup.
		if(iAction != null)
		{
			iEvent.AddListener(iAction);
		}
		if(_disableOnButtonClicked)
		{
			// close is added after the action, and UnityEvent calls listeners in the order they
			// were added, so the action runs first.
			iEvent.AddListener(close);
		}
	}
}
