/*
 * Drives the stage result screen: it counts up score, bonus and coin digits, plays the star
 * animation, then shows the reward, treasure and incentive popups in a fixed order, and may finish
 * by offering an interstitial video ad. The shared StageInfo state carries the finished stage's
 * result in and the next stage id out. Awake fills in the stage name and clears the digit slots.
 * onInitialize loads data and popup prefabs, updates the map and area release flags, and starts
 * the result coroutine. The retry and back buttons stay locked until that coroutine ends. Retry
 * runs an overflow check, then the boost selection panel, an optional rewarded ad and AP payment
 * before moving to the stage scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using BR;
using BR.Easing;
using BR.SoundManagement;

///<summary>
///[画面]ステージリザルト
///</summary>
public class Sc12StageResult : SceneBase {
	#region [SerializeField]

	[SerializeField]
	private Text m_StageName;

	[SerializeField]
	private Image[] m_Stars;

	/// <summary>
	/// Animators for the three result stars; enableStarAsync plays clips on indices 0 to 2 only.
	/// </summary>
	[SerializeField]
	private Animator[] m_StarAnimators;

	/// <summary>
	/// Digit slots for the score, indexed from the ones digit upward, so element 0 shows the last
	/// digit. The array must hold at least as many slots as the score has digits.
	/// </summary>
	[SerializeField]
	private Text[] m_Scores;

	/// <summary>
	/// Digit slots for the bonus, ordered the same way as m_Scores, with index 0 holding the ones
	/// digit.
	/// </summary>
	[SerializeField]
	private Text[] m_Bonuses;

	[SerializeField]
	private Text m_Bonus;

	/// <summary>
	/// Digit slots for stage coins, ones digit first. A dummy coin count can reach eight digits, so
	/// eight slots are needed to show it.
	/// </summary>
	[SerializeField]
	private Text[] m_Coins;

	[SerializeField]
	private Text m_Coin;

	[SerializeField]
	private UITreasureCtrl m_Treasure;

	[SerializeField]
	private Button m_BtnToSelectStage;

	[SerializeField]
	private Button m_BtnRetry;

	/// <summary>
	/// Parent for the instantiated result character; the instance keeps its local layout relative
	/// to this root.
	/// </summary>
	[SerializeField]
	private RectTransform m_GtamaRoot;

	/// <summary>
	/// Particle prefab spawned under a digit when scoreAnimationAsync is called with iUseParticle.
	/// </summary>
	[SerializeField]
	private GameObject m_ResStarParticle;

	/// <summary>
	/// Awake builds a random result only when this is set and StageInfo holds no real result.
	/// </summary>
	[SerializeField]
	[Header("Debugs")]
	private bool m_UseDummyResult;

	#endregion

	#region [MemberVariable]

	///<summary>ブーストアイテムの商品一覧</summary>
	private List<MShopBoostItemVEntity> m_Products;

	///<summary>リザルトに使うぐでたまのプレハブ</summary>
	private GameObject m_GTama;

	///<summary>ResPopup</summary>
	private GameObject m_ResPopup;
	///<summary>ResSelectBoostPanel</summary>
	private GameObject m_ResSelectBoostPanel;
	///<summary>ResResultPanel</summary>
	private GameObject m_ResResultPanel;
	///<summary>ResGetTreasurePanel</summary>
	private GameObject m_ResGetTreasurePanel;
	///<summary>ResResultIncentivePanel</summary>
	private GameObject m_ResResultIncentivePanel;
	///<summary>StoreDetail</summary>
	private GameObject m_StoreDetail;
	///<summary>ResBuyAPPanel</summary>
	private GameObject m_ResBuyAPPanel;
	///<summary>BuyDetail</summary>
	private GameObject m_BuyDetail;
	///<summary>ResWarningOverCapacityPanel</summary>
	private GameObject m_ResWarningOverCapacityPanel;

	///<summary>ショッピングポップアップ</summary>
	private CommonDGPopupCtrl m_StorePopup;
	///<summary>ストアポップアッププレハブ情報</summary>
	private StorePopupCtrl m_StorePopupCtrl;

	///<summary>動画詳細プレハブ</summary>
	private GameObject m_MovieDetail;
	///<summary>動画詳細プレハブ情報</summary>
	private MovieDetailCtrl m_MovieDetailCtrl;
	///<summary>動画詳細ポップアップ</summary>
	private CommonDGPopupCtrl m_MovieDetailPopup;
	///<summary>動画ポップアップ</summary>
	private CommonDGPopupCtrl m_MovieInterstitialPopup;

	///<summary>広告報酬の取得状態参照用</summary>
	private AdsIncentiveDataCtrl m_adsIncentiveDataCtrl;

	#endregion

	#region [デバッグ用：ランダム結果の作成]

	///<summary>ランダム結果の作成</summary>
	private void createDummyResult() {
		// Random.Range with int arguments excludes the upper bound, so the score falls in
		// 0..999998 and has at most six digits.
		StageInfo._score = UnityEngine.Random.Range(0, 999999);

		var tIngredients = new List<TUserIngredientsVEntity>();
		{
			for(int i = 0; i < UnityEngine.Random.Range(5, 8); i++) {
				var tIngredient = ScriptableObject.CreateInstance<TUserIngredientsVEntity>();
				// Codes run IGD001, IGD002 and so on, which keeps them unique so the ToDictionary
				// call in openResultPanelAsync does not hit a duplicate key.
				tIngredient.ingredient_cd = string.Format("IGD{0:000}", i + 1);
				tIngredient.ingredient_num = UnityEngine.Random.Range(0, 11);
				tIngredient.ingredient_name = tIngredient.ingredient_cd;

				tIngredients.Add(tIngredient);
			}
		}

		// Three one-item incentives, which make openResultIncentivePanelAsync show three panels in
		// a row.
		var tIncentives = new List<TUserIncentiveVEntity>();
		{
			var tIncentive = ScriptableObject.CreateInstance<TUserIncentiveVEntity>();
			tIncentive.incentive_cd = "BST001";
			tIncentive.incentive_name = "Dummy001";
			tIncentive.incentive_num = 1;
			tIncentives.Add(tIncentive);

			tIncentive = ScriptableObject.CreateInstance<TUserIncentiveVEntity>();
			tIncentive.incentive_cd = "BST002";
			tIncentive.incentive_name = "Dummy002";
			tIncentive.incentive_num = 1;
			tIncentives.Add(tIncentive);

			tIncentive = ScriptableObject.CreateInstance<TUserIncentiveVEntity>();
			tIncentive.incentive_cd = "BST003";
			tIncentive.incentive_name = "Dummy003";
			tIncentive.incentive_num = 1;
			tIncentives.Add(tIncentive);
		}
		
		var tStage = ScriptableObject.CreateInstance<MStageVEntity>();
		tStage.stage_score1 = 100;
		tStage.stage_score2 = 101;
		tStage.stage_score3 = 102;

		// The treasure code is one of TB001 to TB003 because the upper bound is exclusive, so it
		// always parses to a grade from 1 to 3 and the treasure popup runs. A release type of "0"
		// skips the release-type branch in onInitialize.
		StageInfo._stageResultData = new StageResultData(
			iStage: tStage,
			iStageStarNum: 3,
			iStageCoinNum: UnityEngine.Random.Range(0, 99999999),
			iBonusScore: UnityEngine.Random.Range(0, 9999),
			iTreasureCd: string.Format("TB{0:000}", UnityEngine.Random.Range(1, 4)),
			iUser: new UserDataCtrl().getUser(),
			iReleaseType: "0",
			iGunnyBags: new Dictionary<string, int> {
				{ "GB001", UnityEngine.Random.Range(0, 3) },
				{ "GB002", UnityEngine.Random.Range(0, 66) },
				{ "GB003", UnityEngine.Random.Range(0, 99) },
			},
			iIngredients: tIngredients,
			iIncentives: tIncentives
		);
	}

	#endregion

	#region methods

	///<summary>初期化</summary>
	protected override IEnumerator onInitialize() {
		// Loads run one after another, and loadResourcesAsync must finish before m_GTama is used
		// below.
		yield return base.onInitialize();

		//通常シーン遷移
		SceneCtrl.GetInstance()._isFirst = false;

		yield return new SelectStageDataCtrl().loadUserDataAsyc();
		yield return new SelectStageDataCtrl().loadStageDataAsync(StageInfo._isEventMap);
		yield return loadResourcesAsync();

		m_GTama.SetActive(false);
		m_Products = ShopItemDataCtrl.Instance.getBoostItemList();

		// Release flags are worked out only when neither is set yet and a result exists. With
		// release type "2", the code compares the cleared stage's map with the highest selectable
		// map id. If they differ, a new map was opened; if they match, only a new area was opened.
		if ((!StageInfo._hasReleasedArea) && (!StageInfo._hasReleasedMap) && (StageInfo._stageResultData != null)) {
			if (StageInfo._stageResultData._releaseType.Equals("2")) {
				var tMaps = new SelectStageDataCtrl().getSelectableMapList();
				var tArea = new SelectStageDataCtrl().getAreaMap(StageInfo._stage.area_id);
				// Max throws when the selectable map list is empty.
				var tMaxId = tMaps.Max(arg => arg.map_id);

				if (tArea.map_id != tMaxId) {
					StageInfo._hasReleasedMap = true;
				}
				else {
					StageInfo._hasReleasedArea = true;
				}
			}
			else if (StageInfo._isEventMap) {
				// On event maps, the PlayerPrefs key records that this map's full clear has been
				// handled, so the area release fires only the first time all stars are collected.
				if (!PlayerPrefs.HasKey("CLEARED:" + StageInfo._mapId)) {
					var tClearStages = new SelectStageDataCtrl().getUserStageList(StageInfo._stageResultData._stage.area_id);
					var tStages = new SelectStageDataCtrl().getMapStageList(StageInfo._mapId)
						.Where(arg => arg.area_id == StageInfo._stageResultData._stage.area_id);

					var tClearTotalStar = tClearStages.Sum(arg => arg.clear_star_num);
					// Each stage gives up to three stars. For example, four stages in the area
					// need a total of 12, and the flag is set once the summed clear_star_num
					// reaches 12.
					var tClearableStarCount = tStages.Count() * 3;

					if (tClearTotalStar >= tClearableStarCount) {
						PlayerPrefs.SetInt("CLEARED:" + StageInfo._mapId, 1);
						StageInfo._hasReleasedArea = true;
					}
				}
			}
		}

		// Any release type of "2" marks an area release unless a map release was already flagged,
		// even when the earlier block was skipped because a flag was already set.
		StageInfo._hasReleasedArea |= (!StageInfo._hasReleasedMap) && (StageInfo._stageResultData != null) && StageInfo._stageResultData._releaseType.Equals("2");

		m_BtnRetry.onClick.AddListener(retryStage);
		m_BtnToSelectStage.onClick.AddListener(delegate () { StartCoroutine(tryBackAsync()); });

		// When a result exists, both buttons stay locked until resultAnimationAsync unlocks them
		// at its end. Without a result there is no animation, so they are enabled at once.
		m_BtnRetry.interactable = StageInfo._stageResultData == null;
		m_BtnToSelectStage.interactable = StageInfo._stageResultData == null;

		// 音声設定
		var tSoundMgr = SoundManager.GetInstance();
		tSoundMgr.playJingle(ResourcePath.audio._jingle._resultStage);

		//リザルト開始
		m_GTama.SetActive(true);
		if (StageInfo._stageResultData != null) {
			// The result coroutine runs only with a result, so code inside it can read
			// _stageResultData without a null check.
			StartCoroutine(resultAnimationAsync());
		}

		// Must be assigned before an interstitial reward calls getAdsIncentiveData.
		m_adsIncentiveDataCtrl = AdsIncentiveDataCtrl.Instance;

		SceneCtrl.GetInstance()._sharedUI.setEnable(true);
	}

	///<summary>戻る</summary>
	private IEnumerator tryBackAsync() {
		// Locks both buttons so a second press cannot start another transition. If the
		// expired-event popup appears, they stay locked.
		m_BtnRetry.interactable = false;
		m_BtnToSelectStage.interactable = false;

		var wasExpiredEvent = false;
		yield return new ExpiredEventStageCtrl().tryOpen((arg0 => wasExpiredEvent = arg0));
		if (wasExpiredEvent) {
			yield break;
		}

		// A newly opened map sends the player to map selection; otherwise the player returns to
		// stage selection.
		if (StageInfo._hasReleasedMap) {
			AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc14SelectMap")._index);
		}
		else {
			AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc10SelectStage")._index);
		}
	}

	protected override void Awake() {
		base.Awake();

		// The dummy result must exist before the name and digit resets below read StageInfo.
		if ((StageInfo._stageResultData == null) && m_UseDummyResult) {
			createDummyResult();
		}

		var tStage = (StageInfo._stageResultData != null) ? StageInfo._stageResultData._stage : null;
		if (tStage != null) {
			m_StageName.text = tStage.stage_name;
		}
		else {
			m_StageName.text = "Unknown";
		}

		// Clears every digit slot so the count-up starts from blank text; score slots are also
		// hidden until countUpScoreAsync turns them on.
		resetScores();
		resetCoins();
		resetBonuses();
	}

	///<summary>リソースのロード</summary>
	private IEnumerator loadResourcesAsync() {
		// Each popup prefab is loaded in turn and kept as an uninstantiated template; later
		// methods instantiate copies from these fields.
		var request = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request;
		m_ResPopup = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._selectBoostPanel);
		yield return request;
		m_ResSelectBoostPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.stageResult._resultPanel);
		yield return request;
		m_ResResultPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.stageResult._getTreasurePanel);
		yield return request;
		m_ResGetTreasurePanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.stageResult._resultIncentivePanel);
		yield return request;
		m_ResResultIncentivePanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
		yield return request;
		m_StoreDetail = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._buyAPPanel);
		yield return request;
		m_ResBuyAPPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.shop._buyDetail);
		yield return request;
		m_BuyDetail = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.selectStage._warningOverCapacityPanel);
		yield return request;
		m_ResWarningOverCapacityPanel = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>(ResourcePath.home._movieDetail);
		yield return request;
		m_MovieDetail = request.asset as GameObject;

		// The result character comes from an asset bundle instead of Resources. It is instantiated
		// once and parented with worldPositionStays false, so it takes the root's local layout.
		var assetBundleRequest = AssetBundles.AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.stageResult._gtamaResult);
		yield return assetBundleRequest;
		m_GTama = Instantiate<GameObject>(assetBundleRequest.GetAsset<GameObject>());
		m_GTama.transform.SetParent(m_GtamaRoot, false);
	}

	///<summary>ブーストアイテムの有無のチェック</summary>
	private bool hasInteractiveBoost(MStageVEntity iStage, TUserItemBoostVEntity[] iBoosts) {
		// Returns false as soon as any selected boost matches the stage's limit type in a pairing
		// that has no effect: limit "1" with RecoverLife, or limit "2" with AddTime. An empty
		// selection returns true. int.Parse throws if a boost_type string is not numeric.
		var tLimitType = iStage.stage_limit_type;
		for(int i = 0; i < iBoosts.Length; i++) {
			var tBoostType = (BoostType)int.Parse(iBoosts[i].boost_type);
			if (tLimitType.Equals("1") && (tBoostType == BoostType.RecoverLife)) {
				return false;
			}
			if (tLimitType.Equals("2") && (tBoostType == BoostType.AddTime)) {
				return false;
			}
		}

		return true;
	}

	///<summary>ステージのリトライ</summary>
	private void retryStage() {
		// When the item count has reached the box limit, the overflow warning opens instead of the
		// boost panel, so no stage can start.
		var tUser = new UserDataCtrl().getUser();
		if (tUser.ingredient_num >= tUser.item_box_limit_num ) {
			openWarningOverCapacityPanel();
		}
		else {
			openSelectBoostPanel();
		}		
	}

	#region [ウィンドウ操作系のメソッド]

	///<summary>所持数オーバー報告パネルを開く</summary>
	private void openWarningOverCapacityPanel() {
		WarningOverCapacityPanelCtrl.createInstance(m_ResPopup, m_ResWarningOverCapacityPanel).open();
	}

	///<summary>ブーストアイテム選択パネルを開く</summary>
	private void openSelectBoostPanel() {
		var tUser = new UserDataCtrl().getUser();
		var tHasReward = false;

		// The "GameReStart" ad settings decide whether a rewarded video is offered. When they are
		// present, condition1 caps the player's AP, condition2 caps paid plus free money, and rate
		// is the offer chance; the parses throw on malformed strings.
		var tGameReStartAds = new UserDataCtrl().setMovieParameters("GameReStart");

		// The && chain short-circuits, so the random draw happens only when every earlier check
		// passes. The result is fixed for the lifetime of this panel.
		if (tGameReStartAds != null) {
			tHasReward = !StageInfo._stage.use_ap_type.Equals("0")
				&& SceneCtrl.GetInstance()._sharedUI._footerCtrl.isPreparedMovieReward(tGameReStartAds.memory_mb)
				&& tUser.ap <= int.Parse(tGameReStartAds.condition1)
				&& (tUser.money + tUser.money_free) <= int.Parse(tGameReStartAds.condition2)
				&& UnityEngine.Random.value <= float.Parse(tGameReStartAds.rate);
		}
		else {
			// Defaults used when no ad settings exist: a memory value of 800, zero AP, at most 20
			// money in total, and a 20% chance.
			tHasReward = !StageInfo._stage.use_ap_type.Equals("0")
				&& SceneCtrl.GetInstance()._sharedUI._footerCtrl.isPreparedMovieReward(800)
				&& (tUser.ap <= 0)
				&& (tUser.money + tUser.money_free) <= 20
				&& UnityEngine.Random.value <= 0.2f;
		}

		var onAccept = new UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl>(delegate (CommonDGPopupCtrl arg0, SelectBoostPanelCtrl arg1) {
			// A selection that contains a boost with no effect goes through a confirmation first.
			// Otherwise the panel is hidden and the stage transition begins, and
			// tryChangeToStageAsync shows the panel again if paying AP fails.
			if(!hasInteractiveBoost(StageInfo._stage, arg1.getSelectedBoosts())) {
				openConfirmPanel(arg1, StageInfo._stage.stage_id, tHasReward, tGameReStartAds, arg1.getSelectedBoosts());
			}
			else {
				arg1.setActive(false);
				StartCoroutine(tryChangeToStageAsync(arg1, StageInfo._stage.stage_id, tHasReward, tGameReStartAds, arg1.getSelectedBoosts()));
			}
		});

		//選択パネルを開く
		var tPopup = SelectBoostPanelCtrl.createInstance(
			iPopup: m_ResPopup,
			iSelectBoostPanel: m_ResSelectBoostPanel,
			iStage: StageInfo._stageResultData._stage,
			iBoosts: new SelectStageDataCtrl().getUserBoostList(),
			iStageStarNum: StageInfo._stageResultData._stageStarNum,
			iHasReward: tHasReward,
			iOnBuyEvent: new UnityAction<int, SelectBoostPanelCtrl>(delegate (int arg0, SelectBoostPanelCtrl arg1) {
				openBuyBoostPanel(arg0, arg1);
			}),
			iOnNextEvent: onAccept,
			iOnCanselEvent: new UnityAction<CommonDGPopupCtrl, SelectBoostPanelCtrl>(delegate (CommonDGPopupCtrl arg0, SelectBoostPanelCtrl arg1) {
				arg0.close();
			})
		);

		// The panel is made active before opening, so it is visible even if an earlier retry left
		// it hidden.
		tPopup.getPrefab().GetComponent<SelectBoostPanelCtrl>().setActive(true);
		tPopup.open();
	}

	///<summary>ブーストアイテム購入パネルを開く</summary>
	private void openBuyBoostPanel(int iProductId, SelectBoostPanelCtrl iBoostPanel) {
		// The product id must exist in m_Products, which onInitialize loads; FirstOrDefault
		// returns null otherwise and the price check below would fail.
		var tProduct = m_Products.Where(arg => arg.product_id == iProductId).FirstOrDefault();
		var tUser = new UserDataCtrl().getUser();
		var tMessage = string.Empty;
		var tHasError = false;
		var tMyMoney = tUser.money + tUser.money_free;

		// Affordability counts paid and free money together. For example, 30 paid plus 20 free
		// covers a price of 50.
		if (tProduct.price_num <= tMyMoney) {
			//ぐでたまＧあり
			tMessage = "購入しますか？";
		}
		else {
			//ぐでたまＧ足りない
			tMessage = "※所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。";
			tHasError = true;
		}

		var tPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		tPopup.name = "BuyDetail";
		tPopup.setPrefab(m_BuyDetail);
		var tPrefab = tPopup.getPrefab();

		var tPrefabCtrl = tPrefab.GetComponent<ShopBuyPopupCtrl>();
		tPrefabCtrl.setBoostData(tProduct, tMessage);

		tPrefabCtrl._btnItemDescription.gameObject.SetActive(false);

		tPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(tPopup.transform);
		tPopup.setTitle(tProduct.product_name);
		tPopup.setPanel(new Vector2(-160, 1300));
		tPopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
		tPopup.setMessageTxt(false);
		tPopup.setCansel(true);
		tPopup.setOnCanselEvent(delegate () {
			tPopup.close();
		});

		if (!tHasError) {
			tPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
			tPopup.setAcceptButtonText("購入", false);
			tPopup.setOnAcceptEvent(delegate () {
				// The boost panel count is updated before the save coroutine in BuyBoostItem has
				// run, and the popup closes without waiting for that save.
				iBoostPanel.updateBoost(iProductId);
				BuyBoostItem(tProduct);
				tPopup.close();
			});
			tPopup.setRejectButtonText("キャンセル", false);
			tPopup.setOnRejectEvent(delegate () {
				tPopup.close();
			});
		}
		else {
			tPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
			tPopup.setOKButtonText("ぐでたまゴールド購入", false);
			tPopup.setOnOKEvent(delegate () {
				// Without enough money, the only button leads to the currency store popup.
				OnStorePopup();
				tPopup.close();
			});

		}

		var tSoundMgr = SoundManager.GetInstance();
		tSoundMgr.playSE(ResourcePath.audio._se._buttonOK);

		tPopup.open();
	}

	///<summary>使えないの混じったアイテムで進行するか確認</summary>
	private void openConfirmPanel(SelectBoostPanelCtrl iPanel, int iStageId, bool iHasReward, MAdsVEntity iAds, TUserItemBoostVEntity[] iBoosts) {
		var tPopupCtrl = SceneCtrl.GetInstance()._sharedUI._popupCtrl;
		var tPopup = Instantiate(m_ResPopup).transform;
		var tCtrl = tPopup.GetComponent<CommonDGPopupCtrl>();
		tPopupCtrl.setParent(tPopup);
	
		tCtrl._panelSize = new Vector2(-120, 800);
		tCtrl.setTitle("確認");
		tCtrl.setMessage("効果がないアイテムが\nセットされていますが\nそのままスタートしても\nよろしいですか？");
		tCtrl.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		tCtrl.setAcceptButtonText("けってい", false);
		tCtrl.setRejectButtonText("キャンセル", false);
		// Accept destroys the popup directly rather than closing it. Reject closes it, and the
		// closed event then does the destroy.
		tCtrl.setOnAcceptEvent(delegate () {
			StartCoroutine(tryChangeToStageAsync(iPanel, iStageId, iHasReward, iAds, iBoosts));
			Destroy(tCtrl.gameObject);
		});
		tCtrl.setOnRejectEvent(delegate () {
			tCtrl.close();
		});
		tCtrl.setOnClosedEvent(delegate () {
			Destroy(tCtrl.gameObject);
		});
		tCtrl.open();
	}

	#region [ステージリザルト周りのメソッド]

	///<summary>リザルトウィンドウを開く</summary>
	private IEnumerator openResultPanelAsync() {
		// The coroutine polls this flag every frame, so callers that yield on it resume only after
		// the popup has closed and been destroyed.
		var hasClosed = false;
		var onOKEvent = new UnityAction<CommonDGPopupCtrl>(delegate (CommonDGPopupCtrl arg0) {
			arg0.close();
		});
		var onClosedEvent = new UnityAction<CommonDGPopupCtrl>(delegate (CommonDGPopupCtrl arg0) {
			hasClosed = true;
			Destroy(arg0.gameObject);
		});

		SoundManager.GetInstance().playSE(ResourcePath.audio._se._getResultReward);
		ResultPanelCtrl.createInstance(
			iPopup: m_ResPopup,
			iResultPopup: m_ResResultPanel,
			iGunnyBags: StageInfo._stageResultData._gunnyBags,
			iIngredients: StageInfo._stageResultData._ingredients.ToDictionary(arg => arg.ingredient_cd, arg => arg.ingredient_num),
			iOnOKEvent: onOKEvent,
			iOnClosedEvent: onClosedEvent
		).open();

		while(!hasClosed) {
			yield return 0;
		}
	}

	///<summary>AP購入パネルを開く</summary>
	private void openBuyAPPanel() {
		BuyAPPanelCtrl.createInstance(m_ResPopup, m_ResBuyAPPanel, OnStorePopup).open();
	}

	///<summary>ゲームステージシーンに遷移する</summary>
	private IEnumerator tryChangeToStageAsync(SelectBoostPanelCtrl iPanel, int iStageId, bool iHasReward, MAdsVEntity iAds, TUserItemBoostVEntity[] iBoostIds) {
		var wasExpiredEvent = false;
		// An expired event stage stops the transition before any ad or AP step.
		yield return new ExpiredEventStageCtrl().tryOpen((arg0 => wasExpiredEvent = arg0));
		if (wasExpiredEvent) {
			yield break;
		}

		var iWatchReward = false;

		//動画再生確認
		if (iHasReward) {
			// The incentive request runs on the app-wide AppCtrl instance instead of this scene's,
			// and is started without waiting for it to finish.
			AppCtrl.GetInstance().StartCoroutine(new AdsIncentiveDataCtrl().setAdsIncentive("GameReStart", null));
			// Timeout comes from the ad settings, or 10 when none exist. If the first callback
			// flag is true, the reward stays granted. If only the second is true, the reward is
			// dropped, iWatchReward is set, and the ad popup opens; the method then ends without
			// paying AP or changing scene.
			yield return SceneCtrl.GetInstance()._sharedUI._footerCtrl.playMovieRewardAsync(iAds != null ? iAds.timeout_sec : 10, null, delegate (bool arg, bool arg1) {
				if (arg){
					iHasReward = true;
				}
				else if (arg || arg1) {
					iHasReward = false;
					iWatchReward = true;
					SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
					SceneCtrl.GetInstance()._sharedUI._footerCtrl.openMoviePopup(null, null);
				}
			});
		}

		//チートでAP無料にしている場合 => そのまま開始
		if (AppCtrl.freeAP) {
			yield return iPanel.useAPEffectAsync();
			StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
			yield break;
		}

		//チュートリアルでステージ0を開始する場合 => そのまま開始
		if (SceneCtrl.GetInstance()._isTutorial) {
			if (StageInfo._stage.use_ap_type.Equals("0")) {
				StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
				yield break;
			}
		}
		//ステージ開始コストが0かつ動画再生して載荷を受け取った場合 => そのまま開始
		else if (iHasReward) {
			//AP使わないのならそのまま開始
			StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
			yield break;
		}

		//リワードを閲覧しない場合
		if (!iWatchReward) {
			// The error callback marks a failed AP payment. In that case the AP purchase popup
			// opens and the boost panel hidden in onAccept is shown again, so the player can
			// retry.
			var tHasError = false;
			yield return new UserDataCtrl().consumeAPAsync(delegate () {
				//エラーの場合：AP不足
				tHasError = true;
			});

			if (tHasError) {
				Debug.Log("has returned error!".ColorString(Color.red));
				openBuyAPPanel();
				iPanel.setActive(true);
			}
			else {
				yield return iPanel.useAPEffectAsync();
				StartCoroutine(changeToStageAsync(iStageId, iBoostIds));
			}
		}
	}

	///<summary>実際のページ遷移</summary>
	private IEnumerator changeToStageAsync(int iStageId, TUserItemBoostVEntity[] iBoostIDs) {
		// Open popups are removed and the loading screen is shown before the boost save, so
		// nothing remains clickable during the request.
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
		SceneCtrl.GetInstance().startLoading();

		yield return new SelectStageDataCtrl().updateSelectedBoostAsync(iBoostIDs
			.Select(arg => arg.item_cd)
			.ToArray()
		);

		// The stage id is written to StageInfo before the scene change so the stage scene can read
		// it.
		StageInfo._stageId = iStageId;
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc11Stage")._index);
	}

	#endregion

	#endregion

	#region Android決済用API

	///<summary>アイテム使用メソッド</summary>
	private void BuyBoostItem(MShopBoostItemVEntity iEntity) {
		// Saves the purchase by product id and sale type on a coroutine; the caller does not wait
		// for it.
		StartCoroutine(saveData(iEntity.product_id, iEntity.sale_type));
	}

	///<summary>データの保存</summary>
	///<param name="iProductId">Product identifier.</param>
	private IEnumerator saveData(int iProductId, int iSaleType) {
		// The completion callback receives the resulting money and the sale type.
		yield return ShopItemDataCtrl.Instance.saveAsyc(new UserDataCtrl().getUser().user_id, iProductId.ToString(), iSaleType, saveApiFinishedCoroutine);
	}

	///<summary>セーブAPI終了時</summary>
	public void saveApiFinishedCoroutine(int iMyMoney, int iSaleType) {
	}

	#endregion

	///<summary>ショッピングポップアップメソッド</summary>
	public void OnStorePopup() {
		// Each call builds a new popup and overwrites m_StorePopup and m_StorePopupCtrl, so the
		// later callbacks work on the newest instance.
		var tTitle = "ぐでたまゴールド購入";

		//シリアライズポップアップ作成
		m_StorePopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_StorePopup.name = "StoreDetail";
		m_StorePopup.setPrefab(m_StoreDetail);
		var tPrefab = m_StorePopup.getPrefab();

		m_StorePopupCtrl = tPrefab.GetComponent<StorePopupCtrl>();

		m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(m_StorePopup.transform);
		m_StorePopup.setTitle(tTitle);
		m_StorePopup.setPanel(new Vector2(-160, 1400));
		m_StorePopup.setMessage(new Vector2(0, 30), new Vector2(-80, -320));
		m_StorePopup.setMessageTxt(false);
		m_StorePopup.setCansel(true);
		m_StorePopup.setOnCanselEvent(delegate () {
			m_StorePopup.close();
		});
		m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
		m_StorePopup.setOnAcceptEvent(delegate () {
			// The two notice buttons raise the shared click wall and then load a web page, using
			// index 0 for accept and index 1 for reject. finishWebViewAPI receives the loaded page
			// and reopens the store afterward.
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));
		});
		m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
		m_StorePopup.setOnRejectEvent(delegate () {
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));
		});

		m_StorePopup.setOnClosedEvent(delegate () {
			Destroy(m_StorePopup.gameObject);
		});

		// The reject button plays the OK sound effect.
		var tSEButton = m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>();
		tSEButton._seName = ResourcePath.audio._se._buttonOK;

		//call popup
		m_StorePopup.open();
		m_StorePopupCtrl.open();
		m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
	}

	///<summary>トレジャー取得パネルを開く</summary>
	private IEnumerator openGetTreasurePanelAsync(int iTreasureGrade) {
		// Same wait-for-close pattern as openResultPanelAsync: the closed event sets the flag and
		// destroys the popup.
		var hasClosed = false;

		SoundManager.GetInstance().playSE(ResourcePath.audio._se._getTreasureItem);
		var onClosedEvent = new UnityAction<CommonDGPopupCtrl>(delegate (CommonDGPopupCtrl arg0) {
			hasClosed = true;
			Destroy(arg0.gameObject);
		});
		GetTreasurePanelCtrl.createInstance(
			iPopup: m_ResPopup,
			iGetTreasurePopup: m_ResGetTreasurePanel,
			iTreasureGrade: iTreasureGrade,
			iOnClosedEvent: onClosedEvent
		).open();

		while(!hasClosed) {
			yield return 0;
		}
	}

	///<summary>リザルト報酬パネルを開く</summary>
	private IEnumerator openResultIncentivePanelAsync(string iStageName, List<TUserIncentiveVEntity> iIncentives) {
		var hasClosed = false;

		SoundManager.GetInstance().playSE(ResourcePath.audio._se._getResultReward);
		var onOKEvent = new UnityAction(delegate () {
			hasClosed = true;
		});
		// Shows one incentive per panel and, after OK, recurses on the rest of the list. For
		// example, three incentives produce three panels in order. The list must not be empty,
		// because element 0 is read first.
		var tIncentive = iIncentives[0];
		ResultIncentivePanelCtrl.createInstance(
			iPopup: m_ResPopup,
			iResultIncentivePopup: m_ResResultIncentivePanel,
			iStageName: iStageName,
			iIncentiveCd: tIncentive.incentive_cd,
			iIncentiveName: tIncentive.incentive_name,
			iIncentiveNum: tIncentive.incentive_num,
			iOnOKEvent: onOKEvent
		).open();

		while(!hasClosed) {
			yield return 0;
		}

		if (iIncentives.Count > 1) {
			yield return openResultIncentivePanelAsync(iStageName, iIncentives.GetRange(1, iIncentives.Count - 1));
		}
	}

	///<summary>トレジャー取得</summary>
	private bool tryGetTreasureGrade(out int oTreasureGrade) {
		// The grade stays -1 when there is no result or no treasure code.
		oTreasureGrade = -1;
		if ((StageInfo._stageResultData == null) || string.IsNullOrEmpty(StageInfo._stageResultData._treasureCd)) {
			return false;
		}

		// Reads the three characters after the two-letter prefix; "TB002" gives 2. int.Parse
		// throws if the code is shorter or not numeric there.
		oTreasureGrade = int.Parse(StageInfo._stageResultData._treasureCd.Substring(2, 3));
		return true;
	}

	///<summary>スコアのリセット</summary>
	private void resetScores() {
		for(int i = 0; i < m_Scores.Length; i++) {
			m_Scores[i].text = string.Empty;
			m_Scores[i].gameObject.SetActive(false);
		}
	}

	///<summary>コインのリセット</summary>
	private void resetCoins() {
		// Only the text is cleared here; coin slots stay active, unlike score slots.
		for(int i = 0; i < m_Coins.Length; i++) {
			m_Coins[i].text = string.Empty;
		}
	}

	///<summary>ボーナスのリセット</summary>
	private void resetBonuses() {
		for(int i = 0; i < m_Bonuses.Length; i++) {
			m_Bonuses[i].text = string.Empty;
		}
	}

	///<summary>リザルト演出</summary>
	private IEnumerator resultAnimationAsync() {
		//スコアカウントアップ演出
		if (StageInfo._score > 0) {
			yield return countUpScoreAsync(StageInfo._score);
			yield return new WaitForSeconds(0.75f);
		}

		//スター演出
		if (StageInfo._stageResultData._stageStarNum > 0) {
			yield return enableStarAsync(StageInfo._stageResultData._stageStarNum);
			yield return new WaitForSeconds(1.0f);
		}

		//ボーナス演出
		if (StageInfo._stageResultData._bonusScore > 0) {
			yield return countUpBonusAsync(StageInfo._stageResultData._bonusScore);
			yield return new WaitForSeconds(1.0f);
		}

		//ステージコイン獲得数演出
		int tTreasureGrade = -1;
		if (!string.IsNullOrEmpty(StageInfo._stageResultData._treasureCd)) {
			tTreasureGrade = int.Parse(StageInfo._stageResultData._treasureCd.Substring(2, 3));
		}
		if (StageInfo._stageResultData._stageCoin > 0) {
			yield return countUpCoinAsync(StageInfo._stageResultData._stageCoin, tTreasureGrade);
			yield return new WaitForSeconds(1.0f);
		}

		//リザルトパネル表示
		if ((StageInfo._stageResultData != null) && (StageInfo._stageResultData._ingredients != null) && (StageInfo._stageResultData._ingredients.Count > 0)) {
			yield return openResultPanelAsync();
		}

		//トレジャー獲得判定
		if (tTreasureGrade > 0 && tTreasureGrade < 4) {
			yield return openGetTreasurePanelAsync(tTreasureGrade);
		}

		//リザルト報酬あり
		if ((StageInfo._stageResultData._incentives != null) && (StageInfo._stageResultData._incentives.Count > 0)) {
			yield return openResultIncentivePanelAsync(StageInfo._stageResultData._stage.stage_name, StageInfo._stageResultData._incentives);
		}

		//動画広告
		var aGameResultAds = new UserDataCtrl().setMovieParameters("Result");
		if (aGameResultAds != null) {
			if ((new UserDataCtrl().getUser().tutorial_type.Equals("1")) && 
				(SceneCtrl.GetInstance()._sharedUI._footerCtrl.isPreparedMovieInterstitial(aGameResultAds.memory_mb)) &&
				(UnityEngine.Random.value <= float.Parse(aGameResultAds.rate))){
					createMovieInterstitialPopup(aGameResultAds);
			}
		}
		else {
			if (new UserDataCtrl().getUser().tutorial_type.Equals("1") && SceneCtrl.GetInstance()._sharedUI._footerCtrl.isPreparedMovieInterstitial(800) && UnityEngine.Random.value <= 0.1f) {
				createMovieInterstitialPopup(aGameResultAds);
			}
		}

		// Unlocks the buttons that onInitialize locked when a result exists.
		m_BtnRetry.interactable = true;
		m_BtnToSelectStage.interactable = true;
	}

	///<summary>スコアのカウントアップ</summary>
	private IEnumerator countUpScoreAsync(int iScore) {
		if (iScore <= 0) {
			yield break;
		}

		// Digits settle from the ones digit upward. Each round rolls random digits into every
		// unsettled slot for about seven units of _fixTime, then fixes slot i. For example, with
		// 345, slot 0 becomes "5", then slot 1 "4", then slot 2 "3".
		var tLength = iScore.ToString().Length;
		var tPerFrame = 7;
		for(int i = 0; i < tLength; i++) {
			// The step size is _fixTime, so a larger value shortens each rolling round.
			for(float j = 0f; j < tPerFrame; j += SceneCtrl.GetInstance()._fixTime) {
				for(int k = i; k < tLength; k++) {
					m_Scores[k].gameObject.SetActive(true);
					m_Scores[k].text = UnityEngine.Random.Range(0, 10).ToString();
				}
				yield return 0;
			}

			m_Scores[i].text = iScore.ToString()[tLength - 1 - i].ToString();
			StartCoroutine(scoreAnimationAsync(m_Scores[i]));
		}
	}

	///<summary>ボーナスのカウントアップ</summary>
	private IEnumerator countUpBonusAsync(int iBonus) {
		if (iBonus <= 0) {
			yield break;
		}

		var tLength = iBonus.ToString().Length;
		for(int i = 0; i < tLength; i++) {
			// Unlike the score, the bonus has no random rolling: one digit appears per frame, ones
			// digit first, each with its own bounce and particles.
			m_Bonuses[i].text = iBonus.ToString()[tLength - 1 - i].ToString();
			StartCoroutine(scoreAnimationAsync(m_Bonuses[i], iAnimationTime: 17.5f, iScaleUpSize: 0.5f, iUseParticle: true));
			yield return 0;
		}
	}

	///<summary>スターの表示</summary>
	private IEnumerator enableStarAsync(int iStarCount) {
		if (iStarCount <= 0) {
			yield break;
		}
		// At most three stars animate, 0.25 seconds apart; counts above three still stop at index
		// 2.
		if (iStarCount >= 1) {
			m_StarAnimators[0].Play("ResultStar");
		}
		yield return new WaitForSeconds(0.25f);
		if (iStarCount >= 2) {
			m_StarAnimators[1].Play("ResultStar");
		}
		yield return new WaitForSeconds(0.25f);
		if (iStarCount >= 3) {
			m_StarAnimators[2].Play("ResultStar");
		}
	}

	///<summary>コイン獲得数表示</summary>
	private IEnumerator countUpCoinAsync(int iCoin, int iTreasureGrade) {
		if (iCoin <= 0) {
			yield break;
		}

		var tLength = iCoin.ToString().Length;
		for(int i = 0; i < tLength; i++) {
			// Digits appear one per frame from the ones digit upward, in the same way as the
			// bonus.
			m_Coins[i].text = iCoin.ToString()[tLength - 1 - i].ToString();
			StartCoroutine(scoreAnimationAsync(m_Coins[i], iAnimationTime: 17.5f, iScaleUpSize: 0.5f, iUseParticle: true));
			yield return 0;
		}

		//トレジャー取得演出
		if (iTreasureGrade > 0 && iTreasureGrade < 4) {
			yield return new WaitForSeconds(0.5f);

			m_Treasure.showPop(iTreasureGrade);
		}
	}

	///<summary>スコアアニメーション</summary>
	private IEnumerator scoreAnimationAsync(Text iTarget, float iAnimationTime = 25f, float iScaleUpSize = 1.5f, bool iUseParticle = false) {
		// The starting scale is kept and restored on the last line, so repeated calls on the same
		// digit do not build up scale.
		var size = iTarget.rectTransform.localScale;
		var animationTime = iAnimationTime;
		if (iUseParticle) {
			var particle = Instantiate(m_ResStarParticle).GetComponent<ParticleSystem>();
			// The particle keeps its world position while being parented, and is then placed half
			// the text height below the digit and one unit back on the z axis.
			particle.transform.SetParent(iTarget.rectTransform, true);
			particle.transform.localPosition = iTarget.rectTransform.localPosition - Vector3.forward - Vector3.up * iTarget.rectTransform.rect.height * 0.5f;
			particle.transform.localScale = Vector3.one;
			particle.Play();
		}

		//一旦大きくして戻す
		for(float f = 0f; f < animationTime; f += SceneCtrl.GetInstance()._fixTime) {
			//０を通ったらＯＫ
			var progress = Easing.OutQuad(f, animationTime, 180f, 0f);
			// The eased value is used as an angle in degrees, so the added scale is sine of it
			// times iScaleUpSize. If it runs from 0 to 180, the digit swells up to the full
			// size-up amount and shrinks back.
			var additional = Mathf.Sin(progress * Mathf.Deg2Rad) * iScaleUpSize;

			iTarget.rectTransform.localScale = size + Vector3.one * additional;

			yield return 0;
		}
		iTarget.rectTransform.localScale = size;
	}

	///<summary>Webview表示後のコールバックをもらい各ページへ遷移する</summary>
	private void finishWebViewAPI(string iUrl, int iWebType, bool iViewFlag) {
		// The web view popup calls openStorePopup when it is done, which rebuilds the store popup.
		m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup);
	}

	public void openStorePopup() {
		// OnStorePopup already opens the new popup; the second open is called on the same
		// instance.
		OnStorePopup();
		m_StorePopup.open();
	}

	///<summary>動画インタースティシャルポップアップ作成</summary>
	private void createMovieInterstitialPopup(MAdsVEntity iAds) {
		// Any earlier interstitial popup is destroyed, so only one exists at a time.
		if (m_MovieInterstitialPopup != null) {
			Destroy(m_MovieInterstitialPopup.gameObject);
		}

		m_MovieInterstitialPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_MovieInterstitialPopup.name = "MovieInterstitialPopup";
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(m_MovieInterstitialPopup.transform);

		m_MovieInterstitialPopup.setPanel(new Vector2(-160, 650));
		m_MovieInterstitialPopup.setMessage(new Vector2(0, -25), new Vector2(-80, -70));
		m_MovieInterstitialPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.None);
		m_MovieInterstitialPopup.setButtonType(CommonDGPopupCtrl.ButtonType.None);
		m_MovieInterstitialPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
		m_MovieInterstitialPopup.setMessageArea(false);

		m_MovieInterstitialPopup.setTitle("動画広告");
		m_MovieInterstitialPopup.setMessage("動画を最後まで視聴すると、\n「新米チケット」を一つプレゼント！\n\n３秒後に動画を再生します。");
		m_MovieInterstitialPopup.open();
		// Runs on AppCtrl's instance; after three seconds it closes this popup and starts the
		// video.
		AppCtrl.GetInstance().StartCoroutine(setMovieInterstitial(iAds));
	}

	///<summary>動画解説ポップアップ作成</summary>
	private void createMovieDetailPopup(MAdsIncentiveVEntity iAdsIncentive) {
		// Any earlier detail popup is destroyed before a new one is built; m_MovieDetailCtrl is
		// replaced together with it.
		if (m_MovieDetailPopup != null) {
			Destroy(m_MovieDetailPopup.gameObject);
		}

		m_MovieDetailPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_MovieDetailPopup.name = "MovieDetailPopup";

		m_MovieDetailPopup.setPrefab(m_MovieDetail);
		var tPrefab = m_MovieDetailPopup.getPrefab();

		m_MovieDetailCtrl = tPrefab.GetComponent<MovieDetailCtrl>();

		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(m_MovieDetailPopup.transform);
		m_MovieDetailPopup.setPanel(new Vector2(-160, 850));
		m_MovieDetailPopup.setMessage(new Vector2(0, 47.5f), new Vector2(-20, -215));
		m_MovieDetailPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_MovieDetailPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_MovieDetailPopup.setMessageType(CommonDGPopupCtrl.MessageType.Simple);
		m_MovieDetailPopup.setCansel(true);
		m_MovieDetailPopup.setMessageArea(false);
		m_MovieDetailPopup.setMessageTxt(false);
		m_MovieDetailPopup.open();

		// The title, contents and button handlers are set after open.
		m_MovieDetailPopup.setTitle("動画報酬");
		m_MovieDetailCtrl.SetMovie(iAdsIncentive.incentive_type, iAdsIncentive.incentive_cd, iAdsIncentive.incentive_name, iAdsIncentive.incentive_num);
		m_MovieDetailPopup.setOnCanselEvent(delegate () {
			m_MovieDetailPopup.close();
		});
		m_MovieDetailPopup.setOnOKEvent(delegate () {
			m_MovieDetailPopup.close();
		});
		m_MovieDetailPopup.setOKButtonText("OK", false);
	}

	///<summary>動画表示設定</summary>
	private IEnumerator setMovieInterstitial(MAdsVEntity iAds) {
		// The delay matches the three seconds announced in the popup text.
		yield return new WaitForSeconds(3.0f);
		m_MovieInterstitialPopup.close();
		// Timeout comes from the ad settings, or 10 when none exist. A true first flag fetches the
		// reward and shows its detail popup. A true second flag alone clears popups and opens the
		// ad popup.
		yield return SceneCtrl.GetInstance()._sharedUI._footerCtrl.playMovieInterstitialAsync(iAds != null ? iAds.timeout_sec : 10, delegate (bool arg, bool arg1){
			if (arg){
				AppCtrl.GetInstance().StartCoroutine(getAdsIncentiveData());
			}
			else if (arg || arg1){
				SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
				SceneCtrl.GetInstance()._sharedUI._footerCtrl.openMoviePopup(null, null);
			}
		});
	}

	///<summary>データ取得</summary>
 	private IEnumerator getAdsIncentiveData() {
		// The "Result" incentive request calls createMovieDetailPopup with the reward it receives.
		yield return AppCtrl.GetInstance().StartCoroutine(m_adsIncentiveDataCtrl.setAdsIncentive("Result", createMovieDetailPopup));
	}
	#endregion
}
