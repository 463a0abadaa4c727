/*
 * Base of the popups. open shows the popup and then calls the opened handler; close hides it and
 * then calls the closed handler, which may destroy it. The title and message texts sit in the
 * popup; the message type says whether the message shows in the simple area or the scrollable one
 * (Message and WebView are the kinds of an information entry).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupBase : MonoBehaviour
{
	public enum MessageType
	{
		Simple,
		Scrollable,
		Message,
		WebView
	}

	[Header("Text")]
	public Text _title;
	public MessageType _messageType;
	public RectTransform _simpleMessageArea;
	public Text _message;
	public RectTransform _scrollableMessageArea;
	public Text _scrollableMessage;

	private UnityAction m_OnOpened;
	private UnityAction m_OnClosed;

	public void setTitle(string iTitle)
	{
		_title.text = iTitle;
	}

	public void setMessage(string iMessage)
	{
		_message.text = iMessage;
		_scrollableMessage.text = iMessage;
	}

	public void setMessageType(MessageType iMessageType)
	{
		_messageType = iMessageType;
		_simpleMessageArea.gameObject.SetActive(iMessageType == MessageType.Simple);
		_scrollableMessageArea.gameObject.SetActive(iMessageType == MessageType.Scrollable);
	}

	public void setOnOpenedEvent(UnityAction iAction)
	{
		m_OnOpened = iAction;
	}

	public void setOnClosedEvent(UnityAction iAction)
	{
		m_OnClosed = iAction;
	}

	public virtual void open()
	{
		gameObject.SetActive(true);
		if (m_OnOpened != null) m_OnOpened();
	}

	public virtual void close()
	{
		gameObject.SetActive(false);
		if (m_OnClosed != null) m_OnClosed();
	}
}
