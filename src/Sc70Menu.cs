/*
 * Menu scene controller that sends the player to other scenes, shows help, terms and licence pages
 * in a web-view popup, and shows a support popup that leads to an inquiry form. onInitialize loads
 * three popup prefabs and reads the user id; every popup builder depends on those prefabs. Button
 * handlers pass an integer page type that indexes both TitleType and UrlType. Page content comes
 * through WebViewDataCtrl, and support data comes through AcquisitionDataCtrl. Both are
 * asynchronous, and each reports back through a callback. While the scene is active the shared
 * header's menu button is turned off, and OnDisable turns it back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EnumExtension;

public class Sc70Menu : SceneBase
{
	[SerializeField]
	private PopupCtrl	_popupCtrl;

	/// <summary>
	/// Request key passed to AcquisitionDataCtrl when fetching the support popup's subtitle,
	/// message and form address.
	/// </summary>
	private static readonly string SURL = "ss/gspt";

	private GameObject	m_PopupCommonDG;

	private GameObject	m_PupupSubTitleDG;

	private GameObject	m_WebViewDetail;

	/// <summary>
	/// Support popup. It is replaced, not reused, each time createContactPopup runs.
	/// </summary>
	private CommonDGPopupCtrl	m_ContactUpPopup;

	/// <summary>
	/// Web-view popup. Only one exists at a time: createWebViewPopup destroys the old one before it
	/// builds another.
	/// </summary>
	private CommonDGPopupCtrl	m_WebViewPopup;

	private WebViewCtrl			m_WebViewPopupCtrl;

	private WebViewDataCtrl		m_WebViewDataCtrl;

	/// <summary>
	/// Taken from the current user in onInitialize and sent with every page request in readData.
	/// </summary>
	private int	m_UserId = 0;

	/// <summary>
	/// Popup titles, looked up by the same integer as UrlType. HELP..LICENSE are 0..3 in both
	/// enums, so one button argument selects a matching title and page key.
	/// </summary>
	[Flags]
	private enum TitleType
	{
		[EnumTextAttribute("ヘルプ")]
		HELP,
		[EnumTextAttribute("サポート")]
		SUPPORT,
		[EnumTextAttribute("利用規約")]
		TOS,
		[EnumTextAttribute("ライセンス")]
		LICENSE
	}


	/// <summary>
	/// Page keys sent to WebViewDataCtrl. SITE (4) has no TitleType entry, so it is only used on
	/// the browser path.
	/// </summary>
	[Flags]
	private enum UrlType
	{
		[EnumTextAttribute("html_help")]
		HELP,
		[EnumTextAttribute("html_support")]
		SUPPORT,
		[EnumTextAttribute("html_tos")]
		TOS,
		[EnumTextAttribute("html_license")]
		LICENSE,
		[EnumTextAttribute("html_site")]
		SITE
	}
	// =============================================
	// MonoBehaviour method
	// =============================================
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	/// --------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// --------------------------------------------
	protected override IEnumerator onInitialize()
	{
		// The header stays enabled, but its menu button is locked while this menu is shown.
		// OnDisable unlocks it.
		BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl.enabled = true;
		BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl.interactableMenuButtom (false);
		m_UserId = new UserDataCtrl().getUser().user_id;

		_popupCtrl = BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		m_WebViewDataCtrl = WebViewDataCtrl.Instance;
		// The three prefabs load one after another. The fields below are only set after all three
		// finish, so a popup built earlier would instantiate null.
		ResourceRequest	request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;

		ResourceRequest	aRequestSubTitleDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonSubTitleDG);
		yield return aRequestSubTitleDG;

		ResourceRequest	aRequestWebViewDetail = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail);
		yield return aRequestWebViewDetail;

		m_PopupCommonDG = request.asset as GameObject;
		m_PupupSubTitleDG = aRequestSubTitleDG.asset as GameObject;
		m_WebViewDetail = aRequestWebViewDetail.asset as GameObject;
	}
	/// --------------------------------------------
	/// <summary>
	/// 終了処理
	/// </summary>
	/// --------------------------------------------
	protected override IEnumerator onTerminate()
	{
		return base.onTerminate();
	}

	private void readData(string iUrl, int iWebType, bool iViewFlag) {

		// Hands the page key and flags to WebViewDataCtrl, and finishAPI is called back with the
		// resulting URL string and the same type and flag.
		StartCoroutine( m_WebViewDataCtrl.loadAsyc (m_UserId, iUrl, iWebType, iViewFlag, finishAPI) );
	}
	// =============================================
	// system
	// =============================================

	private void finishAPI( string iUrl, int iWebType, bool iViewFlag) {
		// The flag decides the destination: true shows the page inside the game, false hands it to
		// the device browser.
		if (iViewFlag) {			
			createWebViewPopup (iUrl, iWebType);
			m_WebViewPopup.open ();
		} else {
			Application.OpenURL (iUrl);
		}
	}

	private void DefaultMall() {
		Debug.Log ("DefaultMaller");
	}

	private void createWebViewPopup(string iUrl, int iWebType)
	{
		string 	aTitle = string.Empty;

		int		coordY = 0;

		if (m_WebViewPopup != null)
		{
			GameObject.Destroy(m_WebViewPopup.gameObject);
		}

		coordY = 1480;

		// Converts the numeric type to a title. For example, 2 becomes TitleType.TOS, whose text
		// is the terms title.
		TitleType aTitleType = (TitleType)Enum.ToObject(typeof(TitleType), iWebType);
		aTitle = aTitleType.GetText();

		// The web-view content prefab is placed inside a freshly instantiated common popup. Its
		// WebViewCtrl is kept so both buttons can close the view.
		m_WebViewPopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_WebViewPopup.name = "WebViewDetail";

		m_WebViewPopup.setPrefab(m_WebViewDetail);
		GameObject webviewGame = m_WebViewPopup.getPrefab();
		m_WebViewPopupCtrl = webviewGame.GetComponent<WebViewCtrl>();

		_popupCtrl.setParent(m_WebViewPopup.transform);

		m_WebViewPopup.setTitle(aTitle);
		m_WebViewPopup.setPanel(new Vector2(-60.0f, coordY));

		m_WebViewPopup.setMessage(new Vector2(0.0f, 30.0f), new Vector2(-80.0f, -320.0f));

		m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_WebViewPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
		m_WebViewPopup.setMessageArea(false);
		m_WebViewPopup.setMessageTxt(false);

		m_WebViewPopup.setCansel (true);
		// Cancel and OK do the same three steps: the web view closes first, then the popup closes
		// and its object is destroyed.
		m_WebViewPopup.setOnCanselEvent(delegate ()
			{
				m_WebViewPopupCtrl.closeWebView();
				m_WebViewPopup.close();
				Destroy(m_WebViewPopup.gameObject);
			});

		m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_WebViewPopup.setOKButtonText("OK", false);
		m_WebViewPopup.setOnOKEvent(delegate ()
			{
				m_WebViewPopupCtrl.closeWebView();
				m_WebViewPopup.close();
				Destroy(m_WebViewPopup.gameObject);
			});

		// OK starts disabled and is handed to openWebView together with the content transform and
		// the URL.
		m_WebViewPopup._btnOK.enabled = false;
		m_WebViewPopupCtrl.openWebView( webviewGame.transform, iUrl, m_WebViewPopup._btnOK);
	}


	private void createContactPopup(string iSubTitle, string iMessage, string iUrl)
	{
		if (m_ContactUpPopup != null)
		{
			GameObject.Destroy(m_ContactUpPopup.gameObject);
		}

		// The subtitle is set through a separate component on the same instantiated object.
		m_ContactUpPopup = Instantiate(m_PupupSubTitleDG).GetComponent<CommonDGPopupCtrl>();
		m_ContactUpPopup.name = "ContactUsDetail";
		CommonSubTitleDGPopupCtrl _tmp = m_ContactUpPopup.gameObject.GetComponent<CommonSubTitleDGPopupCtrl> ();
		_tmp.SubTitle = iSubTitle;

		_popupCtrl.setParent(m_ContactUpPopup.transform);

		m_ContactUpPopup.setTitle("サポート");
		m_ContactUpPopup.setPanel(new Vector2(-160.0f, 850.0f));
		m_ContactUpPopup.setMessage(new Vector2(0.0f, 0.0f), new Vector2(-80.0f, -320.0f));

		m_ContactUpPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

		m_ContactUpPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
		m_ContactUpPopup.setMessageArea(true);
		m_ContactUpPopup.setMessageTxt(true);
		m_ContactUpPopup.setMessage(iMessage);

		m_ContactUpPopup.setCansel (true);
		// Cancel only closes this popup. The object stays until the next createContactPopup call
		// or until the scene goes away.
		m_ContactUpPopup.setOnCanselEvent(delegate ()
			{
				m_ContactUpPopup.close();
			});

		m_ContactUpPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_ContactUpPopup.setOKButtonText("お問い合わせ", false);
		m_ContactUpPopup.setOnOKEvent(delegate ()
			{
				// Without a user, the form link gets zeros for u and i. For example,
				// <url>?u=0&o=<os>&v=<version>&i=0&d=<model>. With a user, those two slots carry
				// user_name and inquiry_id. The user name is escaped before it is joined, and
				// Uri.AbsoluteUri produces the escaped form.
				if( new UserDataCtrl().getUser() == null )
				{
					Uri aUri = new Uri(iUrl + "?u=0" + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=0" + "&d=" + SystemInfo.deviceModel);
					Application.OpenURL( aUri.AbsoluteUri );
				}
				else
				{
					Uri aUri = new Uri(iUrl + "?u=" + Uri.EscapeDataString(new UserDataCtrl().getUser().user_name ?? string.Empty) + "&o=" + SystemInfo.operatingSystem + "&v=" + Application.version + "&i=" + new UserDataCtrl().getUser().inquiry_id + "&d=" + SystemInfo.deviceModel);
					Application.OpenURL( aUri.AbsoluteUri );
				}
			});
	}

	private IEnumerator readContactUp() {

		Dictionary<string, object>	aOpenWith = new Dictionary<string, object>();
		// The only request parameter sent with SURL.
		aOpenWith.Add ("os_type", "Japanese");
		yield return AcquisitionDataCtrl.Instance.loadEntityAsync(SURL, aOpenWith, returnContactValues);
	}

	public void returnContactValues(Dictionary<string, object> iData) {
		// The reply must contain return_cd, title, message and url. A missing key throws
		// KeyNotFoundException, and a null value fails at ToString.
		createContact (Convert.ToInt32(iData ["return_cd"]), iData["title"].ToString(), iData["message"].ToString(), iData["url"].ToString());
	}

	/// <summary>
	/// サポートを作成する
	/// </summary>
	public void createContact(int re, string iSubTitle, string iMessage, string iUrl) {

		// The popup is rebuilt from the fresh reply each time before it opens.
		createContactPopup(iSubTitle, iMessage, iUrl);
		m_ContactUpPopup.open();
	}

	/// <summary>
	/// ユーザ情報へのボタンイベント
	/// </summary>
	public void onClickBtnToUserInfo()
	{
		// Each scene button looks up the build index by scene name and asks AppSceneManager to
		// switch to it.
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc71UserInfo")._index);
	}

	/// <summary>
	/// ユーザーアイテムへのボタンイベント
	/// </summary>
	public void onClickBtnToUserItems()
	{
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc72UserItems")._index);
	}

	/// <summary>
	/// マイアルバムへのボタンイベント
	/// </summary>
	public void onClickBtnToMyAlbum()
	{
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc74MyAlbum")._index);
	}
	/// <summary>
	/// フレンズへのボタンイベント
	/// </summary>
	public void onClickBtnToFriends()
	{
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc75Friends")._index);
	}

	public void onClickBtnToInvitation()
	{
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc76Invitation")._index);
	}
	/// <summary>
	/// オプション設定
	/// </summary>
	public void onClickBtnToOptionSetting()
	{
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc77OptionSetting")._index);
	}

	public void onClickBtnToWebSite(int iWebType)
	{
		// Browser path. Any type, including SITE (4), is mapped to a page key, and the result
		// opens outside the game.
		UrlType aUrlType = (UrlType)Enum.ToObject(typeof(UrlType), iWebType);

		readData( aUrlType.GetText(), iWebType, false );
	}

	public void onClickBtnToTittle()
	{
		BR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc03Title")._index);
	}	

	/// <summary>
	/// ヘルプ、サポート、利用規約、ライセンスへのボタンイベント
	/// </summary>
	public void onClickBtnToWebView(int iWebType)
	{
		// SUPPORT (1) takes the support-popup flow instead of the web view. HELP, TOS and LICENSE
		// (0, 2, 3) open in the in-game popup.
		if (iWebType == (int)TitleType.SUPPORT) {
			StartCoroutine (readContactUp ());

		} else {
			UrlType aUrlType = (UrlType)Enum.ToObject(typeof(UrlType), iWebType);

			readData( aUrlType.GetText(), iWebType, true );
		}
	}

	private void OnDisable() {
		BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl.enabled = true;
		BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._headerCtrl.interactableMenuButtom (true);
		// The web-view popup is destroyed when the scene is disabled. Unity's null check also
		// treats an object already destroyed by its buttons as null.
		if (m_WebViewPopup != null)
		{
			GameObject.Destroy(m_WebViewPopup.gameObject);
		}
		if (m_ContactUpPopup != null)
		{
			GameObject.Destroy(m_ContactUpPopup.gameObject);
		}
	}
}
