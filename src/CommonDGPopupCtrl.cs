/*
 * Configurable popup that sizes its panel and message area and shows one of three button layouts
 * plus an optional cancel button. It can also host an instantiated prefab inside its message area.
 * Callers set flags, sizes, texts and handlers first. open then applies them in order: background,
 * prefab reparenting for the Little type, sizes, then button visibility. The message area follows
 * the inherited _messageType: Simple uses _simpleMessageArea and Scrollable uses
 * _scrollableMessageArea.
 */
using UnityEngine;
using BR;
using UnityEngine.UI;
using UnityEngine.Events;

public class CommonDGPopupCtrl : PopupBase
{
	public enum PrefabType
	{
		None = 0,
        Little
	}

	public enum ButtonType
	{
		None = 0,
		Single,
		Double
	}

	[Space]
	public PrefabType _prefabType;

	[Space]
	public ButtonType _buttonType;

	[Header("Scene Popup")] 
	public GameObject m_ResPopup;

	[Header("BackGround")]
	public Image _background;
	/// <summary>
	/// open sets this to true every time, so the background image is enabled on each open.
	/// </summary>
	bool _backgroundflg;

	[Header("PopupSize")]
	public RectTransform m_panel;
	public RectTransform m_message;
	/// <summary>
	/// These are sizeDelta values. With stretched anchors, a width of -160 makes the panel 160
	/// units narrower than its anchor span.
	/// </summary>
	public Vector2 _panelSize = new Vector2(-160, 1200);
	public Vector2 _messageSize = new Vector2(-80, -360);
	public Vector2 _messagePosition = new Vector2(0, 50);

	[Header("Cansel")]
	bool _canselflg;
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

	PopupCtrl m_popupCtrl
	{
		get { return SceneCtrl.GetInstance()._sharedUI._popupCtrl; }
	}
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

	public void setOKButtonText(string iText,bool ibool = false)
	{
		if (ibool) {
			// With ibool true, text longer than six characters is split after the sixth character,
			// so "ABCDEFGH" shows as "ABCDEF" over "GH".
			if (iText.Length > 6) {
				string l_text1 = iText.Substring (0, 6);
				string l_text2 = iText.Substring (6);
				_txtOK.text = string.Format ("{0}\n{1}", l_text1, l_text2);
			} else {
				_txtOK.text = iText;
			}
		} else {
			_txtOK.text = iText;
		}

	}

	public void setAcceptButtonText(string iText,bool ibool = false)
	{
		if (ibool) {
			// Uses the same six-character split as setOKButtonText.
			if (iText.Length > 6) {
				string l_text1 = iText.Substring (0, 6);
				string l_text2 = iText.Substring (6);
				_txtAccept.text = string.Format ("{0}\n{1}", l_text1, l_text2);
			} else {
				_txtAccept.text = iText;
			}
		} else {
			_txtAccept.text = iText;
		}
	}

	public void setRejectButtonText(string iText,bool ibool = false)
	{
		if (ibool) {
			if (iText.Length > 6) {
				string l_text1 = iText.Substring (0, 6);
				string l_text2 = iText.Substring (6);
				_txtReject.text = string.Format ("{0}\n{1}", l_text1, l_text2);
			} else {
				_txtReject.text = iText;
			}
		} else {
			_txtReject.text = iText;
		}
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

	public void setPrefabType(PrefabType iPrefabType)
	{
		_prefabType = iPrefabType;
	}

	public void setButtonType(ButtonType iButtonType)
	{
		_buttonType = iButtonType;
	}

	public void setCansel(bool ibool)
	{
		_canselflg = ibool;
	}

	public void setMessageArea(bool ibool)
	{
		// Only toggles the Image on the scrollable area, so a Simple message type is left
		// untouched.
		if (_messageType == MessageType.Scrollable) {
			Image l_image = _scrollableMessageArea.GetComponent<Image> ();
			l_image.enabled = ibool;
		}
	}

	public void setMessageTxt(bool ibool)
	{
		// Hides or shows the text object that matches the current message type.
		if (_messageType == MessageType.Simple) {
			_message.gameObject.SetActive (ibool);
		} else if (_messageType == MessageType.Scrollable) {
			_scrollableMessage.gameObject.SetActive (ibool);
		}
	}

	public override void open()
	{
		_backgroundflg = true;
		// Falls back to this object's own Image when no background is assigned.
		if (_background == null) {
			_background = transform.GetComponent<Image> ();
		}

		// The hosted prefab is reparented only for the Little type. For None it stays where
		// Instantiate placed it, at the scene root.
		if(_prefabType == PrefabType.Little)
		{
			setSceneObject();
		}

		_background.enabled = _backgroundflg;

		setSceneSize (_panelSize, _messagePosition, _messageSize);

		this._btnCansel.gameObject.SetActive(_canselflg);
		this._btnOK.gameObject.SetActive(_buttonType == ButtonType.Single);
		this._btnAccept.gameObject.SetActive(_buttonType == ButtonType.Double);
		this._btnReject.gameObject.SetActive(_buttonType == ButtonType.Double);

		base.open();
	}

	public override  void close()
	{
		base.close();
	}

	void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		iEvent.RemoveAllListeners();

		if(iAction != null)
		{
			iEvent.AddListener(iAction);
		}
		if(_disableOnButtonClicked)
		{
			iEvent.AddListener(close);
		}
	}

	void setSceneObject()
	{
		RectTransform l_parentObj = null;
		// If _messageType is neither Simple nor Scrollable, l_parentObj stays null and SetParent
		// moves the prefab to the root.
		if (_messageType == MessageType.Simple) {
			l_parentObj = _simpleMessageArea;
		} else if (_messageType == MessageType.Scrollable) {
			l_parentObj = _scrollableMessageArea;
		}

		if(m_ResPopup != null)
		{
			// worldPositionStays is false, so the prefab keeps its local layout values inside the
			// message area's space.
			m_ResPopup.transform.SetParent(l_parentObj,false);
		}
	}

	void setSceneSize(Vector2 iPanel, Vector2 iMessagePos, Vector2 iMessageSize)
	{
		//Scene側でサイズを指定する場合
		if (_messageType == MessageType.Simple) {
			m_message = _simpleMessageArea;
		} else if (_messageType == MessageType.Scrollable) {
			m_message = _scrollableMessageArea;
		}
		// Sizes and position are written straight to the RectTransforms, so the values from
		// setPanel and setMessage take effect at the next open.
		m_panel.sizeDelta = iPanel;
		m_message.sizeDelta = iMessageSize;
		m_message.anchoredPosition = iMessagePos;
	}

	/// <summary>
	/// Only stores the size; setSceneSize applies it during open.
	/// </summary>
	public void setPanel(Vector2 vector2)
	{
		_panelSize = vector2;
	}

	public void setMessage(Vector2 position, Vector2 size)
	{
		_messagePosition = position;
		_messageSize = size;
	}

	public void setPrefab(GameObject gameObject)
	{
		// Stores a new instantiated copy rather than the passed asset. getPrefab returns that
		// copy.
		m_ResPopup =  (GameObject)Instantiate(gameObject); 
	}

	public GameObject getPrefab()
	{
		return m_ResPopup;
	}
}
