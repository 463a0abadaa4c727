/*
 * Runs the premium-currency shop popup. On first open it loads the store items, prefabs and
 * support URL, builds one button per item, then registers those items with Unity IAP. A button
 * press checks connectivity and the player's age type. If no birth year and month are set, it asks
 * for them first, and it blocks items priced at or above the remaining monthly allowance. Each
 * store purchase stays pending while its receipt is verified on the server, with retries on some
 * codes, and is confirmed only after a final result. A full-screen mask blocks input from the
 * start of a purchase until that result or a failure.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using BR;
using BR.LibServer;

/// <summary>
/// Acts as its own IStoreListener, so Unity IAP calls OnInitialized, ProcessPurchase and
/// OnPurchaseFailed on this component.
/// </summary>
public class StorePopupCtrl : PopupBase, IStoreListener {

	[Header ("UI")]

	[SerializeField]
	private	Transform		m_Content;

	[SerializeField]
	private	Button			m_RejectButton;

	//ポップアップ制御
	[SerializeField]
	private PopupCtrl	_popupCtrl;

	//ストアアイテム情報RAM上保存
	private List<MStoreItemVEntity>		m_ItemDataList;
	//アイテムボタンオブジェクト
	private	List<GameObject>				m_ButtonPool;
	//全画面オブジェクト
	[SerializeField]
	private	GameObject						m_MaskObject;
	//共通プロップオブジェクト
	private	GameObject						m_PopupCommonDG;
	//年齢確認制御
	private AgeVerifyPopupCtrl				m_AgeVerifyPopupCtrl;
	/// <summary>
	/// Item button prefab loaded in loadDataAsync; getFreeButton instantiates it once per store
	/// item.
	/// </summary>
	private GameObject						m_ResItemButton;
	//年齢確認プロップアイテムオブジェクト
	private GameObject						m_ResAgeVerifyDetail;
	private GameObject						m_StoreDetail;
	private GameObject						m_WebViewDetail;
	//限度額管理申請プロップオブジェクト
	private CommonDGPopupCtrl				m_ResAgeVerifyPopup;
	/// <summary>
	/// Result dialog; createResaultPopup destroys the previous instance before making a new one, so
	/// at most one exists at a time.
	/// </summary>
	private CommonDGPopupCtrl				m_ResultPopup;
	/// <summary>
	/// Legal-text web view dialog, rebuilt on every createWebViewPopup call and destroyed in
	/// OnDisable.
	/// </summary>
	private CommonDGPopupCtrl				m_WebViewPopup;
	private ShopItemDataCtrl				m_ShopItemDataCtrl		= null;
	private StoreItemDataCtrl				m_StoreItemDataCtrl		= null;
	//WebView制御
	private WebViewCtrl						m_WebViewPopupCtrl;
	//お問い合わせUrl
	private string							m_Url;

	//ユーザーID
	private int								m_UserId		= 0;
	//年齢区分
	private int								m_AgeType		= 0;
	//残額
	private int								m_RemainingMoney= 0;
	//Load完了
	private bool							m_WasLoaded;
	//年齢確認フラグ
	private bool							m_AgeVerifyPopupFlag	= false;
	//購入後再描画フラグ
	private bool							m_RedrawAfterPurchase;


	/// <summary>
	/// Static, so every instance of this popup shares the controller from the last successful
	/// initialization; it stays null until OnInitialized runs.
	/// </summary>
	private static IStoreController		m_StoreController;
	//通信リトライ回数
	private	int								m_ApiCounter = 0;

	//所持通過数
	[SerializeField]
	private	Text							_txtPossessionPassingNum;

	///ストア初期化
	private void
	Init()
	{
		StandardPurchasingModule	aBuilder = StandardPurchasingModule.Instance();
		ConfigurationBuilder	aConfigur = ConfigurationBuilder.Instance( aBuilder );

		// Registers one consumable per store item, keyed by its store_product_id as text, with
		// separate App Store and Google Play IDs; ProcessPurchase later looks items up by that
		// same key.
		foreach( var storeData in m_ItemDataList ) {
			aConfigur.AddProduct( storeData.store_product_id.ToString(), ProductType.Consumable, new IDs {
				{ storeData.product_id_ios, AppleAppStore.Name },
				{ storeData.product_id_android, GooglePlay.Name }
			});
		}
		// Initialization finishes asynchronously through OnInitialized or OnInitializeFailed;
		// m_ItemDataList must already be filled, which loadDataAsync ensures before calling Init.
		UnityPurchasing.Initialize( this, aConfigur );
	}
	public void
	OnInitialized(
		IStoreController	controller,
		IExtensionProvider	extensions
	)
	{
		// Kept for BuyProductID and for ConfirmPendingPurchase once a receipt has a final result.
		m_StoreController = controller;
		var _log = new APILogger();
		_log.LogFormat(LogType.Log, "Unity:OnInitialized: 初期化成功");
	}
	public void
	OnInitializeFailed(
		InitializationFailureReason	iError
	)
	{
		var _log = new APILogger();
		_log.LogFormat(LogType.Log, "Unity:OnInitializeFailed: 初期化失敗"+iError);
		// Code 5 selects the store-error dialog, whose text includes this failure reason outside
		// staging and production.
		createResaultPopup(5, string.Empty, "Unity:OnInitializeFailed: 初期化失敗"+iError);
	}

	/// <summary>
	///ストア購入
	/// </summary>
	public PurchaseProcessingResult
	ProcessPurchase(
		PurchaseEventArgs	iArgs
	)
	{
		// The mask stays up until receiptApiData or errorStoreContactUs lowers it.
		changeMaskActive(true);
		string aPurchasedProductID = iArgs.purchasedProduct.definition.id;

		//商品IDから、自社商品IDを探す
		MStoreItemVEntity	aDetail = m_ItemDataList.Where( x =>
			string.Equals(x.store_product_id.ToString(), aPurchasedProductID, StringComparison.Ordinal) ).FirstOrDefault();
		var _log = new APILogger();
		_log.LogFormat(LogType.Log, "Unity:ストア購入処理終了");
		// Pending keeps the transaction open in the store until receiptApiData or
		// errorStoreContactUs calls ConfirmPendingPurchase after server verification.
		if( aDetail != null ) {
			StartCoroutine( BuyComplete( aDetail, iArgs ) );
			return PurchaseProcessingResult.Pending;
		} else {
			//例外エラー
			var _log2 = new APILogger();
			_log2.LogFormat(LogType.Log, "Unity:対象商品不明による購入失敗！");
			// Unknown products get result code 3 with no inquiry number; errorStoreContactUs
			// already confirms the purchase, and Complete is returned as well.
			errorStoreContactUs(3, string.Empty, iArgs);
		}
		return PurchaseProcessingResult.Complete;
	}
	public void
	OnPurchaseFailed(
		Product				iProduct,
		PurchaseFailureReason iFailureReason
	)
	{
		var _log = new APILogger();
		_log.LogFormat(LogType.Log, "Unity:OnPurchaseFailed: 購入失敗OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", iProduct.definition.storeSpecificId, iFailureReason);
		// Only the mask is lowered here; a store-side failure or cancel shows no dialog.
		changeMaskActive(false);
	}
	///iProductIdを指定して購入.
	private void
	BuyProductID(
		string				iProductId
	)
	{
		// If Purchasing has not yet been set up ...
		if( m_StoreController == null ) {
			// Returns before the mask is raised, so a press before initialization has no visible
			// effect.
			return;
		}

		changeMaskActive(true);

		try
		{
			Product			product = m_StoreController.products.WithID( iProductId );
			// A product that is unknown to the controller or not purchasable lowers the mask at
			// once, because no store callback will follow.
			if (product != null && product.availableToPurchase )
			{
				// The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
				m_StoreController.InitiatePurchase( product );
			}
			else
			{
				var _log = new APILogger();
				_log.LogFormat(LogType.Log, "Unity:製品のルックアップの失敗状況を報告する");
				changeMaskActive(false);
			}
		}
		catch( Exception e )
		{
			var _log = new APILogger();
			_log.LogFormat(LogType.Log, "Unity:予期せぬ例外を報告して、後で診断することができます"+e);
			changeMaskActive(false);
		}
	}

	///Popup開始処理
	override public void
	open()
	{
		base.open();
		// Loading runs only once per instance; reopening reuses the loaded lists, prefabs and
		// buttons.
		if( !m_WasLoaded ) {
			StartCoroutine( loadDataAsync() );
		}
	}
	///個別初期化
	private IEnumerator
	loadDataAsync()
	{
		m_UserId		= new UserDataCtrl().getUser().user_id;
		_popupCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl;
		m_ShopItemDataCtrl = ShopItemDataCtrl.Instance;
		m_StoreItemDataCtrl = StoreItemDataCtrl.Instance;
		//API
		yield return m_StoreItemDataCtrl.loadAsyc(m_UserId, finishStoreItemAPI);
		m_ItemDataList = m_StoreItemDataCtrl.getStoreItemList();
		//Prefab共通ダイアログ
		var aRequestPopupCommondDG = Resources.LoadAsync<GameObject>( ResourcePath.popup._commonDG );
		yield return aRequestPopupCommondDG;
		m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
		//Prefab
		var	aRequest = Resources.LoadAsync<GameObject>( ResourcePath.shop._storeItemButton );
		yield return aRequest;
		m_ResItemButton = aRequest.asset as GameObject;
		//Prefab年齢確認
		aRequest = Resources.LoadAsync<GameObject>( ResourcePath.shop._ageVerifyDetail );
		yield return aRequest;
		m_ResAgeVerifyDetail = aRequest.asset as GameObject;
		//PrefabWebView詳細
		var	aRequestWebViewDetail = Resources.LoadAsync<GameObject>(ResourcePath.menu._menuWebViewDetail );
		yield return aRequestWebViewDetail;
		m_WebViewDetail = aRequestWebViewDetail.asset as GameObject;

		// Order matters: the button list needs m_ResItemButton and m_ItemDataList, and Init needs
		// m_ItemDataList. m_WasLoaded is set last, so BuyComplete waits for all of it.
		createMaskObject();
		setPossessionPassingNum();
		// Started without waiting, so m_Url may still be unset when the first dialog appears.
		StartCoroutine(readContactUp());
		createItemList();
		Init();
		m_WasLoaded		= true;
	}

	///データ再取得
	private IEnumerator
	loadData()
	{
		//API
		yield return m_StoreItemDataCtrl.loadAsyc(m_UserId, finishStoreItemAPI);
		// Only reloads the data; finishStoreItemAPI redraws the list when m_RedrawAfterPurchase is
		// set.
		m_ItemDataList = m_StoreItemDataCtrl.getStoreItemList();
	}

	///年齢確認データ保存
	private IEnumerator
	saveData(
		string	iYear,
		string	iMonth
	)
	{
		string	aLang	= "Japanese";
		// int.Parse throws on non-numeric text, which onAcceptAgeVerify would already have hit
		// through Convert.ToInt32.
		yield return m_ShopItemDataCtrl.saveAgeAsyc(m_UserId, aLang, int.Parse(iYear), int.Parse(iMonth));
	}

	//お問い合わせ先取得
	private const string SURL = "ss/gspt";
	private IEnumerator
	readContactUp()
	{
		var aOpenWith = new Dictionary<string,object>();
		aOpenWith.Add( "os_type", "Japanese" );

		// returnContactValues receives the response and keeps its "url" entry in m_Url.
		yield return AcquisitionDataCtrl.Instance.loadEntityAsync( SURL, aOpenWith, returnContactValues);
	}

	/// <summary>
	///レスポンスデータ取得処理
	///</summary>
	public void
	returnContactValues(
		Dictionary<string, object> iData
	)
	{
		//ダイアログ用情報
		m_Url	= iData["url"].ToString();
	}

	///アイテムリスト生成処理
	private void
	createItemList()
	{
		int	aCounter = 0;
		// Earlier buttons are destroyed so a redraw after a purchase does not duplicate entries;
		// the index passed to setData restarts at zero.
		if( m_ButtonPool != null ) {
			foreach( var item in m_ButtonPool ) {
				Destroy( item.gameObject );
			}
		}

		foreach( var storeData in m_ItemDataList ) {
			var	aButton = getFreeButton();
			var aCtrl = aButton.GetComponent<StoreItemButtonCtrl>();
			aCtrl.setData( storeData, aCounter );
			var aData = storeData;
			// aData holds this iteration's item, so each click handler buys its own entry.
			aCtrl.setOnClickedEvent(()=>BuyItem(aData));
			aCounter++;
		}
	}

	/// <summary>
	///空きボタンを取得.
	/// </summary>
	private GameObject
	getFreeButton()
	{
		// Always instantiates a new button; the pool list only records buttons so createItemList
		// can destroy them later.
		if( m_ButtonPool == null ) {
			m_ButtonPool = new List<GameObject>();
		}
		var aButton = Instantiate( m_ResItemButton );
		aButton.transform.SetParent( m_Content, false );
		m_ButtonPool.Add( aButton );

		return aButton;
	}

	/// <summary>
	///全画面をタップして操作不可にするやつ
	/// </summary>
	private void
	createMaskObject()
	{
		// Reparented two levels up so the mask covers the whole screen rather than just this
		// popup. It is sized 1080 by 1980 and drawn last so it sits on top.
		m_MaskObject.transform.SetParent( this.gameObject.transform.parent.parent );
		m_MaskObject.GetComponent<RectTransform>().sizeDelta		= new Vector2( 1080.0f, 1980.0f );
		m_MaskObject.transform.localPosition	= Vector3.zero;
		m_MaskObject.transform.localScale		= Vector3.one;
		m_MaskObject.transform.SetAsLastSibling();	//Panelの最後の子にすることで、Panelの一番上に描画されるようにする

		m_MaskObject.SetActive( false );	//最初は隠しておく
	}

	/// <summary>
	///全画面オブジェクトの表示を変更する
	/// </summary>
	private void
	changeMaskActive(bool iflag)
	{
		m_MaskObject.SetActive( iflag );
	}


	///ストアアイテム詳細処理
	private void
	BuyItem(
		MStoreItemVEntity	iEntity
	)
	{
		//通信できません
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			// Code 4 needs no separate open call here; createResaultPopup opens the dialog itself.
			createResaultPopup(4, string.Empty, string.Empty);
			return;
		}

		// Age type 0 means no birth date is recorded yet; 1 and 2 apply the monthly limit; 3 buys
		// without a limit check; any other value does nothing.
		switch (m_AgeType) {
			case 0:
				openAgeVerifyPopup();
				m_ResAgeVerifyPopup.open();
				break;
			case 1://限度額
				// The remaining allowance must be strictly above the price. With 1000 remaining, a
				// 1000 item shows the limit dialog (code 2), while a 980 item goes to the store.
				if (m_RemainingMoney <= iEntity.price) {
					createResaultPopup(2, string.Empty, string.Empty);
					m_ResultPopup.open();
				} else {
					BuyProductID( iEntity.store_product_id.ToString() );
				}
				break;
			case 2://限度額成年
				if (m_RemainingMoney <= iEntity.price) {
					createResaultPopup(2, string.Empty, string.Empty);
					m_ResultPopup.open();
				} else {
					BuyProductID( iEntity.store_product_id.ToString() );
				}
				break;
			case 3://無償
				BuyProductID( iEntity.store_product_id.ToString() );
				break;
		}
	}


	/// <summary>
	///アイテム購入成功時処理
	/// </summary>
	private IEnumerator
	BuyComplete(
		MStoreItemVEntity	iEntity,
		PurchaseEventArgs	iArgs
	)
	{
		//データ取得待ち
		yield return new WaitWhile( () => m_WasLoaded == false);
		string	aPlatform = "1";

		string	aLang	= "Japanese";

		string aReceipt	= string.Empty;
		//os_type
		aPlatform = "2";
		// Backslashes are stripped from the receipt before it is sent; each retry repeats the same
		// stripping.
		aReceipt = iArgs.purchasedProduct.receipt.Replace( "\\", string.Empty );

		var _log = new APILogger();
		_log.LogFormat(LogType.Log, "Unity:レシート検証開始");
		// Runs only after m_WasLoaded is true, so the user ID and data controller are set;
		// receiptApiData is the callback for this send and for every retry.
		StartCoroutine( m_ShopItemDataCtrl.saveAsyc(m_UserId, aLang, aPlatform, iEntity.store_product_id.ToString(), aReceipt, iArgs,receiptApiData) );
	}

	private void receiptApiData(int iReturnCd, string iStoreProductId, string iPurchaseId, PurchaseEventArgs iArgs){
		// Return code 0 means the receipt was verified. Only the currency display is refreshed
		// here, then the mask drops and the purchase is confirmed.
		if (iReturnCd == 0) {
			var _log = new APILogger();
			_log.LogFormat(LogType.Log, "購入完了:課金処理結果 iReturnCd:" + iReturnCd);
			setPossessionPassingNum();

		} else {
			var _log = new APILogger();
			_log.LogFormat(LogType.Log, "購入失敗");
			// Codes 3 and 9 resend the same receipt, and each resend returns early, leaving the
			// purchase pending and the mask up. After ten resends, errorStoreContactUs shows the
			// support dialog with the purchase ID and confirms the purchase.
			if( iReturnCd == 3 || iReturnCd == 9 ) {
				if (m_ApiCounter != 10) {
					string	aPlatform = "1";
					aPlatform = "2";
					string aReceipt	= iArgs.purchasedProduct.receipt.Replace( "\\", string.Empty );
					StartCoroutine( m_ShopItemDataCtrl.saveAsyc(m_UserId, "Japanese", aPlatform, iStoreProductId, aReceipt, iArgs,receiptApiData) );
					m_ApiCounter++;
					return;
				}
				var _log2 = new APILogger();
				_log2.LogFormat(LogType.Log, "10 times communication retry");
				errorStoreContactUs(iReturnCd, iPurchaseId, iArgs);
				return;
			}
			// Any other failure code resets the retry count and shows its result dialog before the
			// purchase is confirmed below.
			m_ApiCounter = 0;
			createResaultPopup(iReturnCd, string.Empty, string.Empty);
			m_ResultPopup.open();
		}
		changeMaskActive(false);
		// Confirming tells the store the transaction is finished, so it is not delivered to
		// ProcessPurchase again.
		m_StoreController.ConfirmPendingPurchase( iArgs.purchasedProduct );
	}

	/// <summary>
	///年齢確認ポップアップ表示処理 生成のみ
	/// </summary>
	private void
	openAgeVerifyPopup()
	{
		// The dialog is built once and reused, since closing only hides it. Its OK button starts
		// disabled and is handed to AgeVerifyPopupCtrl, which passes the entered year and month to
		// onAcceptAgeVerify.
		if( m_ResAgeVerifyPopup == null ) {
			string aTitle = "年齢確認";
			if( m_ResAgeVerifyPopup != null ) {
				Destroy( m_ResAgeVerifyPopup.gameObject );
			}
			m_ResAgeVerifyPopup = Instantiate( m_PopupCommonDG ).GetComponent<CommonDGPopupCtrl>();

			m_ResAgeVerifyPopup.gameObject.name = "AgeVerifyDetail";
			m_ResAgeVerifyPopup.setPrefab( m_ResAgeVerifyDetail );

			GameObject aDetail = m_ResAgeVerifyPopup.getPrefab();
			m_AgeVerifyPopupCtrl = aDetail.GetComponent<AgeVerifyPopupCtrl>();

			_popupCtrl.setParent( m_ResAgeVerifyPopup.transform );

			m_ResAgeVerifyPopup.setTitle( aTitle );
			m_ResAgeVerifyPopup.setPanel( new Vector2( -160.0f, 1400.0f ) );
			m_ResAgeVerifyPopup.setMessage( new Vector2( 0.0f, 30.0f ), new Vector2( -80.0f, -320.0f ) );

			m_ResAgeVerifyPopup.setPrefabType( CommonDGPopupCtrl.PrefabType.Little );
			m_ResAgeVerifyPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Single );
			m_ResAgeVerifyPopup.setMessageType( MessageType.Simple );
			m_ResAgeVerifyPopup.setMessageArea( false );
			m_ResAgeVerifyPopup.setMessageTxt( false );

			m_ResAgeVerifyPopup.setCansel( true );
			m_ResAgeVerifyPopup.setOnCanselEvent( () => {
				m_ResAgeVerifyPopup.close();
			});

			m_ResAgeVerifyPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Single );
			m_ResAgeVerifyPopup.setOKButtonText( "登録", false );
			m_AgeVerifyPopupCtrl.setOnRegistrationEvent( m_ResAgeVerifyPopup._btnOK, onAcceptAgeVerify );
			m_ResAgeVerifyPopup._btnOK.interactable			= false;
		}
	}

	///Web表示処理生成
	public	void
	createWebViewPopup(
		string			iUrl,
		int				iWebType,
		UnityAction		iStorePopupCallBack
	)
	{
		string	aTitle = string.Empty;
		int		aHeight	= 0;

		if( m_WebViewPopup != null ) {
			Destroy( m_WebViewPopup.gameObject );
		}
		// iWebType 0 picks the first legal-text title; any other value picks the second.
		if( iWebType == 0 ) {
			aTitle = "特定商取引法";
		} else {
			aTitle = "資金決済法";
		}
		aHeight	= 1480;

		// If loadDataAsync has not finished, the shared click wall is hidden and no dialog is
		// shown.
		if( m_PopupCommonDG == null ) {
			SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive( false );
			return;
		}
		m_WebViewPopup = Instantiate( m_PopupCommonDG ).GetComponent<CommonDGPopupCtrl>();

		m_WebViewPopup.gameObject.name = "WebViewDetail";
		if( m_WebViewDetail == null ) {
			SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._objectClickWall.SetActive( false );
			Destroy( m_WebViewPopup.gameObject );
			return;
		}
		m_WebViewPopup.setPrefab( m_WebViewDetail );

		GameObject aDetail = m_WebViewPopup.getPrefab();
		m_WebViewPopupCtrl = aDetail.GetComponent<WebViewCtrl>();

		_popupCtrl.setParent( m_WebViewPopup.transform );

		m_WebViewPopup.setTitle( aTitle );
		m_WebViewPopup.setPanel( new Vector2( -60.0f, aHeight ) );
		m_WebViewPopup.setMessage( new Vector2( 0.0f, 30.0f ), new Vector2( -80.0f, -320.0f ) );

		m_WebViewPopup.setPrefabType( CommonDGPopupCtrl.PrefabType.Little );
		m_WebViewPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Single );
		m_WebViewPopup.setMessageType( MessageType.Simple );
		m_WebViewPopup.setMessageArea( false );
		m_WebViewPopup.setMessageTxt( false );

		m_WebViewPopup.setCansel( true );
		m_WebViewPopup.setOnCanselEvent( () => {
			m_WebViewPopupCtrl.closeWebView();
			m_WebViewPopup.close();
			Destroy( m_WebViewPopup.gameObject );
		});

		m_WebViewPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Single );
		m_WebViewPopup.setOKButtonText( "OK", false );
		// OK runs the caller's callback after closing the web view; cancel closes without calling
		// it.
		m_WebViewPopup.setOnOKEvent( () => {
			m_WebViewPopupCtrl.closeWebView();
			m_WebViewPopup.close();
			iStorePopupCallBack();
			Destroy( m_WebViewPopup.gameObject );
		});
		// OK starts disabled, and openWebView receives the button.
		m_WebViewPopup._btnOK.enabled			= false;

		m_WebViewPopupCtrl.openWebView(aDetail.transform, iUrl, m_WebViewPopup._btnOK);
		m_WebViewPopup.open();
	}

	///結果ダイアログ生成処理
	private void
	createResaultPopup(
		int	iSuccessType,
		string iContactUs,
		string iInitializationFailure
	)
	{
		string aTitle		= string.Empty;
		string aMsgText		= string.Empty;
		string aButtonText	= "OK";

		// iSuccessType is compared with ShopItemDataCtrl.RESULT values; a code not listed gives an
		// empty title and message with an OK button.
		switch (iSuccessType) {
			case (int)ShopItemDataCtrl.RESULT.BUY :
				aTitle	= "ぐでたまゴールド購入";
				aMsgText = "ぐでたまゴールドを購入しました。";
				break;
			case (int)ShopItemDataCtrl.RESULT.OVER :
				aTitle	= "ぐでたまゴールド購入";
				// Shows m_RemainingMoney as it stood after the last item load.
				aMsgText = "設定された利用限度額を超過するため、\n購入出来ません。\n利用限度額は毎月1日にリセットされます。\n\n残りご利用可能金額\n\n" + m_RemainingMoney + "円";
				break;
			case (int)ShopItemDataCtrl.RESULT.PRICEOVER :
				aTitle	= "利用限度額";
				aMsgText = "設定された利用限度額を超過するため、\n購入出来ません。\n利用限度額は毎月1日にリセットされます。\n\n残りご利用可能金額\n\n" + m_RemainingMoney + "円";
				break;
			case (int)ShopItemDataCtrl.RESULT.ERRORKOUNYUU :
				aTitle	= "購入失敗";
				aButtonText	= "お問い合わせ";
				if( iContactUs == string.Empty ) {
					aMsgText = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。";
				} else {
					aMsgText = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。\n\n購入お問い合わせ番号：" + iContactUs;
				}
				break;
			case (int)ShopItemDataCtrl.RESULT.NETWORK :
				aTitle	= "ネットワーク接続";
				aMsgText = "通信環境の影響で購入処理が中断されました。\n通信環境が良いところで、再度お試しください。";
				break;
			case (int)ShopItemDataCtrl.RESULT.STOREERROR :
				aTitle	= "通信エラー";
				// Staging and production builds show a short message; any other environment also
				// shows its name and the initialization error text.
				if(AppCtrl.environmentName == "staging" || AppCtrl.environmentName == "production"){
					aMsgText = "通信環境の影響で、\nストア接続が中断されました。\n通信環境をご確認のうえ、\nしばらく時間をおいてから、\n再度お試しください。";
				}else{
					aMsgText = "通信環境の影響で、ストア接続が中断されました。\n通信環境をご確認のうえ、しばらく時間をおいてから、\n再度お試しください。\n現在の環境は" + AppCtrl.environmentName + "です。\nStore登録ビルド以外では課金テストは行えません。\n尚、初期化エラーは以下となります。\n"+iInitializationFailure;
				}
				break;
			case (int)ShopItemDataCtrl.RESULT.AGEOVER :
				aTitle	= "年齢確認";
				aMsgText = "生年月に不備があります。\n\n入力内容をご確認のうえ、\nお手数ですが再度入力をお願いします。";
				break;
			case (int)ShopItemDataCtrl.RESULT.INQUIRY :
				aTitle	= "購入失敗";
				aButtonText	= "お問い合わせ";
				if( iContactUs == string.Empty ) {
					aMsgText = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。";
				} else {
					aMsgText = "購入時に予期せぬエラーが発生しました。\n下記の購入お問い合わせ番号と合わせて、\nサポートにお問い合わせください。\n\n購入お問い合わせ番号：" + iContactUs;
				}
				break;
			default:
				break;
		}

		//共通ダイアログ出力
		if( m_ResultPopup != null ) {
			Destroy( m_ResultPopup.gameObject );
		}
		m_ResultPopup = Instantiate( m_PopupCommonDG ).GetComponent<CommonDGPopupCtrl>();

		m_ResultPopup.gameObject.name = "GoldBuyDetailParent";
		m_ResultPopup.setPrefabType( CommonDGPopupCtrl.PrefabType.None );

		_popupCtrl.setParent( m_ResultPopup.transform );

		m_ResultPopup.setTitle( aTitle );
		m_ResultPopup.setPanel( new Vector2( -160.0f, 700.0f ) );
		m_ResultPopup.setMessage( new Vector2( 0.0f, 30.0f ), new Vector2( -80.0f, -320.0f ) );
		m_ResultPopup.setMessageTxt( true );
		m_ResultPopup.setMessage( aMsgText );

		m_ResultPopup.setCansel( true );
		m_ResultPopup.open();
		m_ResultPopup.setOnCanselEvent( () => {
			m_ResultPopup.close();
		});

		m_ResultPopup.setButtonType( CommonDGPopupCtrl.ButtonType.Single );
		m_ResultPopup.setOKButtonText( aButtonText, false );
		// Every type except NETWORK gets a single OK button; for NETWORK only the accept and
		// reject buttons are hidden.
		if( iSuccessType != (int)ShopItemDataCtrl.RESULT.NETWORK ) {
			m_ResultPopup._btnAccept.gameObject.SetActive( false );
			m_ResultPopup._btnReject.gameObject.SetActive( false );
			m_ResultPopup._btnOK.gameObject.SetActive( true );
			if (iSuccessType == (int)ShopItemDataCtrl.RESULT.ERRORKOUNYUU || iSuccessType == (int)ShopItemDataCtrl.RESULT.INQUIRY ) {
				m_ResultPopup.setOnOKEvent( () => {
					// The support URL is m_Url from readContactUp, with the user name, OS, app
					// version, inquiry ID and device model added as query values.
					Uri url = new Uri(m_Url
									+ "?u="   + new UserDataCtrl().getUser().user_name
									+ "&o="   + SystemInfo.operatingSystem
									+ "&v="   + Application.version
									+ "&i="   + new UserDataCtrl().getUser().inquiry_id
									+ "&d="   + SystemInfo.deviceModel);
					Application.OpenURL(url.AbsoluteUri);
					m_ResultPopup.close();
				});
			} else if (iSuccessType == (int)ShopItemDataCtrl.RESULT.STOREERROR) {
				if(AppCtrl.environmentName == "staging" || AppCtrl.environmentName == "production"){
					// In staging and production the cancel button is hidden, so OK is the only way
					// out, and OK also clears the popup list through deleteList.
					m_ResultPopup._btnCansel.gameObject.SetActive(false);
				}
				m_ResultPopup.setOnOKEvent( () => {
					m_ResultPopup.close();
					_popupCtrl.deleteList();
				});
			} else {
				m_ResultPopup.setOnOKEvent( () => {
					m_ResultPopup.close();
				});
			}
		} else {
			m_ResultPopup._btnAccept.gameObject.SetActive( false );
			m_ResultPopup._btnReject.gameObject.SetActive( false );
		}
		// After a successful purchase the item data is reloaded, and finishStoreItemAPI sees
		// m_RedrawAfterPurchase and rebuilds the buttons.
		if (iSuccessType == (int)ShopItemDataCtrl.RESULT.BUY) {
			StartCoroutine(loadData());
			m_RedrawAfterPurchase = true;
		}
	}

	/// <summary>
	///所持通過数取得
	/// </summary>
	public	void
	setPossessionPassingNum()
	{
		TUserVEntity	aUserModel = new UserDataCtrl().getUser();
		// Shows paid plus free currency; for example, 100 paid and 20 free display 120.
		_txtPossessionPassingNum.text = ( aUserModel.money + aUserModel.money_free ).ToString();
	}

	///APIが完了した時の処理
	private void
	finishStoreItemAPI(
		int	iAgeType,
		int iRemainingMoney
	)
	{
		// The age type comes from the stored user record. If that value is not numeric, TryParse
		// leaves 0, which makes BuyItem ask for age verification again.
		int.TryParse(new UserDataCtrl().getUser().age_type, out m_AgeType);
		m_RemainingMoney = iRemainingMoney;
		// Set by executionAcceptAgeVerify, so the age popup closes only once the reload after
		// registration has returned.
		if (m_AgeVerifyPopupFlag) {
			m_AgeVerifyPopupCtrl.close();
			m_ResAgeVerifyPopup.close();
			m_AgeVerifyPopupFlag = false;
		}
		if (m_RedrawAfterPurchase) {
			createItemList();
			m_RedrawAfterPurchase = false;
		}
	}

	///ストアエラー処理
	private void
	errorStoreContactUs(
		int			iErrorType,
		string		iContactUs,
		PurchaseEventArgs	iArgs
	)
	{
		// Resets the retry count for the next purchase, shows the dialog and confirms the pending
		// purchase so the store stops delivering it again.
		m_ApiCounter = 0;
		createResaultPopup(iErrorType, iContactUs, string.Empty);
		m_ResultPopup.open();
		changeMaskActive(false);
		m_StoreController.ConfirmPendingPurchase( iArgs.purchasedProduct );
	}

	//限度管理申請検証
	private void
	onAcceptAgeVerify(
		string iYear,
		string iMonth
	)
	{
		// Accepts birth years from the current year minus 100 up to the current year, and in the
		// current year only months up to now. With the current year Y, Y minus 101 is rejected and
		// Y minus 100 accepted. Convert.ToInt32 throws on non-numeric text.
		DateTime baseDate = DateTime.Now;
		int		loginYear	= baseDate.Year;
		int		limitYear	= loginYear - 101;
		int		nowMonth	= baseDate.Month;
		int		Year		= Convert.ToInt32(iYear);
		int		Month		= Convert.ToInt32(iMonth);
		if( Year <= loginYear && Year > limitYear) {
			if(loginYear == Year) {
				if(Month > nowMonth) {
					createResaultPopup((int)ShopItemDataCtrl.RESULT.AGEOVER, string.Empty, string.Empty);
				} else {
					executionAcceptAgeVerify(iYear, iMonth);
				}
			} else {
				executionAcceptAgeVerify(iYear, iMonth);
			}
		} else {
			createResaultPopup((int)ShopItemDataCtrl.RESULT.AGEOVER, string.Empty, string.Empty);
		}
	}

	private void
	executionAcceptAgeVerify
	(
		string iYear,
		string iMonth
	)
	{
		// The flag makes finishStoreItemAPI close the age popup when the reload returns; the save
		// and reload coroutines start together, and nothing here orders them.
		m_AgeVerifyPopupFlag = true;
		StartCoroutine( saveData(iYear, iMonth) );
		StartCoroutine( loadData() );
	}

	//WebView制御のポップアップ強制終了
	private void
	OnDisable()
	{
		// The web view dialog is not a child of this popup, so it is destroyed here when the shop
		// is disabled.
		if( m_WebViewPopup != null ) {
			Destroy( m_WebViewPopup.gameObject );
		}
	}
}
