/*
 * Drives the device-transfer screen. onInitialize reads the current user, loads three popup
 * prefabs and shows either the issue and enter buttons or the issued ID and password, depending on
 * whether the user already has a transfer ID. Button presses arrive in onClickBtnToButton, which
 * opens a confirm, copy or input popup or starts the mailer. Confirmed actions run saveData with
 * API type 0 (issue), 1 (cancel) or 2 (enter), and saveApiFinishedCoroutine dispatches on that
 * type and the return code. A successful issue registers the device through m_SNSExample, whose
 * callback then shows the new ID; a successful entry opens a completion popup that reloads the
 * splash scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using BR.PlayerPrefsManagement;

public class Sc05MobileSwitch : SceneBase
{
	/// <summary>
	/// Signature of the action run by the current result popup's accept or OK button.
	/// </summary>
	private delegate void PopUpActionDelegate ();

	private GameObject				m_PopupCommonDG;
	private GameObject				m_PopupCommonSubTitleDG;
	private GameObject				m_PopupCommonInputFieldDG;

	/// <summary>
	/// One instance each for the confirm/result, ID input and error popups; each create method
	/// destroys its previous instance before instantiating a new one.
	/// </summary>
	private CommonDGPopupCtrl		m_ResultSubTitlePopup;
	private CommonDGPopupCtrl		m_ResultInputFieldPopup;
	private CommonDGPopupCtrl		m_ResultInputErrorPopup;
	
	/// <summary>
	/// Set only when the input popup is built; saveData with type 2 reads the entered ID and
	/// password from it.
	/// </summary>
	private IdIssuanceInputCtrl		m_IdIssuanceInputCtrl;
	private MobileSwitchDataCtrl	m_MobileSwitchDataCtrl;

	private TUserVEntity			m_TUserVEntity;
	private int						m_UserId;

	/// <summary>
	/// Its RegisterDevice call follows a successful issue, and its onFCMFinish event reports back
	/// to finishTokenApi.
	/// </summary>
	[SerializeField] private AWSSDK.Examples.SNSExample				m_SNSExample;
	/// <summary>
	/// Index 0 holds the buttons shown before an ID is issued, index 1 those shown with an issued
	/// ID; at least two entries are required.
	/// </summary>
	[SerializeField] private List< GameObject >						_boxButtonObjects;

	[SerializeField] private Button									_buttonIssueId;

	[SerializeField] private Text									_textDescription;
	[SerializeField] private Text									_textInheritanceNumber;
	[SerializeField] private Text									_textPasswordNumber;

	[SerializeField] private PopupCtrl								_popupCtrl;


	private string	mobile_switch_id;

	/// <summary>
	/// Sent as the language argument of every save call.
	/// </summary>
	private const string LANG				= "Japanese";
	/// <summary>
	/// Description shown before an ID is issued; AFTERWARNING replaces it once one exists.
	/// </summary>
	private const string BEFORWARNING		= "この端末のゲームデータを引き継ぎたい場合は、\n「ID発行」ボタンを押してください。\n\n他の端末の引き継ぎを行う場合は、\n「ID入力」ボタンを押してください。\n\n※注意※\n1.引き継ぎIDの有効期限は、発行から1週間です。\n2.有償、無償にかかわらず、ぐでたまゴールドを\n所持している場合、異なるOSへの\n引き継ぎを行うことが出来ません。";
	private const string AFTERWARNING		= "引き継ぎ先の端末で、\n引き継ぎID・パスワードを入力してください。\n\n※注意※\n1.引き継ぎIDの有効期限は、発行から1週間です。\n2.有償、無償にかかわらず、ぐでたまゴールドを\n所持している場合、異なるOSへの\n引き継ぎを行うことが出来ません。";

	/// <summary>
	/// Rebuilt by createResultPopup every time a result popup opens, then invoked by that popup's
	/// accept or OK handler.
	/// </summary>
	private PopUpActionDelegate	m_popUpActionDelegate;
	
	//**********************************************************************

	#region 初期化、終了処理

	protected override IEnumerator onInitialize ()
	{
		// Read once here; setStart reads the user again later instead of using this copy.
		m_TUserVEntity = new UserDataCtrl ().getUser ();
		
		// The serialized reference is replaced by the shared controller, which every popup in this
		// scene is parented to.
		_popupCtrl = SceneCtrl.GetInstance ()._sharedUI._popupCtrl;
		m_MobileSwitchDataCtrl = MobileSwitchDataCtrl.Instance;

		ResourceRequest request = Resources.LoadAsync < GameObject > (ResourcePath.popup._commonDG);
		yield return request;
		m_PopupCommonDG = request.asset as GameObject;


		request = Resources.LoadAsync < GameObject > (ResourcePath.popup._commonSubTitleDG);
		yield return request;
		m_PopupCommonSubTitleDG = request.asset as GameObject;


		request = Resources.LoadAsync < GameObject > (ResourcePath.mobileSwitch._idInputDetail);
		yield return request;
		m_PopupCommonInputFieldDG = request.asset as GameObject;

		if (m_TUserVEntity != null) {

			m_UserId = m_TUserVEntity.user_id;

			// Only the empty string counts as not transferred; any other value, null included,
			// takes the issued branch.
			if (m_TUserVEntity.mobile_switch_id != string.Empty) {
				//引き継ぎ済み
				switchingAlreadyPattern ();

			} else {
				//引き継ぎしてない・・・
				_textDescription.text = BEFORWARNING;
			}

			// Issuing stays disabled during the tutorial.
			_buttonIssueId.interactable = !SceneCtrl.GetInstance ()._isTutorial;

		} else {
			// With no user the pre-issue text is shown and issuing is disabled.
			_textDescription.text = BEFORWARNING;
			_buttonIssueId.interactable = false;
		}
	}


	/// <summary>
	/// 終了処理.
	/// </summary>
	/// <returns>コルーチン.</returns>
	protected override IEnumerator onTerminate()
	{
		return base.onTerminate();
	}

	#endregion

	//**********************************************************************

	#region コルーチン

    /// <summary>
    /// save data coroutine
    /// </summary>
    /// <param name="iApiType">I API type.</param>
	private IEnumerator saveData(int iApiType)
	{

		// api call
		if (iApiType == 2) {
			// Type 2 sends the ID and password typed into the input popup; types 0 and 1 send
			// empty strings. Every call reports to saveApiFinishedCoroutine with its return code
			// and type.
			Debug.Log ("引き継ぎ実行！！！");
			yield return m_MobileSwitchDataCtrl.saveAsync (m_UserId, LANG, iApiType, m_IdIssuanceInputCtrl.InputFieldIdText, m_IdIssuanceInputCtrl.InputFieldPasswordText, saveApiFinishedCoroutine);
		} else {
			yield return m_MobileSwitchDataCtrl.saveAsync (m_UserId, LANG, iApiType, string.Empty, string.Empty, saveApiFinishedCoroutine);
		}
	}

	#endregion
	
	//**********************************************************************

	#region API限定メソッド

	/// <summary>
	/// Switching already pattern.
	/// </summary>
	private void switchingAlreadyPattern ()
	{
		// Shows the issued-ID box with the ID and password held on the entity read at
		// initialization.
		_boxButtonObjects [0].gameObject.SetActive (false);
		_boxButtonObjects [1].gameObject.SetActive (true);

		_textDescription.text = AFTERWARNING;

		_textInheritanceNumber.text = m_TUserVEntity.mobile_switch_id;
		_textPasswordNumber.text = m_TUserVEntity.mobile_switch_pass;
	}

	/// <summary>
	/// Switching notyet pattern.
	/// </summary>
	private void switchingNotyetPattern ()
	{
		// Shows the pre-issue buttons and description.
		_boxButtonObjects [0].gameObject.SetActive (true);
		_boxButtonObjects [1].gameObject.SetActive (false);

		_textDescription.text = BEFORWARNING;
	}

	#endregion
	
	//**********************************************************************

	#region APICallback
	
	/// <summary>
	/// API呼び出し後の処理
	/// </summary>
	/// <param name="iReturnCD">I return CD.</param>
	private void saveApiFinishedCoroutine (int iReturnCD, int iApiType)
	{
		// Return code 0 means success for every type; code 1 means already registered for type 0
		// and an existing deletion for type 1.
		switch (iApiType) {
			//ID発行API
			case 0:
				//データの保存に成功した(新規登録、修正ともに STATUS:0)
				if (iReturnCD == 0) {
					// finishTokenApi is subscribed before RegisterDevice so its completion report
					// reaches it.
					m_SNSExample.onFCMFinish += finishTokenApi;
					m_SNSExample.RegisterDevice ();
				} else if (iReturnCD == 1) {	//すでに登録されている
					createIdInputErrorPopup (4);     //失敗しました
				} else {	//そのほかのエラー：API関連？
					createIdInputErrorPopup (9);
				}
				break;
			//ID削除API
			case 1:	//ID削除API
				if (iReturnCD == 0) {
					// The cancel succeeded, so the pre-issue state is shown now.
					switchingNotyetPattern ();
				} else if (iReturnCD == 1) {	//IDてすでに削除値が入っている。
					switchingNotyetPattern ();
					createIdInputErrorPopup (5);     //キャンセル失敗しました
				} else {	//そのほかのエラー：API関連？
					createIdInputErrorPopup (9);
				}
				break;
			//ID入力API
			case 2:
				if (iReturnCD == 0) {
					createResultPopup (4);
				} else {
					// The return code becomes the error type, so codes 1 and 2 get the ID-input
					// title and the others the generic error title.
					createIdInputErrorPopup (iReturnCD);
				}
				break;
			default:
				break;

		}
	}
	
	#endregion

	//**********************************************************************
	
	#region その他ユーザーメソッド

	/// <summary>
	/// Token登録完了のコールバック
	/// </summary>
	/// <param name="retNo">Ret no.</param>
	private void finishTokenApi (int retNo)
	{
		// The result is only logged; every outcome, unknown codes included, goes on to setStart.
		switch (retNo) {
			case 0:
				Debug.Log ("Successful acquisition of token");
				break;
			case 1:
				Debug.LogWarning ("Server Error");
				break;
			case 2:
				Debug.LogWarning ("Token Error");
				break;
			default:
				break;
		}
		//いろいろ終わったら自分を消す
		setStart ();
	}

	/// <summary>
	/// Sets the start.
	/// </summary>
	private void setStart ()
	{
		// Shows the issued box, reading the user afresh for the ID and password rather than using
		// m_TUserVEntity captured at initialization.
		_boxButtonObjects [0].gameObject.SetActive (false);
		_boxButtonObjects [1].gameObject.SetActive (true);
		_textDescription.text = AFTERWARNING;

		_textInheritanceNumber.text = (new UserDataCtrl ().getUser ()).mobile_switch_id;
		_textPasswordNumber.text = (new UserDataCtrl ().getUser ()).mobile_switch_pass;
	}
	
	/// <summary>
	/// Creates the result popup.
	/// </summary>
	/// <param name="iType">I type.</param>
	private void createResultPopup (int iType)
	{
		string strScript_name = string.Empty;
		string strSubtitleJWL = string.Empty;
		string strSubTitle = string.Empty;
		string strMessage = string.Empty;
		string strOKText = string.Empty;

		// Cleared on every call so actions from an earlier popup are not chained onto this one.
		if (m_popUpActionDelegate != null) {
			m_popUpActionDelegate = null;
		}

		if (m_ResultSubTitlePopup != null) {
			Destroy (m_ResultSubTitlePopup.gameObject);
		}
		
		// Every type uses the subtitle prefab; the subtitle text stays empty for all of them.
		m_ResultSubTitlePopup = Instantiate (m_PopupCommonSubTitleDG).GetComponent < CommonDGPopupCtrl > ();

		string logName = string.Empty;

		switch (iType) {
			case 0:
				AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH", "ISSUE_ID");

				strScript_name = "IdIssuanceDGPopup";
				strSubtitleJWL = "ID発行";
				strMessage = "引き継ぎID・パスワードを発行します。\nよろしいですか？";
				strOKText = "はい";

				m_ResultSubTitlePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Double);

				// Type 0 closes the confirm popup first, then starts the issue API through
				// createIdIssuance.
				m_popUpActionDelegate = m_ResultSubTitlePopup.close;
				m_popUpActionDelegate += createIdIssuance;

				logName = "MOBILE_SWITCH_ISSUE_DIALOG";
				break;
			case 1:
				AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH", "SUSPEND");

				strScript_name = "IdIssuanceCancelDGPopup";
				strSubtitleJWL = "引き継ぎ中止";
				strMessage = "引き継ぎを中止して、\nこの端末で引き続きプレイしますか？";
				strOKText = "はい";

				m_ResultSubTitlePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Double);

				// Type 1 starts the cancel API and closes the popup; the buttons switch back when
				// the API answers that the ID is gone (0 or 1).
				m_popUpActionDelegate = deleteIdIssuance;
				m_popUpActionDelegate += m_ResultSubTitlePopup.close;

				logName = "MOBILE_SWITCH_SUSPEND_DIALOG";
				break;
			case 2:
				AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH", "COPY_ID");

				strScript_name = "IdCopyDGPopup";
				strSubtitleJWL = "引き継ぎIDコピー";
				strMessage = "引き継ぎIDをクリップボードに\nコピーしました。";
				strOKText = "OK";

				// The copy happens when the popup is built, before OK is pressed; OK only closes
				// it.
				new ClipBoardCtrl ().exportString (_textInheritanceNumber.text);

				m_ResultSubTitlePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);

				m_popUpActionDelegate = m_ResultSubTitlePopup.close;

				logName = "MOBILE_SWITCH_COPY_ID_DIALOG";
				break;
			case 3:
				AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH", "COPY_PASSWD");

				strScript_name = "PasswordCopyDGPopup";
				strSubtitleJWL = "パスワードコピー";
				strMessage = "パスワードをクリップボードに\nコピーしました。";
				strOKText = "OK";

				new ClipBoardCtrl ().exportString (_textPasswordNumber.text);

				m_ResultSubTitlePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);

				m_popUpActionDelegate = m_ResultSubTitlePopup.close;

				logName = "MOBILE_SWITCH_COPY_PASSWD_DIALOG";

				break;
			case 4:
				AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH", "INPUT_ID");

				strScript_name = "IdIssuanceFinishDGPopup";
				strSubtitleJWL = "引き継ぎ完了";
				strMessage = "引き継ぎが完了しました。\nゲームを再起動します。";
				strOKText = "タイトルへ";

				//引き継ぎ完了してゲームを起動するのでタイトルの表示をだす。
				SaveData.GetInstance ().set (Sc03Title.Instance._prefix, Sc03Title.Instance._keyFL, false);
				PlayerPrefs.Save ();
				SceneCtrl.GetInstance ()._isFirst = true;

				m_ResultSubTitlePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);

				m_popUpActionDelegate = onClickBtnToSplash;

				break;
			default:
				break;
		}

		m_ResultSubTitlePopup.name = strScript_name;
		m_ResultSubTitlePopup.gameObject.GetComponent < CommonSubTitleDGPopupCtrl > ().SubTitle = strSubTitle;
		
		_popupCtrl.setParent (m_ResultSubTitlePopup.transform);
		m_ResultSubTitlePopup.setPanel (new Vector2 (-160, 900));
		m_ResultSubTitlePopup.setMessage (new Vector2 (0, 10), new Vector2 (-100, -380));
		m_ResultSubTitlePopup.setCansel (false);
		m_ResultSubTitlePopup.setTitle ("ゲームデータ引き継ぎ");
		m_ResultSubTitlePopup.setMessage (strMessage);
		m_ResultSubTitlePopup.setPrefabType (CommonDGPopupCtrl.PrefabType.None);
		m_ResultSubTitlePopup.setMessageType (PopupBase.MessageType.Simple);
		m_ResultSubTitlePopup.setMessageArea (true);
		m_ResultSubTitlePopup.setMessageTxt (true);
		m_ResultSubTitlePopup.open ();
		
		// Types 0 and 1 are confirmations with accept and reject buttons, where reject only logs
		// NO and closes; the other types get a single OK button.
		if (iType == 0 || iType == 1) {
			m_ResultSubTitlePopup.setAcceptButtonText (strOKText);
			m_ResultSubTitlePopup.setOnAcceptEvent (delegate () {
				if (!string.IsNullOrEmpty (logName)) {
					AppCtrl.sendAnalyticsLog (logName, "YES");
				}
				m_popUpActionDelegate ();
			});
			m_ResultSubTitlePopup.setRejectButtonText ("いいえ");
			m_ResultSubTitlePopup.setOnRejectEvent (delegate () {
				if (!string.IsNullOrEmpty (logName)) {
					AppCtrl.sendAnalyticsLog (logName, "NO");
				}
				m_ResultSubTitlePopup.close ();
			});

		} else {
			m_ResultSubTitlePopup.setOnOKEvent (delegate () {
				if (!string.IsNullOrEmpty (logName)) {
					AppCtrl.sendAnalyticsLog (logName, "OK");
				}
				m_popUpActionDelegate ();
			});
			m_ResultSubTitlePopup.setOKButtonText (strOKText);
		}
	}
	
	private void createIdInputPopup ()
	{
		if (m_ResultInputFieldPopup != null) {
			Destroy (m_ResultInputFieldPopup.gameObject);
		}
		
		// The common prefab hosts the input-field prefab; the IdIssuanceInputCtrl on that embedded
		// instance supplies the entered values.
		m_ResultInputFieldPopup = Instantiate (m_PopupCommonDG).GetComponent < CommonDGPopupCtrl > ();
		m_ResultInputFieldPopup.name = "IDInputDGPopup";
		
		m_ResultInputFieldPopup.setPrefab (m_PopupCommonInputFieldDG);
		GameObject go = m_ResultInputFieldPopup.getPrefab ();
		
		m_IdIssuanceInputCtrl = go.GetComponent < IdIssuanceInputCtrl > ();
		// The input control calls changeOkBtnInterractable to enable or disable OK as the fields
		// change.
		m_IdIssuanceInputCtrl.changeInput (changeOkBtnInterractable);
		
		_popupCtrl.setParent (m_ResultInputFieldPopup.transform);
		m_ResultInputFieldPopup.setPanel (new Vector2 (-160, 900));
		m_ResultInputFieldPopup.setMessage (new Vector2 (0, -40), new Vector2 (-100, -480));
		m_ResultInputFieldPopup.setCansel (true);
		m_ResultInputFieldPopup.setTitle ("引き継ぎID入力");
		m_ResultInputFieldPopup.setMessage (string.Empty);
		m_ResultInputFieldPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);

		m_ResultInputFieldPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);

		m_ResultInputFieldPopup.setMessageType (PopupBase.MessageType.Simple);
		m_ResultInputFieldPopup.setMessageArea (true);
		m_ResultInputFieldPopup.setMessageTxt (true);
		m_ResultInputFieldPopup.open ();
		
		m_ResultInputFieldPopup.setOnCanselEvent (delegate () {
			AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH_INPUT_ID_DIALOG", "CLOSE");
			m_ResultInputFieldPopup.close ();
		});
		
		// OK starts the entry API but leaves the input popup open; success or failure opens a
		// separate popup.
		m_ResultInputFieldPopup.setOnOKEvent (delegate () {
			AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH_INPUT_ID_DIALOG", "DONE");
			checkOkBtnIdIssuance ();
		});

		m_ResultInputFieldPopup.setOKButtonText ("引き継ぎ");
		// OK starts disabled until the input control enables it.
		m_ResultInputFieldPopup._btnOK.interactable = false;
	}
	
	
	private void createIdInputErrorPopup (int iErrorType)
	{
		string strSubtitleJWL = "引き継ぎエラー";
		string strMessage = "引き継ぎIDに誤りがあります。\nIDをご確認の上、再度入力してください。\n\n※注意事項※\n1.引き継ぎIDの有効期限は、発行から1週間です。\n2.有償、無償にかかわらず、\nぐでたまゴールドを所持している場合、\n異なるOSへの引き継ぎを行うことが出来ません。";
		
		// The title and message vary by error type; types 1 and 2 ask for the entered ID to be checked.
		switch (iErrorType) {
			case 1:
			case 2:
				strSubtitleJWL = "引き継ぎID入力";
				break;
				
			default:
				strMessage = "処理に失敗しました。\n時間をおいて再度お試しください。";
				break;
		}
		
		if (m_ResultInputErrorPopup != null) {
			Destroy (m_ResultInputErrorPopup.gameObject);
		}
		
		
		m_ResultInputErrorPopup = Instantiate (m_PopupCommonDG).GetComponent <CommonDGPopupCtrl>();
		m_ResultInputErrorPopup.name = "IDInputErrorDGPopup";
		
		_popupCtrl.setParent(m_ResultInputErrorPopup.transform);
		m_ResultInputErrorPopup.setPanel(new Vector2(-160, 800));
		m_ResultInputErrorPopup.setMessage(new Vector2(0, 30), new Vector2(-100, -360));
		m_ResultInputErrorPopup.setCansel(false);
		m_ResultInputErrorPopup.setTitle(strSubtitleJWL);
		m_ResultInputErrorPopup.setMessage(strMessage);
		m_ResultInputErrorPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

		m_ResultInputErrorPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);

		m_ResultInputErrorPopup.setMessageType(PopupBase.MessageType.Simple);
		m_ResultInputErrorPopup.setMessageArea(true);
		m_ResultInputErrorPopup.setMessageTxt(true);
		m_ResultInputErrorPopup.open();
		
		m_ResultInputErrorPopup.setOnOKEvent(delegate () {
			m_ResultInputErrorPopup.close();
		});
		m_ResultInputErrorPopup.setOKButtonText("OK");
	}

	private void changeOkBtnInterractable (bool value)
	{
		m_ResultInputFieldPopup._btnOK.interactable = value;
	}

	/// <summary>
	/// ID発行後、発行情報が正しく登録された
	/// </summary>
	private void createIdIssuance ()
	{
		// Reached only after the user accepts the issue confirmation.
		StartCoroutine (saveData (0));

	}
	
	/// <summary>
	/// IDの削除
	/// </summary>
	private void deleteIdIssuance ()
	{
		StartCoroutine (saveData (1));
	}
	
	/// <summary>
	/// IDの入力
	/// </summary>
	private void checkOkBtnIdIssuance ()
	{
		StartCoroutine (saveData (2));
	}

	#endregion

	//**********************************************************************

	#region ボタンイベント

	/// <summary>
	/// Raises the click button to button event.
	/// </summary>
	/// <param name="iType">I type.</param>
	public void onClickBtnToButton (int iType)
	{
		// The UI passes 0 to 3 for the confirm and copy popups, 4 for the input popup and 5 for
		// mail.
		switch (iType) {
			case 0:
				createResultPopup (0);
				break;
			case 1:
				createResultPopup (1);
				break;
			case 2:
				createResultPopup (2);
				break;
			case 3:
				createResultPopup (3);
				break;
			case 4:
				createIdInputPopup ();
				break;
			case 5:
				AppCtrl.sendAnalyticsLog ("MOBILE_SWITCH", "SEND_MAIL");

				// Passes the ID and password exactly as currently displayed on screen.
				StartCoroutine (MailerCtrl.Instance.callMailer (this.m_UserId, 1, string.Empty, string.Empty, string.Empty, this._textInheritanceNumber.text, this._textPasswordNumber.text));
				break;
			default:
				break;
				
		}
	}

	/// <summary>
	/// Raises the click button to title event.
	/// </summary>
	public void onClickBtnToTitle ()
	{
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc03Title")._index);
	}
	
	/// <summary>
	/// Raises the click button to splash event.
	/// </summary>
	public void onClickBtnToSplash ()
	{
		AppSceneManager.GetInstance ().changeScene (BuildScenes.instance.getBuildScene ("Sc01Splash")._index);
	}

	#endregion

	//**********************************************************************

	private void OnDestroy ()
	{
		// Removes everything under the shared popup controller, including the popups this scene
		// parented there, so they do not stay after the scene is gone.
		foreach (Transform child in _popupCtrl.transform) {
			Destroy (child.gameObject);
		}
	}
	
}
