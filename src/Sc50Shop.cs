/*
 * Runs the shop screen for boost items. Initialization loads the user id, the shop item lists and
 * seven prefabs, then builds one button per boost item. A button click reloads the user's gold,
 * then builds a buy popup whose message and buttons depend on whether gold or coins cover the
 * price. Accepting calls the purchase API. Its callback stores the new balance, rebuilds the boost
 * buttons for sale types 3 and 4, and shows a result popup. The gold store popup offers two legal
 * notice pages in a web view, and leaving that view rebuilds the store popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BR.StateMachine;
using BR.StateMachine.ObjectState;
using BR.StateMachine.InputState;
using System;

public class Sc50Shop : SceneBase
{
	[SerializeField] private Transform m_BoostContent;
	[SerializeField] private Transform m_RoomContent;
	[SerializeField] private GameObject m_RoomTabObject;
	/// <summary>
	/// Any inspector value is replaced in onInitialize by the shared popup controller, which every
	/// popup in this scene is parented to.
	/// </summary>
	[SerializeField] private PopupCtrl _popupCtrl;

	/// <summary>
	/// ブーストアイテムボタンリスト
	/// </summary>
	private List<GameObject> m_BoostButtonPool;
	/// <summary>
	/// ジャンルアイテムボタンリスト
	/// </summary>
	private List<GameObject> m_RoomButtonPool;
	/// <summary>
	/// ブーストショップアイテムマスタリスト
	/// </summary>
	private List<MShopBoostItemVEntity> m_BoostItemDataList;
	/// <summary>
	/// ジャンルショップアイテムマスタリスト
	/// </summary>
	private List<MShopRoomItemVEntity> m_RoomItemDataList;
	/// <summary>
	/// アイテム購入ポップアップコントローラー
	/// </summary>
	private ShopBuyPopupCtrl m_BuyPopupCtrl;
	/// <summary>
	/// アイテム詳細ポップアップコントローラー
	/// </summary>
	private PackDetailsCtrl m_PackDetailsCtrll;
	/// <summary>
	/// ぐでたまゴールド購入ポップアップコントローラー
	/// </summary>
	private StorePopupCtrl m_StorePopupCtrl;


	/// <summary>
	/// ポップアップ共通PF
	/// </summary>
	private GameObject m_PopupCommonDG;
	/// <summary>
	/// アイテム購入ポップアップPF
	/// </summary>
	private GameObject m_BuyDetail;
	/// <summary>
	/// アイテム詳細ポップアップPF
	/// </summary>
	private GameObject m_PackDetail;
	/// <summary>
	/// ゴールド購入ポップアップPF
	/// </summary>
	private GameObject m_StoreDetail;
	/// <summary>
	/// アイテム購入ポップアップ
	/// </summary>
	private CommonDGPopupCtrl m_BuyPopup;
	/// <summary>
	/// 商品詳細ポップアップ
	/// </summary>
	private CommonDGPopupCtrl m_PackDetailPopup;
	/// <summary>
	/// ゴールド購入ポップアップ
	/// </summary>
	private CommonDGPopupCtrl m_StorePopup;
	/// <summary>
	/// 購入結果ポップアップ
	/// </summary>
	private CommonDGPopupCtrl m_ResultPopup;
	/// <summary>
	/// ブーストアイテム用ボタンPF
	/// </summary>
	private GameObject m_ResBoostButton;
	/// <summary>
	/// ルームアイテム用ボタンPF
	/// </summary>
	private GameObject m_ResRoomButton;
	/// <summary>
	/// アイテム詳細用バーPF格納用
	/// </summary>
	private GameObject m_BarPack;

	/// <summary>
	/// ショップアイテムデータコントローラー
	/// </summary>
	private ShopItemDataCtrl m_ShopItemDataCtrl;
	/// <summary>
	/// ユーザーID
	/// </summary>
	private int m_UserId;
	/// <summary>
	/// ユーザー所持マネー
	/// </summary>
	private int m_UserMoney;

	protected override IEnumerator onInitialize ()
	{
		// The user id comes from the locally held user record and is reused for every API call in
		// this scene.
		m_UserId = new UserDataCtrl ().getUser ().user_id;

		m_ShopItemDataCtrl = ShopItemDataCtrl.Instance;

		_popupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

		// The item lists are read only after this load completes, since the getters below return
		// what it fetched.
		yield return m_ShopItemDataCtrl.loadAsync (m_UserId);

		m_BoostItemDataList = m_ShopItemDataCtrl.getBoostItemList ();
		m_RoomItemDataList = m_ShopItemDataCtrl.getRoomItemList ();

		// The prefabs load one after another; each request is awaited before the next one starts.
		ResourceRequest aRequestBtnBoost = Resources.LoadAsync<GameObject>( ResourcePath.shop._btnBoost );
		yield return aRequestBtnBoost;

		ResourceRequest aRequestBtnRoom = Resources.LoadAsync<GameObject>( ResourcePath.shop._btnRoom );
		yield return aRequestBtnRoom;

		ResourceRequest aRequestBarPack = Resources.LoadAsync<GameObject>( ResourcePath.shop._barPack );
		yield return aRequestBarPack;

		ResourceRequest aRequestPopupCommondDG = Resources.LoadAsync<GameObject>( ResourcePath.popup._commonDG );
		yield return aRequestPopupCommondDG;

		ResourceRequest aRequestBuyDetail = Resources.LoadAsync<GameObject>( ResourcePath.shop._buyDetail );
		yield return aRequestBuyDetail;

		ResourceRequest aRequestPackDetail = Resources.LoadAsync<GameObject>( ResourcePath.shop._packDetail );
		yield return aRequestPackDetail;

		ResourceRequest aRequestStoreDetail = Resources.LoadAsync<GameObject>( ResourcePath.shop._storeDetail );
		yield return aRequestStoreDetail;

		// A missing resource, or one that is not a GameObject, gives null here, and the later
		// Instantiate calls would then fail.
		m_ResBoostButton = aRequestBtnBoost.asset as GameObject;
		m_ResRoomButton = aRequestBtnRoom.asset as GameObject;
		m_BarPack = aRequestBarPack.asset as GameObject;
		m_PopupCommonDG = aRequestPopupCommondDG.asset as GameObject;
		m_BuyDetail = aRequestBuyDetail.asset as GameObject;
		m_PackDetail = aRequestPackDetail.asset as GameObject;
		m_StoreDetail = aRequestStoreDetail.asset as GameObject;

		// Only the boost buttons are built at start.
		createBoostItemList ();
	}

	/// <summary>
	/// アイテム選択イベント
	/// </summary>
	/// <param name="iItemData"></param>
	public void setMoney(MShopBoostItemVEntity iItemData)
	{
		// Each click starts its own coroutine, so the buy popup opens only after the balance has
		// been fetched.
		StartCoroutine(loadMoney(iItemData));
	}

	/// <summary>
	/// ユーザー所持マネーを取得
	/// </summary>
	/// <param name="iItemData"></param>
	/// <returns></returns>
	private IEnumerator loadMoney(MShopBoostItemVEntity iItemData)
	{
		IEnumerator aIterator = new UserDataCtrl ().getUserInfoAsync (m_UserId);
		yield return aIterator;
		TUserVEntity aUser = aIterator.Current as TUserVEntity;
		// Gold is the sum of paid and free money; for example, money 100 and money_free 50 give
		// 150, which openBoostItemBuyPopup compares with the price of gold items.
		m_UserMoney = aUser.money + aUser.money_free;

		openBoostItemBuyPopup (iItemData);
	}

	/// <summary>
	/// 購入実行API
	/// </summary>
	/// <param name="iProductId"></param>
	/// <param name="iSaleType"></param>
	/// <returns></returns>
	private IEnumerator saveData(int iProductId, int iSaleType)
	{
		// saveAsyc reports back through saveApiFinishedCoroutine with the new balance and the sale
		// type.
		yield return m_ShopItemDataCtrl.saveAsyc (m_UserId, iProductId.ToString(), iSaleType, saveApiFinishedCoroutine);
	}

	/// <summary>
	/// ブーストアイテムボタン作成
	/// </summary>
	private void createBoostItemList()
	{
		// Buttons from an earlier build are destroyed before new ones are created, so the content
		// shows only the current list.
		if (m_BoostButtonPool != null)
		{
			foreach (GameObject obj in m_BoostButtonPool)
			{
				GameObject.Destroy(obj.gameObject);
			}
		}

		foreach (MShopBoostItemVEntity aItemData in m_BoostItemDataList)
		{
			GameObject aButton = getBoostFreeButton();
			ShopBoostButtonCtrl aButtonCtrl = aButton.GetComponent<ShopBoostButtonCtrl>();

			aButtonCtrl.setData(aItemData);

			// Each click handler captures its own item, so every button opens the popup for the
			// item it shows.
			MShopBoostItemVEntity itemData = aItemData;
			aButtonCtrl.setOnClickedEvent(() => {
				setMoney(itemData);
			});
		}


	}

	/// <summary>
	/// ルームアイテムボタン作成
	/// </summary>
	private void createRoomItemList()
	{
		if (m_RoomButtonPool != null)
		{
			foreach (GameObject obj in m_RoomButtonPool)
			{
				GameObject.Destroy(obj.gameObject);
			}
		}

		foreach (MShopRoomItemVEntity aItemData in m_RoomItemDataList)
		{
			GameObject aButton = getRoomFreeButton ();
			ShopRoomButtonCtrl aButtonCtrl = aButton.GetComponent<ShopRoomButtonCtrl> ();
			aButtonCtrl.setData (aItemData);
		}
	}

	/// <summary>
	/// ブーストアイテム格納
	/// </summary>
	/// <returns></returns>
	private GameObject getBoostFreeButton ()
	{
		// The list is created on first use; every call instantiates a new button, and none is
		// reused.
		if (m_BoostButtonPool == null)
		{
			m_BoostButtonPool = new List<GameObject>();
		}

		GameObject obj = (GameObject)Instantiate (m_ResBoostButton);
		// Passing false keeps the prefab's local layout rather than its world position under the
		// content.
		obj.transform.SetParent (m_BoostContent, false);

		m_BoostButtonPool.Add (obj);
		return obj;
	}

	/// <summary>
	/// ルームアイテム格納
	/// </summary>
	/// <returns></returns>
	private GameObject getRoomFreeButton ()
	{
		if (m_RoomButtonPool == null)
		{
			m_RoomButtonPool = new List<GameObject>();
		}

		GameObject obj = (GameObject)Instantiate (m_ResRoomButton);
		obj.transform.SetParent (m_RoomContent, false);

		m_RoomButtonPool.Add (obj);
		return obj;
	}

	/// <summary>
	/// アイテム購入ポップアップ生成
	/// </summary>
	/// <param name="iEntity"></param>
	private void openBoostItemBuyPopup(MShopBoostItemVEntity iEntity)
	{
		string itemName = iEntity.product_name;
		string buyinfo = string.Empty;
		bool flag = false;

		// Any earlier buy popup is destroyed, so only one exists at a time.
		if (m_BuyPopup != null)
		{
			Destroy (m_BuyPopup.gameObject);
		}

		// price_type 1 is paid in gold and checked against m_UserMoney; any other type is paid in
		// coins. A price equal to the balance still counts as affordable, while a price of 200
		// against a balance of 150 sets flag to mark a shortage.
		if (iEntity.price_type == 1)
		{
			if (iEntity.price_num <= m_UserMoney)
			{
				buyinfo = "購入しますか？";
			}
			else
			{
				buyinfo = "※所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。";
				flag = true;
			}
		}
		else
		{
			// Coins are read from the locally held user record and are not fetched again the way
			// gold is.
			int totalCoin = new UserDataCtrl ().getUser ().coin;
			if(iEntity.price_num <= totalCoin)
			{
				buyinfo = "購入しますか？";
			}
			else
			{
				buyinfo = "※所持ぐでたまコインが\n<color=#ff0000>不足</color>しています。";
				flag = true;
			}
		}

		// The common popup frame is instantiated, and the buy detail prefab is placed inside it as
		// its panel.
		m_BuyPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_BuyPopup.name = "BuyDetail";

		m_BuyPopup.setPrefab (m_BuyDetail);
		GameObject panel = m_BuyPopup.getPrefab ();
		m_BuyPopupCtrl = panel.GetComponent<ShopBuyPopupCtrl> ();
		m_BuyPopupCtrl.setBoostData(iEntity, buyinfo);
		// The description button opens the detail popup for the same item on top of this popup.
		m_BuyPopupCtrl._btnItemDescription.onClick.AddListener (() => {
			openBoostItemDescriptionPopup(iEntity);
		});

		_popupCtrl.setParent (m_BuyPopup.transform);
		m_BuyPopup.setTitle (itemName);
		m_BuyPopup.setPanel (new Vector2 (-160f, 1300f));
		m_BuyPopup.setMessage(new Vector2(0f, 30f), new Vector2 (-80f, -320f));
		m_BuyPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);
		// This Single setting is replaced below once the affordability result is known.
		m_BuyPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_BuyPopup.setMessageType (PopupBase.MessageType.Simple);
		m_BuyPopup.setMessageArea (false);
		m_BuyPopup.setMessageTxt (false);

		m_BuyPopup.setCansel (true);
		// The cancel control closes the popup whether or not the item is affordable.
		m_BuyPopup.setOnCanselEvent (() => {
			m_BuyPopup.close();
		});

		// Affordable items get buy and cancel buttons. A shortage gets one button, which opens the
		// gold store for gold items and only closes the popup for coin items.
		if(!flag)
		{
			m_BuyPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Double);
			m_BuyPopup.setAcceptButtonText ("購入", false);
			m_BuyPopup.setOnAcceptEvent (() => {
				BuyBoostItem (iEntity);
			});
			m_BuyPopup.setRejectButtonText ("キャンセル", false);
			m_BuyPopup.setOnRejectEvent(()=>{
				m_BuyPopup.close();
			});
		}
		else
		{
			m_BuyPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
			if(iEntity.price_type == 1)
			{
				m_BuyPopup.setOKButtonText ("ぐでたまゴールド購入", false);
				m_BuyPopup.setOnOKEvent (() => {
					// The store popup is rebuilt and opened while the buy popup stays open beneath
					// it.
					OnStorePopup();
					m_StorePopup.open();
				});
			}
			else
			{
				m_BuyPopup.setOKButtonText ("OK", false);
				m_BuyPopup.setOnOKEvent (() => {
					m_BuyPopup.close();
				});
			}
		}


		m_BuyPopup.open();
	}

	/// <summary>
	/// アイテム詳細ポップアップ生成
	/// </summary>
	/// <param name="iEntity"></param>
	private void openBoostItemDescriptionPopup(MShopBoostItemVEntity iEntity)
	{
		if (m_PackDetailPopup != null)
		{
			Destroy (m_PackDetailPopup.gameObject);
		}

		// Each line of detail_item_list becomes one bar. For example, two lines separated by a
		// newline give two bars, and an empty string gives one bar with empty text.
		string[] detail_list = iEntity.detail_item_list.Split ('\n');


		m_PackDetailPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_PackDetailPopup.name = "PackDetail";

		m_PackDetailPopup.setPrefab (m_PackDetail);
		GameObject panel = m_PackDetailPopup.getPrefab ();
		m_PackDetailsCtrll = panel.GetComponent<PackDetailsCtrl> ();


		for(int i = 0; i < detail_list.Length; i++)
		{
			GameObject Bar_Obj = Instantiate (m_BarPack);
			Bar_Obj.name = Bar_Obj.name + detail_list[i];
			// SetParent without the false flag keeps the bar's world position while moving it
			// under the panel content.
			Bar_Obj.transform.SetParent (m_PackDetailsCtrll._objectContent.transform);
			// The text child is found by this exact name; a bar prefab without it would throw
			// here.
			Bar_Obj.gameObject.transform.Find ("Tescriptiontion").GetComponent<Text> ().text = detail_list[i];
		}

		_popupCtrl.setParent (m_PackDetailPopup.transform);
		m_PackDetailPopup.setTitle ("商品詳細");
		m_PackDetailPopup.setPanel (new Vector2 (-160f, 1100f));
		m_PackDetailPopup.setMessage(new Vector2(0f, 30f), new Vector2 (-80f, -320f));
		m_PackDetailPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);
		// With no buttons, the cancel control is the only way to close this popup.
		m_PackDetailPopup.setButtonType (CommonDGPopupCtrl.ButtonType.None);
		m_PackDetailPopup.setMessageType (PopupBase.MessageType.Simple);
		m_PackDetailPopup.setMessageArea (false);
		m_PackDetailPopup.setMessageTxt (false);

		m_PackDetailPopup.setCansel (true);
		m_PackDetailPopup.setOnCanselEvent (() => {
			m_PackDetailPopup.close();
		});

		m_PackDetailPopup.open();
	}

	/// <summary>
	/// ぐでたまゴールド購入ポップアップ
	/// </summary>
	public void onClickOnStore()
	{
		OnStorePopup();
		m_StorePopup.open();
	}

	/// <summary>
	/// ぐでたまゴールド購入ポップアップ情報生成
	/// </summary>
	private void OnStorePopup ()
	{
		string storeTitle = "ぐでたまゴールド購入";

		// Any earlier store popup is destroyed, so each opening starts from a fresh instance.
		if (m_StorePopup != null)
		{
			Destroy (m_StorePopup.gameObject);
		}

		m_StorePopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_StorePopup.name = "StoreDetail";

		m_StorePopup.setPrefab (m_StoreDetail);
		GameObject panel = m_StorePopup.getPrefab ();
		m_StorePopupCtrl = panel.GetComponent<StorePopupCtrl> ();
		// The inner StorePopupCtrl's open runs here, before the frame is configured; the component
		// is then disabled at the end of this method.
		m_StorePopupCtrl.open();

		_popupCtrl.setParent (m_StorePopup.transform);
		m_StorePopup.setTitle (storeTitle);
		m_StorePopup.setPanel (new Vector2 (-160f, 1400f));
		m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2 (-80f, -320f));
		m_StorePopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);
		m_StorePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_StorePopup.setMessageType (PopupBase.MessageType.Simple);
		m_StorePopup.setMessageArea (false);
		m_StorePopup.setMessageTxt (false);

		m_StorePopup.setCansel (true);
		m_StorePopup.setOnCanselEvent (() => {
			m_StorePopup.close();
		});

		m_StorePopup.setButtonType (CommonDGPopupCtrl.ButtonType.Double);
		m_StorePopup.setAcceptButtonText ("特定商取引法に基づく表記", true);
		m_StorePopup.setOnAcceptEvent (() => {
			// The click wall is raised before the web view request for page 0, and
			// finishWebViewAPI receives the resulting URL.
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_UserId, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));
		});

		// The reject button plays the OK sound here because it opens the second legal page rather
		// than cancelling.
		m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent> ()._seName = ResourcePath.audio._se._buttonOK;
		m_StorePopup.setRejectButtonText ("資金決済法に基づく表記", true);
		m_StorePopup.setOnRejectEvent (() => {
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc (m_UserId, WebViewDataCtrl.Instance.getUrl (1), 1, false, finishWebViewAPI));
		});

		// Disabling the component stops its Unity callbacks, but finishWebViewAPI can still call
		// createWebViewPopup on it directly.
		m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl> ().enabled = false;
	}

	/// <summary>
	/// 購入結果ポップアップ情報生成
	/// </summary>
	private void createResaultPopup ()
	{
		// Builds the purchase result popup without opening it; saveApiFinishedCoroutine opens it.
		string title = "アイテム購入";
		string message = "アイテムを購入しました。";

		if (m_ResultPopup != null)
		{
			Destroy (m_ResultPopup.gameObject);
		}

		m_ResultPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
		m_ResultPopup.name = "ItemBuyDetailParent";

		// PrefabType None leaves out an inner panel, so the text message set below is the whole
		// content.
		m_ResultPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.None);

		_popupCtrl.setParent (m_ResultPopup.transform);
		m_ResultPopup.setTitle (title);
		m_ResultPopup.setPanel (new Vector2 (-160f, 700f));
		m_ResultPopup.setMessage(new Vector2(0f, 30f), new Vector2 (-80f, -320f));
		m_ResultPopup.setMessageTxt (true);
		m_ResultPopup.setMessage(message);

		m_ResultPopup.setCansel (true);
		m_ResultPopup.setOnCanselEvent (() => {
			m_ResultPopup.close();
		});

		m_ResultPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_ResultPopup.setOKButtonText ("OK", false);
		m_ResultPopup.setOnOKEvent (() => {
			m_ResultPopup.close();
		});
	}

	/// <summary>
	/// 購入結果ポップアップ情報生成
	/// </summary>
	/// <param name="iMyMoney"></param>
	/// <param name="iSaleType"></param>
	public void saveApiFinishedCoroutine (int iMyMoney, int iSaleType)
	{
		// The balance returned by the API replaces the one loaded before the popup opened.
		m_UserMoney = iMyMoney;
		// ブーストアイテム購入した時はリストを再取得 (購入上限がある為)
		if (iSaleType == 3 || iSaleType == 4)
		{
			// Other sale types skip the list refresh and only show the result popup.
			m_BoostItemDataList.Clear ();
			m_BoostItemDataList = m_ShopItemDataCtrl.getBoostItemList ();
			createBoostItemList ();
		}
		createResaultPopup ();
		m_ResultPopup.open();
	}

	/// <summary>
	/// WebView遷移ポップアップ生成
	/// </summary>
	/// <param name="iUrl"></param>
	/// <param name="iWebType"></param>
	/// <param name="iViewFlag"></param>
	private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag)
	{
		// openStorePopup is passed as the return callback, so leaving the web view rebuilds and
		// reopens the store popup.
		m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
	}

	/// <summary>
	/// ぐでたまゴールド購入ポップアップ表示
	/// </summary>
	public void openStorePopup()
	{
		OnStorePopup();
		m_StorePopup.open();
	}

	/// <summary>
	/// ブーストアイテム購入API呼び出し
	/// </summary>
	/// <param name="iEntity"></param>
	private void BuyBoostItem (MShopBoostItemVEntity iEntity)
	{
		// The item's sale_type is passed through so the API callback can tell whether to rebuild
		// the boost list.
		StartCoroutine (saveData (iEntity.product_id, iEntity.sale_type));
	}

	/// <summary>
	/// ルームアイテム購入API呼び出し ルームアイテムは未実装
	/// </summary>
	/// <param name="iEntity"></param>
	private void BuyRoomItem (MShopRoomItemVEntity iEntity)
	{
		// Room purchases only log the item name and close the buy panel; no API call is made.
		Debug.Log (iEntity.product_name + "を購入");
		m_BuyPopupCtrl.close ();
	}
}
