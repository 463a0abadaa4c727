/*
 * Fills and lays out a shared detail popup for one of two things. It can show an information entry
 * (text in a scroll panel plus an event label) or a present (image, caption, and name with count).
 * Callers set content through setWebViewMessage and setEventTitle or through setPTImage, choose
 * the mode with setDetailType, then call open, which shows only the widgets for that mode. Present
 * layout is pushed to the CommonDGPopupCtrl found in Awake, whose panel and message area are
 * resized according to the present's type code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;

public class IFPTDetailCtrl : MonoBehaviour {
	
	//===============================共通部分
	public enum DetailType { IFDetail ,PTDetail}
	/// <summary>
	/// Set from the present type code in setNumber; codes without a matching name end up as None.
	/// </summary>
	public enum PresentType { None ,Boost, Ticket, Room, Ingredients, SoySauce, Coin}

	[Space] public DetailType _detailType;
	[Space] public PresentType _presentType;

	private CommonDGPopupCtrl _CommonDGCtrl;

	[SerializeField] private	PlaySoundEffectEvent	_playSoundEffetEvent;
	
	//IFを使用するパラメータ
	[Header("ScrollerRect")]
	public ScrollRect 	m_scrollRect;
	
	[Header("IFDetail")]	public RectTransform 	_parentIF;	
	public Text 			_webviewIF;
	public Image		    _eventImage;

	//PTを使用するパラメータ
	[Header("PTDetail")]	public RectTransform 	_parentPT;
	public Image			_imagePT;
	public Text 			_txtPT;
	
	[Space]
	public RectTransform 	m_panelPT;

	public RectTransform 	m_panelPTImg;

	public Text 			_nameTxt;


	//ボタンが押される同時にポップアップを消えさせるか
	[Space] 
	public bool _disableOnButtonClicked =  true;


	void Awake()
	{
		// Every layout call in setNumber and the close action in setButtonEvent go through this
		// popup controller, so one must exist in the scene at Awake.
		_CommonDGCtrl = GameObject.FindObjectOfType<CommonDGPopupCtrl>();
	}

	/// <summary>
	/// イベントタイトルを変更する
	/// </summary>
	/// <param name="spriteName">変更するスプライト名</param>
	IEnumerator setEvent(string spriteName)
	{
		// Uses the same label folder as the list buttons, so a label sprite name that works there
		// also resolves here.
		ResourceRequest request = (ResourceRequest)Resources.LoadAsync<Sprite>( Path.Combine(ResourcePath.home._iflabel, spriteName));
		yield return request;
		Sprite asset = request.asset as Sprite;
		_eventImage.sprite = asset;
	}

	/// <summary>
	/// text変数を変更する
	/// </summary>
	/// <param name="iText">指定のText変数</param>
	public void setWebViewMessage(string iText)
	{
		_webviewIF.text = iText;
	}
	/// <summary>
	/// eventtitleを変更する
	/// </summary>
	/// <param name="iEventTitle"></param>
	public IEnumerator setEventTitle(string iEventTitle)
	{
		// Yielding the nested coroutine lets a caller wait until the label sprite has been
		// applied.
		yield return setEvent (iEventTitle);
	}

	/// <summary>
	/// panelのポジションとサイズを変更する
	/// </summary>
	/// <param name="iPTPos"></param>
	/// <param name="iPTSize"></param>
	public void setPTPanel(Vector2 iPTPos, Vector2 iPTSize)
	{
		m_panelPT.anchoredPosition = iPTPos;
		m_panelPT.sizeDelta = iPTSize;
	}

	public void setPTImg(Vector2 iPTPos)
	{
		m_panelPTImg.anchoredPosition = iPTPos;
	}

	/// <summary>
	/// IFパネルの位置を戻す
	/// </summary>
	void setIFScrollerPosition()
	{
		// A normalized value of 1 is the top of the scroll range, so long text opens at its
		// beginning.
		m_scrollRect.verticalNormalizedPosition = 1;
	}

	public void setPTImage(Sprite iSprite, string iText, string iType, int iNum, string iName)
	{
		_imagePT.sprite = iSprite;

		_txtPT.text = iText;
		setNumber (iType, iNum, iName);
	}

	private void setNumber(string iType, int iNum, string iName)
	{
		// For example, a name of "Coin" and a count of 5 shows "Coin × 5".
		_nameTxt.text = string.Format ("{0} × {1}", iName, iNum);

		// Type "A" keeps the image at its native pixel size and needs the taller 1289 panel plus a
		// repositioned PT panel. Every other type fits the image into its current rect and uses
		// the 865 panel.
		if (iType == "A")
		{
			setPresentType(PresentType.None);
			_imagePT.SetNativeSize();
			_CommonDGCtrl.setPanel(new Vector2(-160, 1289));
			setPTPanel(new Vector2(0, -388), new Vector2(-120, 720));

		}
		else
		{
			ImageSizeFitter.Fit(_imagePT, _imagePT.rectTransform.sizeDelta.x, _imagePT.rectTransform.sizeDelta.y);	//全体のポップアップ部分
			// F, M and R have no PresentType, so they map to None. Any other code must match a
			// name such as "Ticket", or Enum.Parse throws.
			if (iType != "F" && iType != "M" && iType != "R")
			{
				PresentType presentType = (PresentType)Enum.Parse(typeof(PresentType), iType);
				setPresentType(presentType);
			}
			else
			{
				setPresentType(PresentType.None);
			}
			_CommonDGCtrl.setPanel(new Vector2(-160, 865));
			setPTImg(new Vector2(0, -30));

		}

        // Applied in both branches, after the panel size has been set.
        _CommonDGCtrl.setMessage (new Vector2 (0, 60), new Vector2 (-80, -240));
	}

	/// <summary>
	/// プレゼントのタイプをセットする
	/// </summary>
	/// <param name="iPresentType">プレゼントのタイプで指定</param>
	private void setPresentType(PresentType iPresentType)
	{
		_presentType = iPresentType;
	}

	/// <summary>
	/// IFPTpopupのタイプをセットしていく
	/// </summary>
	/// <param name="iDetailType">指定のタイプ</param>
	public void setDetailType(DetailType iDetailType)
	{
		_detailType = iDetailType;
	}

	/// <summary>
	/// 開く前に必要な初期セットをする
	/// </summary>
	public void open()
	{
		// setDetailType must run before this, since each widget's visibility follows the current
		// mode.
		_eventImage.gameObject.SetActive(_detailType == DetailType.IFDetail);
		_parentIF.gameObject.SetActive(_detailType == DetailType.IFDetail);
		_parentPT.gameObject.SetActive(_detailType == DetailType.PTDetail);
		_nameTxt.gameObject.SetActive(_detailType == DetailType.PTDetail);

		// 開いた時に呼ぶ
		if (_detailType == DetailType.IFDetail)
		{
			setIFScrollerPosition();
		}
		else if( _detailType == DetailType.PTDetail)
		{
			_playSoundEffetEvent.play();
		}
	}

	/// <summary>
	/// Ctrlで作成したボタンにイベントを追加する
	/// </summary>
	/// <param name="iEvent">変更したいボタン</param>
	/// <param name="iAction">追加するイベント。nullはDestoryのみ</param>
	private void setButtonEvent(UnityEvent iEvent, UnityAction iAction)
	{
		// Removing old listeners first keeps repeated setup from stacking actions. With a null
		// action the button only closes the popup, and only when closing is enabled.
		iEvent.RemoveAllListeners();
		if (iAction != null) {
			iEvent.AddListener(iAction);
		}

		// Close is added after the action so the action runs before the popup closes.
		if (_disableOnButtonClicked) {
			iEvent.AddListener (_CommonDGCtrl.close);
		}
	}
}
