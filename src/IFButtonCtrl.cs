/*
 * Drives one entry in the information list. InformationCtrl passes a record to SetIFList, which
 * fills the title and start-time text and shows the unread marker. It also picks a label sprite
 * from the category and stores either the message text or a URL, depending on the view type.
 * setOnTappedEvent wires the button's single callback. The two onClick methods forward the stored
 * title, sprite name and message or URL to the Sc06Home found in Start.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using BR;

public class IFButtonCtrl : MonoBehaviour 
{
    public enum MessageType {
        Message,
        WebView,
    }

    public enum ColorType {
        ACement,
        Event,
        UPdate,
    }

    /// <summary>
    /// Set from the parsed view type; it tells which of m_Message or m_URL holds this entry's
    /// content.
    /// </summary>
    public MessageType _messageType;

    public MInfomationVEntity _entityAC{ get; private set;}

    private Sc06Home m_sc06Home;

    [SerializeField] GameObject  m_New;

    [SerializeField] Text  m_TitleTxt;

    [SerializeField] Text  m_StartDateTxt;

    [SerializeField] Image m_Label;

    [SerializeField] Button m_Button;

    /// <summary>
    /// Remembered so the popups can show the same label as the list entry.
    /// </summary>
    private string m_SpriteName;

    private string m_Message;

    private string m_URL;

    public delegate void OnTapped(IFButtonCtrl iButton);

    // Use this for initialization
    void Start () 
    {
        m_sc06Home = FindObjectOfType<Sc06Home>();
    }

    IEnumerator setSprite(string spriteName)
    {
        // Loads asynchronously from the label folder, so the image keeps its previous sprite until
        // the request completes.
        ResourceRequest request = (ResourceRequest)Resources.LoadAsync<Sprite>( Path.Combine(ResourcePath.home._iflabel, spriteName));
        yield return request;
        Sprite asset = request.asset as Sprite;
        m_Label.sprite = asset;
    }


    private void setMessageType(MessageType iMessageType)
    {
        _messageType = iMessageType;
    }


    public void setNew(int iID)
    {
        // Hides the unread marker once the entry has been opened.
        m_New.SetActive(false);
    }

    /// <summary>
    /// NewButtonに反映させる、カレントのIF内容
    /// </summary>
    public void SetIFList(string iTitle, string iEvent, string iStartDate, string iEndDate, string iMessageType, string iMessage, string iReadflg, string iUrl = "")
    {
        m_TitleTxt.text = iTitle;
        SetColor(iEvent);

        // Keeps the first 16 characters of the start timestamp; a shorter string makes Substring
        // throw.
        string start_at = iStartDate.Substring(0, 16);
    
        m_StartDateTxt.text = start_at;
        // Only a read flag of exactly "0" marks the entry as unread.
        m_New.SetActive(iReadflg.Equals("0"));
        SetMessage(iMessageType, iMessage, iUrl);
    }

    private void SetColor( string iEvent)
    {
        // Enum.Parse needs a matching enum name such as "Event"; an unknown string throws before
        // any label is set.
        ColorType colorType = (ColorType)Enum.Parse(typeof(ColorType), iEvent);

        switch (colorType)
        {
		case ColorType.ACement: 
            m_SpriteName = "Label_Management";
            StartCoroutine(setSprite( "Label_Management"));
            break;
		
        case ColorType.Event:    
            m_SpriteName = "Label_Event";
            StartCoroutine(setSprite( "Label_Event"));
            break;

		case ColorType.UPdate:  
            m_SpriteName = "Label_UpDate";      
			StartCoroutine( setSprite( "Label_UpDate"));
            break;
        }
    }

    private void SetMessage(string iMessageType, string iMessage, string iUrl)
    {
        // Message keeps the text and WebView keeps the URL; the type is recorded afterward so the
        // tap handler can tell which to show.
        MessageType messageType = (MessageType)Enum.Parse(typeof(MessageType), iMessageType);

        switch (messageType)
        {
        case MessageType.Message:
            m_Message = iMessage;
            break;
        
        case MessageType.WebView:
            m_URL = iUrl;
            break;
        }

        setMessageType(messageType);
    }

    public void setOnTappedEvent(OnTapped iAction)
    {
        Button button = m_Button;
        // Clears earlier handlers so a pooled button reused for another entry fires only the
        // newest callback.
        button.onClick.RemoveAllListeners();

        button.onClick.AddListener( () =>
        { 
            if ( iAction != null)
            { iAction(this); }
        });
    }

    public void onClickBtnToIFMessagePopup()
    {
        // Relies on m_sc06Home, which is found in Start, so it only works after this object has
        // started.
        m_sc06Home.onClickBtnToIFContentMessagePopup(m_TitleTxt.text, m_SpriteName, m_Message, true);
    }

    public void onClickBtnToIFUrlPopup()
    {
        m_sc06Home.onClickBtnToIFContentUrlPopup(m_URL, m_TitleTxt.text, m_SpriteName, true);
    }
}
