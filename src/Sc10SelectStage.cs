/*
 * Drives the stage-selection scene. Initialization loads user, stage, event-information, item and
 * shop data. It then groups the current map's stages by area_id into m_StageLookup; the position
 * in that array (m_CurrentAreaIdx) is the area on screen. showAreaStage lays out pooled stage
 * buttons from master entries and the user's clear records, places the avatar marker and the lock
 * button, and showAreaStageAsync slides between area images when paging. Depending on StageInfo
 * flags, initialization either shows the current area directly or steps back one area and plays an
 * unlock or event-clear animation. Tapping a stage leads through the boost panel, an optional
 * reward movie and AP consumption before the stage scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using System.IO;
using BR;
using BR.SoundManagement;

public class Sc10SelectStage : SceneBase {
	// -----------------------------------------------
	// Field

	#region UI
	[Header("UI")]
	[SerializeField] private Image m_AreaImage = null;
	[SerializeField] private Image m_NextAreaImage = null;
	[SerializeField] private RectTransform m_AreaProgressParent = null;
	[SerializeField] private Text m_AreaProgress = null;
	[SerializeField] private RectTransform m_StageButtonsParent = null;
	[SerializeField] private Button m_AreaLock = null;
	[SerializeField] private GameObject m_AreaLockCheckMarkObject = null;
	[SerializeField] private Animator m_UnlockAreaAnimation = null;
	[SerializeField] private RectTransform m_UnlockAreaAnimationImage = null;
	[SerializeField] private ParticleSystem m_HideSmoke = null;
	[SerializeField] private RectTransform m_CurrentPoint = null;
	[SerializeField] private RectTransform m_CurrentPointParent = null;
	[SerializeField] private Button m_ToPrev = null;
	[SerializeField] private Button m_ToNext = null;
	[SerializeField] private Button m_SelectAvatarButton = null;
	[SerializeField] private ClearAllEventStageCtrl m_ClearAllEventStage = null;
	[SerializeField] private Button m_EventDetailButton = null;
	#endregion UI

	#region Debugs
	[Header("Debugs")]
	[SerializeField] private bool m_UseForceReleaseArea = false;
	[SerializeField] private bool m_IsEventMap = false;
	[SerializeField] private bool m_UseDebugMapId = false;
	[SerializeField] private int m_MapId = 0;
	#endregion Debugs

	/// <summary>
	/// Position in m_StageLookup of the area on screen, not an area_id. Paging, the release
	/// animation and initialization change it, and canOpenAreaUnlockPanel and openAreaUnlockPanel
	/// read it directly.
	/// </summary>
	private int m_CurrentAreaIdx = 0;
	/// <summary>
	/// Both counts are recomputed by showAreaStage for the shown area and passed to the area unlock
	/// panel. For example, five stages with 3, 2 and 1 stars on the three cleared ones give 6 of
	/// 15.
	/// </summary>
	private int m_StarCount = 0;
	private int m_TotalStarCount = 0;
	/// <summary>
	/// Built from ToLookup, so groups keep the order in which each area_id first appears in the
	/// map's stage list. Rebuilt by initializeAreaList and by loadStageLookupAsync after an unlock.
	/// </summary>
	private IGrouping<int, MStageVEntity>[] m_StageLookup = null;
	/// <summary>
	/// Boost products from the shop data loaded during initialization; openBuyBoostPanel finds
	/// entries here by product_id.
	/// </summary>
	private List<MShopBoostItemVEntity> m_Products;
	
	/// <summary>
	/// Set when initialization gives the lock button its check mark. While set, showAreaStage
	/// replays the mark on locked areas; releaseAreaAsync clears it.
	/// </summary>
	private bool		m_AreaLockCheckMarkFlg = false;

	// Resources
	private GameObject m_ResPopup = null;
	/// <summary>
	/// Inactive entries are free for reuse. The list is created on the first getFreeStageButton
	/// call.
	/// </summary>
	private List<GameObject> m_StageButtonPool = null;
	/// <summary>
	/// These prefabs are assigned only by loadResourcesAsync, which onInitialize awaits before
	/// initializeAreaList creates stage buttons.
	/// </summary>
	private GameObject m_ResStageButton = null;
	private GameObject m_ResSelectBoostPanel = null;
	private GameObject m_ResSelectAvatarPanel = null;
	private GameObject m_ResSelectAvatarButton = null;
	private GameObject m_ResAreaUnlockPanel = null;
	private GameObject m_ResBuyAPPanel = null;
	private GameObject m_ResWarningOverCapacityPanel = null;
	private GameObject m_BuyDetail;
	private GameObject m_StoreDetail;
	private GameObject m_WebViewDetail;

	// popup
	private CommonDGPopupCtrl m_StorePopup = null;
	/// <summary>
	/// Refers to the controller of the most recent OnStorePopup call; finishWebViewAPI routes
	/// web-view results through it.
	/// </summary>
	private StorePopupCtrl m_StorePopupCtrl = null;
	/// <summary>
	/// createWebViewPopup destroys the previous instance before making a new one, so this tracks a
	/// single popup.
	/// </summary>
	private CommonDGPopupCtrl m_WebViewPopup = null;
	private WebViewCtrl m_WebViewPopupCtrl = null;

	// Event Infomation.
	private int m_EICount = 0;
	/// <summary>
	/// Filled only on event maps. The first entry's URL feeds the detail button, and together with
	/// m_EICount it decides whether that page opens on entry.
	/// </summary>
	private List<MEventInfomationVEntity> m_EIList = null;
	/// <summary>
	/// Read through SceneCtrl on every access rather than cached.
	/// </summary>
	private PopupCtrl m_popupCtrl{
		get{ return SceneCtrl.GetInstance()._sharedUI._popupCtrl; }
	}

	// -----------------------------------------------
	// Method
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <returns>The initialize.</returns>
	protected override IEnumerator onInitialize() {
		#region Prepare debug data
		// Inspector debug toggles can only switch the StageInfo flags on, never off. A debug map
		// id below 1 becomes 1.
		if(AppCtrl.isDebugMode){
			StageInfo._hasReleasedArea = StageInfo._hasReleasedArea || m_UseForceReleaseArea;
			StageInfo._isEventMap = StageInfo._isEventMap || m_IsEventMap;
			if(m_UseDebugMapId) {
				StageInfo._mapId = Mathf.Max(m_MapId, 1);
			}
		}
		#endregion Prepare debug data

		SceneCtrl.GetInstance()._isFirst = false;

		// ユーザーデータ取得
		yield return new SelectStageDataCtrl().loadUserDataAsyc();
		// ステージ一覧データ取得
		yield return new SelectStageDataCtrl().loadStageDataAsync(StageInfo._isEventMap);
		// イベントインフォメーション取得
		yield return new SelectStageDataCtrl().loadEventInfomationAsync((arg) => {
			// m_EICount stays 0 when the callback gets null; int.Parse throws on non-numeric text.
			if(arg != null) m_EICount = int.Parse(arg);
		});

		yield return new ItemDataCtrl().loadAsync();
		yield return ShopItemDataCtrl.Instance.loadAsync(new UserDataCtrl().getUser().user_id, false);
		m_Products = ShopItemDataCtrl.Instance.getBoostItemList();
		// Prefabs and the avatar sprite must be ready before initializeAreaList, because
		// showAreaStage instantiates m_ResStageButton and moves m_CurrentPoint.
		yield return loadResourcesAsync();
		yield return reloadAvatarImageAsync(new UserDataCtrl().getUser().avatar_cd);

		// The lock button is hidden entirely on event maps.
		m_AreaLock.gameObject.SetActive(!StageInfo._isEventMap);

		// Sets m_StageLookup and m_CurrentAreaIdx and lays out the first area; every step below
		// depends on them.
		initializeAreaList();

		m_ClearAllEventStage.gameObject.SetActive(StageInfo._isEventMap);
		m_UnlockAreaAnimation.gameObject.SetActive(false);

		// Placed on the active button with the highest stage_no among those showAreaStage has just
		// laid out.
		m_ClearAllEventStage.transform.position = getLatestStageButton().transform.position;

		// The last stage of the current area carries the area_lock_type that the checks below
		// test.
		var stages = m_StageLookup[m_CurrentAreaIdx].ToArray();
		var latestStage = stages[stages.Length-1];

		// イベントマップだったら、データロードして予め画像準備しておく
		if(StageInfo._isEventMap) {
			// The area_lock_img is loaded ahead of time so clearAllEventStageAsync can play
			// without waiting for it.
			yield return m_ClearAllEventStage.loadImageAsync(new SelectStageDataCtrl().getArea(latestStage.area_id).area_lock_img);

			// Event Data Setting.
			m_EIList = new SelectStageDataCtrl().getEventInfomationList();

			// The detail button is wired only when at least one entry exists; it always opens the
			// first entry's URL.
			if(m_EIList != null && m_EIList.Count > 0){
				m_EventDetailButton.gameObject.SetActive(true);
				m_EventDetailButton.onClick.AddListener(()=>{
					onClickBtnToEventDetail(m_EIList[0].area_infomation_url);
				});
			}

			// With a zero event-information count and entries present, the detail page opens
			// automatically on entry.
			if(m_EICount == 0 && m_EIList != null && m_EIList.Count > 0) onClickBtnToEventDetail(m_EIList[0].area_infomation_url);
		}

		// エリア解放演出を行わない場合は、現在のエリアをそのまま表示する
		bool isIgnoreTutorial = SceneCtrl.GetInstance()._isTutorial && SceneCtrl.GetInstance()._currentTutorialCd.Equals("TT204");
		// Shows the area without animation when not in that tutorial and either no area was
		// released, or a normal map's last stage has lock type "9". For example, a normal map with
		// _hasReleasedArea true and lock type "1" falls through to the animation.
		if(!isIgnoreTutorial && ((!StageInfo._isEventMap && latestStage.area_lock_type.Equals("9")) || !StageInfo._hasReleasedArea))
		{
			yield return loadAreaImageAsync(m_CurrentAreaIdx, m_AreaImage);

			// エリアを解放できるならカギマークを設定する
			if(!latestStage.area_lock_type.Equals("9") && !StageInfo._isEventMap && canOpenAreaUnlockPanel())
			{
				m_AreaLockCheckMarkObject.SetActive(true);
				// NOTE : ボタンチェック記録
				m_AreaLockCheckMarkFlg = true;
				m_AreaLock.onClick.AddListener(openAreaUnlockPanel);
			}
			else
			{
				m_AreaLock.enabled = false;
			}
			// Shared UI is re-enabled before leaving, since this branch plays no animation.
			SceneCtrl.GetInstance()._sharedUI.setEnable(true);
			yield break;
		}

		// 一つ前のエリアから解放演出を再生する
		m_CurrentAreaIdx = Mathf.Clamp(m_CurrentAreaIdx - 1, 0, m_StageLookup.Length - 1);
		yield return loadAreaImageAsync(m_CurrentAreaIdx, m_AreaImage);
		if(StageInfo._isEventMap) {
			StartCoroutine(clearAllEventStageAsync());
		}
		else {
			m_AreaLock.enabled = false;
			// Shared UI stays disabled until releaseAreaAsync re-enables it at its end.
			SceneCtrl.GetInstance()._sharedUI.setEnable(false);
			StartCoroutine(releaseAreaAsync());
		}
	}

	/// <summary>
	/// The event flag picks between the default and event selection BGM.
	/// </summary>
	protected override void playBGM() {
		if(!StageInfo._isEventMap) {
			SoundManager.GetInstance().playBGM(ResourcePath.audio._bgm._selectDefaultStage);
		} else {
			SoundManager.GetInstance().playBGM(ResourcePath.audio._bgm._selectEventStage);
		}
	}

	/// <summary>
	/// イベントマップ終了後の、アニメーション再生
	/// </summary>
	/// <returns>The event stage async.</returns>
	private IEnumerator clearAllEventStageAsync() {
		// Clearing the flag keeps the animation from replaying. The marker, progress and avatar
		// button are hidden while playAsync runs with the avatar sprite, then shown again.
		StageInfo._hasReleasedArea = false;
		// ドット絵消して、演出を再生
		m_CurrentPoint.gameObject.SetActive(false);
		m_AreaProgressParent.gameObject.SetActive(false);
		m_SelectAvatarButton.gameObject.SetActive(false);
		yield return m_ClearAllEventStage.playAsync(m_CurrentPoint.GetComponent<Image>().sprite);
		m_SelectAvatarButton.gameObject.SetActive(true);
		m_AreaProgressParent.gameObject.SetActive(true);
		m_CurrentPoint.gameObject.SetActive(true);
	}

	/// <summary>
	/// No.が最大のステージボタンを取得(表示されているボタンから)
	/// </summary>
	/// <returns>The latest stage button.</returns>
	private StageButtonCtrl getLatestStageButton() {
		// Skips pool entries without a StageButtonCtrl and inactive ones, keeping the highest
		// stage_no. Returns null when no button is active.
		StageButtonCtrl latest = null;
		foreach(var button in m_StageButtonPool.Select(arg => arg.GetComponent<StageButtonCtrl>())) {
			if(button == null || !button.gameObject.activeSelf) continue;
			if(latest == null || latest._entity.stage_no < button._entity.stage_no) latest = button;
		}

		return latest;
	}

	/// <summary>
	/// Lays out the previous area, then hides its buttons so only the image remains, and moves the
	/// lock to that area's mark. The unlock animation is placed on the lock, and the avatar,
	/// progress and paging controls are hidden during playback.
	/// </summary>
	private IEnumerator releaseAreaAsync() {
		showAreaStage(m_CurrentAreaIdx);

		resetStageButtons();
		setAreaLock(m_CurrentAreaIdx);

		m_UnlockAreaAnimationImage.transform.position = m_AreaLock.transform.position;
		m_UnlockAreaAnimation.gameObject.SetActive(true);
		m_AreaLock.gameObject.SetActive(false);

		// UIを非表示
		m_SelectAvatarButton.gameObject.SetActive(false);
		m_AreaProgressParent.gameObject.SetActive(false);

		m_ToPrev.gameObject.SetActive(false);
		m_ToNext.gameObject.SetActive(false);

		// 解放演出を再生
		SoundManager.GetInstance().playSE(ResourcePath.audio._se._releaseArea);
		m_UnlockAreaAnimation.Play("UnlockArea");
		// One frame is awaited so the animator has entered the state after Play. Without it, the
		// state checks below could still report the old state and the loop would end at once.
		yield return null;
		// Waits while "UnlockArea" is either the current state or the one being transitioned to,
		// so a blend into the state also counts as playing.
		while(m_UnlockAreaAnimation.GetCurrentAnimatorStateInfo(0).IsName("UnlockArea")
		   || m_UnlockAreaAnimation.GetNextAnimatorStateInfo(0).IsName("UnlockArea")) {
			yield return null;
		}
		m_UnlockAreaAnimation.gameObject.SetActive(false);

		// Pairs with the step-back in onInitialize, returning to the newly released area with a
		// forward slide.
		m_CurrentAreaIdx++;
		yield return showAreaStageAsync(m_CurrentAreaIdx, true);

		// UIを再表示
		m_AreaProgressParent.gameObject.SetActive(true);
		m_SelectAvatarButton.gameObject.SetActive(true);
		m_AreaLockCheckMarkObject.gameObject.SetActive(false);
		// The released area needs no further unlock, so the check mark is removed and the button
		// disabled.
		m_AreaLock.enabled = false;

		// NOTE: ボタンチェック解除
		m_AreaLockCheckMarkFlg = false;

		StageInfo._hasReleasedArea = false;

		// Tutorial: 次のチュートリアルを再生
		if(SceneCtrl.GetInstance()._isTutorial && SceneCtrl.GetInstance()._currentTutorialCd.Equals("TT204")) {
			SceneCtrl.GetInstance()._tutorial.callPlay();
		}
		SceneCtrl.GetInstance()._sharedUI.setEnable(true);
	}

	/// <summary>
	/// エリア画像切り替え
	/// </summary>
	/// <returns>The area image async.</returns>
	/// <param name="iAreaIdx">I area identifier.</param>
	/// <param name="iTarget">I target image.</param>
	private IEnumerator loadAreaImageAsync(int iAreaIdx, Image iTarget) {
		// The asset name is built from the map's map_cd and the 1-based area position with three
		// digits. For example, map_cd 2 and iAreaIdx 4 give "Stage_2_005", so the name follows
		// array position, not area_id.
		var dataCtrl = new SelectStageDataCtrl();
		const string format = "Stage_{0:G}_{1:000}";

		int areaId = m_StageLookup.ToArray()[iAreaIdx].Key;

		MMapVEntity map = dataCtrl.getAreaMap(areaId);

		string imageName = string.Format(format, map.map_cd, iAreaIdx + 1);

		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.selectStage._areaImagesRoot, imageName));
		yield return request;
		// The sprite is assigned only after the bundle request completes. The target is
		// m_AreaImage for direct display or m_NextAreaImage for sliding.
		iTarget.sprite = request.GetAsset<Sprite>();
	}

	/// <summary>
	/// Sc10SelectStageで使用するリソースファイルを非同期読み込みする
	/// </summary>
	/// <returns>The resources async.</returns>
	private IEnumerator loadResourcesAsync() {
		// All requests are keyed by the field name they fill and awaited together. Each result is
		// then cast with as, so a wrong asset type leaves that field null.
		var requests = new MultiResourceRequest();

		requests.Add<GameObject>("m_ResPopup", ResourcePath.popup._commonDG);
		requests.Add<GameObject>("m_ResSelectBoostPanel", ResourcePath.selectStage._selectBoostPanel);
		requests.Add<GameObject>("m_ResStageButton", ResourcePath.selectStage._btnStage);
		requests.Add<GameObject>("m_ResSelectAvatarPanel", ResourcePath.selectStage._selectAvatarPanel);
		requests.Add<GameObject>("m_ResSelectAvatarButton", ResourcePath.selectStage._selectAvatarButton);
		requests.Add<GameObject>("m_ResAreaUnlockPanel", ResourcePath.selectStage._areaUnlockPanel);
		requests.Add<GameObject>("m_BuyDetail", ResourcePath.shop._buyDetail);
		requests.Add<GameObject>("m_StoreDetail", ResourcePath.shop._storeDetail);
		requests.Add<GameObject>("m_ResBuyAPPanel", ResourcePath.selectStage._buyAPPanel);
		requests.Add<GameObject>("m_ResWarningOverCapacityPanel", ResourcePath.selectStage._warningOverCapacityPanel);
		requests.Add<GameObject>("m_WebViewDetail", ResourcePath.menu._menuWebViewDetail);

		yield return requests.waitLoadAsync();

		m_ResPopup = requests["m_ResPopup"].asset as GameObject;
		m_ResSelectBoostPanel = requests["m_ResSelectBoostPanel"].asset as GameObject;
		m_ResStageButton = requests["m_ResStageButton"].asset as GameObject;
		m_ResSelectAvatarPanel = requests["m_ResSelectAvatarPanel"].asset as GameObject;
		m_ResSelectAvatarButton = requests["m_ResSelectAvatarButton"].asset as GameObject;
		m_ResAreaUnlockPanel = requests["m_ResAreaUnlockPanel"].asset as GameObject;
		m_BuyDetail = requests["m_BuyDetail"].asset as GameObject;
		m_StoreDetail = requests["m_StoreDetail"].asset as GameObject;
		m_ResBuyAPPanel = requests["m_ResBuyAPPanel"].asset as GameObject;
		m_ResWarningOverCapacityPanel = requests["m_ResWarningOverCapacityPanel"].asset as GameObject;
		m_WebViewDetail = requests["m_WebViewDetail"].asset as GameObject;
	}

	/// <summary>
	/// Sets the marker's Image sprite from the avatar code's bundle path; used at startup and after
	/// a successful avatar change.
	/// </summary>
	private IEnumerator reloadAvatarImageAsync(string iAvatarCd) {
		var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iAvatarCd));
		yield return request;

		m_CurrentPoint.GetComponent<Image>().sprite = request.GetAsset<Sprite>();
	}

	/// <summary>
	/// ステージエントリを再読み込みしてマップ単位にPickする
	/// </summary>
	/// <returns>The load point async.</returns>
	private IEnumerator loadStageLookupAsync(bool iReloadData) {
		// Rebuilds m_StageLookup the same way initializeAreaList does, but leaves the index and
		// buttons alone. The unlock coroutines call it so releaseAreaAsync works on the refreshed
		// data.
		var dataCtrl = new SelectStageDataCtrl();
		if(iReloadData) {
			yield return dataCtrl.loadStageDataAsync(StageInfo._isEventMap);
		}

		// ステージエントリをarea_id単位のLookupにする
		var mapStages = dataCtrl.getMapStageList(Mathf.Max(StageInfo._mapId, 1));
		m_StageLookup = mapStages.ToLookup(arg => arg.area_id).ToArray();
	}
	/// <summary>
	/// 可視エリアリストを再生成する
	/// </summary>
	private void initializeAreaList() {
		// ステージエントリからエリアを生成
		var dataCtrl = new SelectStageDataCtrl();
		// A map id below 1 is treated as 1, matching loadStageLookupAsync.
		var mapStages = dataCtrl.getMapStageList(Mathf.Max(StageInfo._mapId, 1));
		m_StageLookup = mapStages.ToLookup(arg => arg.area_id).ToArray();

		int areaIdx = 0;
		// After returning from a cleared stage, picks the area containing StageInfo._stageId. The
		// inner break leaves the stage loop; the outer loop stops only once a match sets a nonzero
		// index.
		if(StageInfo._isSelectClearedStage) {
			// 選択していたステージを含むエリアを表示
			for(int i = 0; i < m_StageLookup.Length; i++) {
				var stages = m_StageLookup[i].ToArray();
				for(int j = 0; j < stages.Length; j++) {
					if(stages[j].stage_id == StageInfo._stageId) {
						areaIdx = i;
						break;
					}
				}
				if(areaIdx > 0) break;
			}
		}
		else {
			// 条件を満たす最後のエリアの次のエリアを表示
			for(int i = 0; i < m_StageLookup.Length; i++) {
				if(isUnlockedArea(i) || isClearedAll(i, true)) {
					areaIdx = Mathf.Clamp(i + 1, 0, m_StageLookup.Length - 1);
				}
			}
		}
		m_CurrentAreaIdx = areaIdx;
		showAreaStage(m_CurrentAreaIdx);

		// Only onInitialize calls this method, so each paging listener is added once.
		m_ToPrev.onClick.AddListener(toPrevArea);
		m_ToNext.onClick.AddListener(toNextArea);
		resetPagingButtonInteractable();
	}

	/// <summary>
	/// 対象エリアの全ステージをクリアしているか判定する
	/// </summary>
	/// <param name="iAreaIdx">I area identifier.</param>
	/// <param name="iNeedFullStars">星3が必要な場合true</param>
	private bool isClearedAll(int iAreaIdx, bool iNeedFullStars) {
		// Every stage of the area needs a user record with at least needStars; an area with no
		// stages returns true. With stars 3, 3 and 2, full-star mode gives false and one-star mode
		// gives true.
		var stages = m_StageLookup[iAreaIdx].ToArray();
		var userStages = new SelectStageDataCtrl().getUserStageList();
		int needStars = iNeedFullStars ? 3 : 1;
		for(int i = 0; i < stages.Length; i++) {
			var userStage = userStages.Where(arg => arg.stage_id.Equals(stages[i].stage_id)).FirstOrDefault();
			if(userStage == null || userStage.clear_star_num < needStars) return false;
		}
		return true;
	}

	/// <summary>
	/// 対象エリアが解放済みか判定する
	/// </summary>
	/// <param name="iAreaIdx">I area identifier.</param>
	private bool isUnlockedArea(int iAreaIdx) {
		// Returns false for an index past the end. The area is looked up by its first stage's
		// area_id and counts as unlocked only when area_lock_state is "0"; a missing record gives
		// false.
		if(m_StageLookup.Length <= iAreaIdx) return false;

		var stages = m_StageLookup[iAreaIdx].ToArray();
		var areas = new SelectStageDataCtrl().getAreaList();
		var area = areas.Where(arg => arg.area_id.Equals(stages[0].area_id)).FirstOrDefault();
		return area != null && area.area_lock_state.Equals("0");
	}

	/// <summary>
	/// エリアロックボタンの位置を設定する
	/// </summary>
	/// <param name="iAreaIdx">I area identifier.</param>
	private void setAreaLock(int iAreaIdx) {
		// Converts the area's viewport mark coordinates to world space through the UI camera at
		// depth 10. The smoke shows only when the last stage has lock type "9".
		var stages = m_StageLookup[iAreaIdx].ToArray();
		var areas = new SelectStageDataCtrl().getAreaList();
		var area = areas.Where(arg => arg.area_id.Equals(stages[0].area_id)).FirstOrDefault();
		if(area == null) {
			// With no area record the lock button keeps its previous position.
			Debug.LogError("Error! : Has no area data");
			return;
		}

		Vector3 pt = new Vector3(area.area_mark_x, area.area_mark_y, 10.0f);
		pt = SceneCtrl.GetInstance()._uiCamera.ViewportToWorldPoint(pt);
		m_AreaLock.transform.position = pt;
		m_HideSmoke.gameObject.SetActive(stages[stages.Length-1].area_lock_type.Equals("9"));
	}

	/// <summary>
	/// エリアを一つ前に表示
	/// </summary>
	private void toPrevArea() {
		// No bounds check here; resetPagingButtonInteractable hides the buttons at either end, and
		// showAreaStageAsync hides them during the slide.
		m_CurrentAreaIdx--;
		StartCoroutine(showAreaStageAsync(m_CurrentAreaIdx,false));
	}

	/// <summary>
	/// エリアを一つ後ろ表示
	/// </summary>
	private void toNextArea() {
		m_CurrentAreaIdx++;
		StartCoroutine(showAreaStageAsync(m_CurrentAreaIdx,true));
	}

	private void resetPagingButtonInteractable() {
		// Forward paging needs a later area, the current area unlocked, and every stage with at
		// least one star. Back paging needs only an index above 0. For example, the last of three
		// areas shows back only.
		bool canToNext = m_CurrentAreaIdx < m_StageLookup.Length - 1 && isUnlockedArea(m_CurrentAreaIdx) && isClearedAll(m_CurrentAreaIdx, false);

		m_ToPrev.gameObject.SetActive(m_CurrentAreaIdx > 0);
		m_ToNext.gameObject.SetActive(canToNext);

		m_ToPrev.interactable = m_CurrentAreaIdx > 0;
		m_ToNext.interactable = canToNext;
	}

	/// <summary>
	/// エリアをスライドして表示
	/// </summary>
	/// <returns>The area stage async.</returns>
	/// <param name="iAreaIdx">I area identifier.</param>
	/// <param name="iToNext">If set to <c>true</c> i to next.</param>
	private IEnumerator showAreaStageAsync(int iAreaIdx, bool iToNext) {
		// Controls are hidden and buttons cleared for the slide. The next image loads into
		// m_NextAreaImage before any movement, so the slide never shows an empty image.
		m_ToPrev.gameObject.SetActive(false);
		m_ToNext.gameObject.SetActive(false);
		m_AreaLock.gameObject.SetActive(false);
		m_CurrentPoint.gameObject.SetActive(false);

		this.resetStageButtons();
		yield return loadAreaImageAsync(iAreaIdx,m_NextAreaImage);

		// Height in canvas units: 2160 pixels at scale factor 2 gives 1080. The next image is
		// offset by that height from the current one.
		float screenHeight = m_AreaImage.canvas.pixelRect.height / m_AreaImage.canvas.scaleFactor;
		const float totalTime = 0.6f;
		const float EndY = 0f;
		// Going forward moves images downward (-1), going back moves them upward (+1).
		float moveDir = iToNext ? -1f : 1f;

		m_NextAreaImage.enabled = true;
		// Time-driven over 0.6 seconds. The last frame rarely lands exactly on the end, so the
		// positions are snapped afterwards.
		for(float areaRot = 0f; areaRot < totalTime; areaRot += Time.deltaTime) {

			// 上側の領域（現状の領域画像）
			m_AreaImage.rectTransform.anchoredPosition =
				Vector2.up * BR.Easing.Easing.OutQuart(areaRot, totalTime, screenHeight, EndY) * moveDir;
			// 下側の領域（次の領域画像）
			m_NextAreaImage.rectTransform.anchoredPosition = 
				Vector2.up * (BR.Easing.Easing.OutQuart(areaRot, totalTime, screenHeight, EndY) - screenHeight) * moveDir;
			yield return null;
		}
		// The new sprite moves to the main image and the main image returns to origin, leaving
		// m_NextAreaImage free for the next slide.
		m_AreaImage.sprite = m_NextAreaImage.sprite;
		m_NextAreaImage.sprite = null;
		m_AreaImage.rectTransform.anchoredPosition = Vector2.zero;
		m_NextAreaImage.enabled = false;

		m_CurrentPoint.gameObject.SetActive(true);
		showAreaStage(iAreaIdx);

		resetPagingButtonInteractable();
	}

	#region Area

	/// <summary>
	/// 対象エリアのステージを表示
	/// </summary>
	/// <param name="iAreaIdx">I area identifier.</param>
	private void showAreaStage(int iAreaIdx) {
		// Each stage's world position comes from its viewport mark. Stages with a user record are
		// cleared; the one whose position equals the record count minus one becomes Current, and
		// the other recorded ones become Backwards. Unrecorded stages are Forwards and are
		// selectable only in debug mode.
		var stages = m_StageLookup.ToArray()[iAreaIdx].ToArray();
		var dataCtrl = new SelectStageDataCtrl();
		// ユーザーエントリからエリアを生成
		var userStages = dataCtrl.getUserStageList(stages[0].area_id);

		int targetIdx = 0;
		// Three stars per stage is the maximum the progress label shows.
		m_TotalStarCount = stages.Length * 3;
		m_StarCount = 0;
		RectTransform currentPoint = null;
		RectTransform oldBackwardsButton = null;
		RectTransform backwardsButton = null;
		for(int i = 0; i < stages.Length; i++) {
			var userStage = userStages.Where(arg => arg.stage_id == stages[i].stage_id).FirstOrDefault();
			Vector3 pt = new Vector3(stages[i].stage_mark_x , stages[i].stage_mark_y , 10.0f);
			pt = SceneCtrl.GetInstance()._uiCamera.ViewportToWorldPoint(pt);

			if(userStage != null) {
				// ユーザーステージエントリが存在する=クリア済み
				m_StarCount += userStage.clear_star_num;
				// With five stages and three user records in the area, the stage at position 2 is
				// Current, provided it has a record.
				if(i == userStages.Count() - 1) {
					// 最新のステージは挑戦可能
					currentPoint = createStageButton(stages[i],StageButtonType.Current,userStage.clear_star_num, userStage.clear_num, true, pt);
					targetIdx = i;
				} else {
					// Keeps the Backwards button before the latest one, used below to decide which
					// way the marker faces.
					oldBackwardsButton = backwardsButton;
					backwardsButton = createStageButton(stages[i],StageButtonType.Backwards,userStage.clear_star_num, userStage.clear_num, true, pt);
				}
			}
			else {
				// ユーザーステージエントリが存在しない=未クリアステージ
				createStageButton(stages[i],StageButtonType.Forwards, 0, 0, AppCtrl.isDebugMode, pt);
			}
		}

		// 最新のステージがなければ最後のクリア済みマスにPointを設定
		if(currentPoint == null)
		{
			currentPoint = backwardsButton;
		}

		// The marker is flipped when the current button lies right of the previous one. With no
		// earlier button both x values match, so it stays unflipped.
		float currentX = currentPoint.position.x;
		float oldX = oldBackwardsButton != null ? oldBackwardsButton.position.x : currentX;
		setCurrentPosition(currentPoint, currentX>oldX);

		// TUTORIAL: Add tutorial element
		if(SceneCtrl.GetInstance()._isTutorial && SceneCtrl.GetInstance()._currentTutorialCd.Equals("TT003"))
		{
			StageInfo._stageId = userStages[targetIdx].stage_id;
			var tutorialElement = currentPoint.gameObject.AddComponent<TutorialElement>();
			tutorialElement._tutorialCd = SceneCtrl.GetInstance()._currentTutorialCd;
			m_CurrentPoint.SetParent(tutorialElement._rectTransform);
		}

		bool isUnlockedArea = this.isUnlockedArea(iAreaIdx);
		// The lock button shows for lock type "9" or a locked area; the check mark animation
		// replays only while m_AreaLockCheckMarkFlg is set.
		m_AreaLock.gameObject.SetActive(stages[stages.Length-1].area_lock_type.Equals("9") || !isUnlockedArea);

		if(stages[stages.Length-1].area_lock_type.Equals("9") || !isUnlockedArea) {
			if(m_AreaLockCheckMarkFlg) {
				m_AreaLockCheckMarkObject.SetActive(true);
				var areaLockCheckMarkObjectNewicon = m_AreaLockCheckMarkObject.GetComponent<NewIconCtrl>();
				areaLockCheckMarkObjectNewicon.Play();
			}
		}

		setAreaLock(iAreaIdx);
		setAreaProgress(m_StarCount, m_TotalStarCount);

		// BackButtonにエリア名を通知
		TUserAreaVEntity area = new SelectStageDataCtrl().getArea(stages[0].area_id);
		SceneCtrl.GetInstance()._sharedUI._backButtonCtrl.setBackScene(area.area_name);
	}

	private void setAreaProgress(int iStarCount, int iTotalStarCount) {
		// For example, 6 and 15 are shown as "6/15".
		m_AreaProgress.text = string.Format("{0:0}/{1:0}",iStarCount,iTotalStarCount);
	}
	#endregion Area

	#region Current Point
	/// <summary>
	/// ドット絵の位置を設定
	/// </summary>
	/// <param name="iParent">親要素</param>
	private void setCurrentPosition(RectTransform iParent, bool iIsLeft) {
		// The marker is parented under the button so the (0, -40) offset is taken in the button's
		// space. Reparenting with the default SetParent keeps that world position under
		// m_CurrentPointParent. Negative x scale mirrors it.
		if(iParent != null) {
			m_CurrentPoint.SetParent(iParent,false);
		}

		m_CurrentPoint.anchoredPosition = new Vector3(0,-40);
		if(iIsLeft) {
			m_CurrentPoint.transform.localScale = new Vector3(-1f,1f,1f);
		}
		else {
			m_CurrentPoint.transform.localScale = new Vector3(1f,1f,1f);
		}
		m_CurrentPoint.SetParent(m_CurrentPointParent);
	}
	#endregion Current Point

	#region StageButton
	/// <summary>
	/// シーン内に表示できるステージボタン
	/// </summary>
	/// <param name="iEntity">MasterDBから取得されたエントリ</param>
	/// <param name="iType">ステージボタンの状態</param>
	/// <param name="iStarCount">クリアしていればクリアした星の数が入る</param>
	/// <param name="iClearCount">クリアしていればクリアした回数が入る</param>
	/// <param name="iIsSelectable">未クリア表示でも選択できるようにする場合true。通常は常にfalseにしておく</param>
	/// <param name="iPoint">ボタン配置座標(ワールド座標)</param>
	private RectTransform createStageButton(MStageVEntity iEntity, StageButtonType iType, int iStarCount, int iClearCount, bool iIsSelectable, Vector3 iPoint) {
		// Reuses an inactive pooled button when one exists; otherwise instantiates, wires the
		// click once and adds it to the pool. Parenting with worldPositionStays false comes before
		// the world position is set.
		var prefab = getFreeStageButton();
		if(prefab == null) {
			prefab = Instantiate(m_ResStageButton) as GameObject;
			var buttonCtrl = prefab.GetComponent<StageButtonCtrl>();
			// The lambda captures the control rather than the entity, so a reused button reports
			// whatever setData last gave it.
			buttonCtrl.setClickedEvent(() => onClickStageButton (buttonCtrl));
			m_StageButtonPool.Add(prefab);
		}
		prefab.SetActive(true);
		var button = prefab.transform;

		button.SetParent(m_StageButtonsParent,false);
		button.position = iPoint;

		button.GetComponent<StageButtonCtrl>().setData(iEntity,iType, iStarCount, iClearCount, iIsSelectable);

		return button as RectTransform;
	}

	/// <summary>
	/// ステージボタンを選択したときの処理
	/// </summary>
	/// <param name="iButton">ボタン</param>
	private void onClickStageButton(StageButtonCtrl iButton) {
		// エントリをシーン間共有する
		StageInfo._stageId = iButton._entity.stage_id;

		// 所持数が上限以上なら警告パネルを表示して中断
		TUserVEntity user = new UserDataCtrl().getUser();
		// StageInfo._stageId is already set either way. When ingredient_num has reached
		// item_box_limit_num (100 of 100, say), the warning opens instead of the boost panel.
		if(user.ingredient_num >= user.item_box_limit_num) {
			openWarningOverCapacityPanel();
		}
		else {
			openSelectBoostPanel(iButton._entity,iButton._starCount);
		}
	}

	/// <summary>
	/// 空いているステージボタンプレハブを返す
	/// </summary>
	/// <returns>The free stage button.</returns>
	private GameObject getFreeStageButton() {
		// The first call creates the pool and returns null so the caller instantiates.
		if(m_StageButtonPool == null) {
			m_StageButtonPool = new List<GameObject>();
			return null;
		}

		foreach(var button in m_StageButtonPool) {
			if(button.activeSelf == false) {
				return button;
			}
		}
		return null;
	}

	/// <summary>
	/// Deactivating returns every button to the pool; this does nothing before any button exists.
	/// </summary>
	private void resetStageButtons() {
		if(m_StageButtonPool == null) {
			return;
		}
		foreach(var button in m_StageButtonPool) {
			button.SetActive(false);
		}
	}

	#endregion StageButton

	#region Select Avatar Panel

	private void openSelectAvatarPanel() {
		// Accept applies the selected avatar code, reject closes, and the close event destroys the
		// popup object.
		UnityAction<CommonDGPopupCtrl> onAccept = (arg0) => {
			StartCoroutine(updateUserAvatarAsync(arg0.getPrefab().GetComponent<SelectAvatarPanelCtrl>()._selectedAvatarCd));
		};
		UnityAction<CommonDGPopupCtrl> onReject = (arg0) => {
			arg0.close();
		};
		UnityAction<CommonDGPopupCtrl> onClose = (arg0) => {
			Destroy(arg0.gameObject);
		};

		var popup = SelectAvatarPanelCtrl.createInstance(m_ResPopup,m_ResSelectAvatarPanel,m_ResSelectAvatarButton,onAccept,onReject,onClose);
		popup.open();
	}
	#endregion Select Avatar Panel

	#region Area Unlock Panel

	/// <summary>
	/// エリア解放パネルを表示できるかを判定する
	/// </summary>
	/// <returns><c>true</c>, if open area unlock panel was caned, <c>false</c> otherwise.</returns>
	private bool canOpenAreaUnlockPanel() {
		// First compares the user's total record count across all areas with this area's stage
		// count. It then requires at least one star on each of the area's stages.
		var userStages = new SelectStageDataCtrl().getUserStageList();
		var stages = m_StageLookup[m_CurrentAreaIdx].ToArray();
		if(userStages.Count < stages.Length) return false;
		for(int i = 0; i < stages.Length; i++) {
			var userStage = userStages.Where(arg => arg.stage_id == stages[i].stage_id).FirstOrDefault();
			if(userStage.clear_star_num < 1) return false;
		}
		return true;
	}

	/// <summary>
	/// エリア解放パネルを開く
	/// </summary>
	private void openAreaUnlockPanel() {

		// Accept unlocks through unlockAreaFPAsync, reject through tryUnlockAreaGG. Both share the
		// same success handling, and on failure the popup stays open.
		UnityAction<CommonDGPopupCtrl> onAccept = (arg0) => {
			StartCoroutine(unlockAreaFPAsync(()=>{
				// A later area exists when Count minus one exceeds the index. With three areas,
				// index 1 plays the release animation; index 2 marks the map released and changes
				// to Sc14SelectMap.
				if(m_StageLookup.Count()-1 > m_CurrentAreaIdx) {
					StartCoroutine(releaseAreaAsync());
					Destroy(arg0.gameObject);
				}
				else {
				// 新マップ解放→マップ選択画面遷移
					StageInfo._hasReleasedMap = true;
					AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene ("Sc14SelectMap")._index);
					Destroy(arg0.gameObject);
				}
			}));
		};
		UnityAction<CommonDGPopupCtrl> onReject = (arg0) => {

			tryUnlockAreaGG(()=>{
				if(m_StageLookup.Count()-1 > m_CurrentAreaIdx) {
					StartCoroutine(releaseAreaAsync());
					Destroy(arg0.gameObject);
				}
				else {
				// 新マップ解放→マップ選択画面遷移

					StageInfo._hasReleasedMap = true;
					AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene ("Sc14SelectMap")._index);
					Destroy(arg0.gameObject);
				}
			});
		};

		// The panel receives the star counts showAreaStage computed for the shown area.
		var popup = AreaUnlockPanelCtrl.createInstance(m_ResPopup,m_ResAreaUnlockPanel,m_StarCount,m_TotalStarCount,onAccept,onReject);
		popup.open();
	}

	/// <summary>
	/// 対象エリアを解放する
	/// </summary>
	/// <param name="iOnSucceed">I on succeed.</param>
	private void tryUnlockAreaGG(UnityAction iOnSucceed) {
		var user = new UserDataCtrl().getUser();
		// money and money_free are summed. Below the unlock threshold the store popup opens and
		// iOnSucceed never runs.
		int gg = user.money + user.money_free;
		if(gg < AppDefine.instance._nums._unlockAreaGG) {
			OnStorePopup();
			return;
		}
		StartCoroutine(unlockAreaGGAsync(iOnSucceed));

	}

	/// <summary>
	/// cor.Current after the yield is the last value the request enumerator yielded, and "0" counts
	/// as success. On success the locally saved user stage records are emptied, the lookup is
	/// rebuilt with fresh stage data, and loading stops before the callback runs.
	/// </summary>
	private IEnumerator unlockAreaFPAsync(UnityAction iOnSucceed) {
		SceneCtrl.GetInstance().startLoading();
		var cor = new SelectStageDataCtrl().unlockAreaFPAsync();
		yield return cor;

		if(cor.Current.ToString().Equals("0") && iOnSucceed != null) {
			// ユーザーステージエントリを初期化
			BaseVEntity<TUserStageVEntity>.load();
			BaseVEntity<TUserStageVEntity>.s_DataList.Clear();
			BaseVEntity<TUserStageVEntity>.save();

			yield return loadStageLookupAsync(true);
			SceneCtrl.GetInstance().stopLoading();

			iOnSucceed();
		}
		else {
			SceneCtrl.GetInstance().stopLoading();
		}
	}

	/// <summary>
	/// Same sequence as unlockAreaFPAsync but through unlockAreaGGAsync; loading is stopped on both
	/// the success and failure paths.
	/// </summary>
	private IEnumerator unlockAreaGGAsync(UnityAction iOnSucceed) {
		SceneCtrl.GetInstance().startLoading();
		var cor = new SelectStageDataCtrl().unlockAreaGGAsync();
		yield return cor;

		if(cor.Current.ToString().Equals("0") && iOnSucceed != null) {
			// ユーザーステージエントリを初期化
			BaseVEntity<TUserStageVEntity>.load();
			BaseVEntity<TUserStageVEntity>.s_DataList.Clear();
			BaseVEntity<TUserStageVEntity>.save();

			yield return loadStageLookupAsync(true);
			SceneCtrl.GetInstance().stopLoading();

			iOnSucceed();
		}
		else {
			SceneCtrl.GetInstance().stopLoading();
		}
	}
	#endregion  Area Unlock Panel

	#region OverCapacity Panel

	private void openWarningOverCapacityPanel() {
		// Shown when the item count has reached the box limit; starting a stage waits for another
		// tap.
		var popup = WarningOverCapacityPanelCtrl.createInstance(m_ResPopup, m_ResWarningOverCapacityPanel);
		popup.open();
	}

	#endregion OverCapacity Panel

	#region Select Boost Panel

	/// <summary>
	/// 	ポップアップのブーストセレクトパネルを開く
	/// </summary>
	/// <param name="iEntity">対象ステージエントリ</param>
	private void openSelectBoostPanel(MStageVEntity iEntity, int iStarCount) {
		// Check: Reward Ads.
		var user = new UserDataCtrl().getUser();
		// hasReward needs all of these: a stage whose use_ap_type is not "0", a prepared reward
		// movie, ap and the money sum at or below the ad record's conditions, and a random roll
		// within its rate. The Parse calls throw on malformed ad values; without a record, fixed
		// fallback values apply.
		bool hasReward = false;

		MAdsVEntity aGameStartAds = new UserDataCtrl().setMovieParameters("GameStart");
		if(aGameStartAds != null)
		{
			hasReward = !iEntity.use_ap_type.Equals("0") && SceneCtrl.GetInstance()._sharedUI._footerCtrl.isPreparedMovieReward (aGameStartAds.memory_mb)
				&& user.ap <= Int32.Parse(aGameStartAds.condition1) && (user.money + user.money_free) <= Int32.Parse(aGameStartAds.condition2)
				&& UnityEngine.Random.value <= Single.Parse(aGameStartAds.rate);
		}
		else
		{
			// Memory_MB は、800固定
			hasReward = !iEntity.use_ap_type.Equals("0") && SceneCtrl.GetInstance()._sharedUI._footerCtrl.isPreparedMovieReward (800)
				&& user.ap <= 0 && (user.money + user.money_free) <= 20 && UnityEngine.Random.value <= 0.2f;
		}

		// パネルを生成しオープンする
		UnityAction<CommonDGPopupCtrl,SelectBoostPanelCtrl> onAccept = (arg0,arg1) => {
			// When a selected boost has no effect on this stage a confirmation comes first;
			// otherwise the panel is hidden and the start sequence begins.
			if(!hasInteractiveBoost(iEntity,arg1.getSelectedBoosts())) {
				openConfirmPanel(arg1, iEntity, hasReward, aGameStartAds, arg1.getSelectedBoosts());
			} else {
				arg1.setActive(false);
				StartCoroutine(tryChangeToStageAsync(arg1,iEntity,hasReward, aGameStartAds, arg1.getSelectedBoosts()));
			}

		};

		// 所持ブーストを取得
		var userBoostList = new SelectStageDataCtrl().getUserBoostList();

		// The panel gets the owned boosts, the stage's star count and the reward flag. Its buy
		// button calls openBuyBoostPanel and reject only closes it.
		var boostPanel = SelectBoostPanelCtrl.createInstance(m_ResPopup,m_ResSelectBoostPanel,iEntity,userBoostList,iStarCount, hasReward
																											, openBuyBoostPanel, onAccept,(arg0,arg1) => arg0.close());
		boostPanel.getPrefab().GetComponent<SelectBoostPanelCtrl>().setActive(true);
		boostPanel.open();
	}

	/// <summary>
	/// ブースト購入パネルを開く
	/// </summary>
	/// <param name="iProductId">I product identifier.</param>
	/// <param name="iBoostPanel">I boost panel.</param>
	private void openBuyBoostPanel(int iProductId, SelectBoostPanelCtrl iBoostPanel) {
		// Price is compared with money plus money_free. For example, price 50 against 30 + 10 = 40
		// is a shortfall, which gives a single button leading to the store instead of buy and
		// cancel.
		var product =  m_Products.Where(arg => arg.product_id == iProductId).FirstOrDefault();
		var user = new UserDataCtrl().getUser();

		string mes = string.Empty;
		bool ggIsShortfall = false;
		int checkGG = user.money + user.money_free;
		if(product.price_num <= checkGG) {
			mes = "購入しますか？";
		}
		else {
			mes = "※所持ぐでたまゴールドが\n<color=#ff0000>不足</color>しています。";
			ggIsShortfall = true;
		}

		var popup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		popup.name = "BuyDetail";
		popup.setPrefab(m_BuyDetail);
		var prefab = popup.getPrefab();
		var ctrl = prefab.GetComponent<ShopBuyPopupCtrl>();
		ctrl.setBoostData(product,mes);
		ctrl._btnItemDescription.gameObject.SetActive(false);
		popup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(popup.transform);
		popup.setTitle(product.product_name);
		popup.setPanel(new Vector2(-160,1300));
		popup.setMessage(new Vector2(0,30),new Vector2(-80,-320));
		popup.setMessageTxt(false);
		popup.setCansel(true);
		popup.setOnCanselEvent(() => popup.close());
		if(!ggIsShortfall)
		{
			popup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
			popup.setAcceptButtonText("購入",false);
			// The boost panel is updated before the purchase request runs, and the popup closes
			// only after saveData finishes.
			popup.setOnAcceptEvent(() => {
				iBoostPanel.updateBoost(iProductId);
				BuyBoostItem(product, popup.close);
			});
			popup.setRejectButtonText("キャンセル",false);
			popup.setOnRejectEvent(() => popup.close());
		}
		else
		{
			popup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
			popup.setOKButtonText("ぐでたまゴールド購入",false);
			popup.setOnOKEvent(() => {
                OnStorePopup();// 購入処理
                popup.close();
              });
		}

		SoundManager.GetInstance().playSE(ResourcePath.audio._se._buttonOK);
		popup.open();
	}

	private void BuyBoostItem(MShopBoostItemVEntity iEntity, UnityAction iOnSaved) {
		StartCoroutine(saveData(iEntity.product_id,iEntity.sale_type, iOnSaved));
	}

	private IEnumerator saveData(int iProductId,int iSaleType,UnityAction iOnSaved) {
		// The loading overlay covers the save request and the user data reload, so the callback
		// sees the updated balance.
		SceneCtrl.GetInstance().startLoading();

		yield return ShopItemDataCtrl.Instance.saveAsyc(new UserDataCtrl().getUser().user_id, iProductId.ToString(), iSaleType, saveApiFinishedCoroutine);

		// ユーザーデータ再取得
		yield return new SelectStageDataCtrl().loadUserDataAsyc();

		if(iOnSaved != null) {
			iOnSaved();
		}
		SceneCtrl.GetInstance().stopLoading();
	}

	public void saveApiFinishedCoroutine(int iMyMoney, int iSaleType) {
	}

	#endregion SelectBoost Panel

	private void createWebViewPopup(string iUrl){
		// Any earlier web view popup is destroyed first. Cancel and OK both close the web view,
		// close the popup and destroy it; the OK button is disabled here and handed to
		// openWebView.
		int panelH = 0;
		if(m_WebViewPopup != null) Destroy(m_WebViewPopup.gameObject);
		panelH = 1480;
		m_WebViewPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_WebViewPopup.name = "WebViewDetail";
		m_WebViewPopup.setPrefab(m_WebViewDetail);
		var prefab = m_WebViewPopup.getPrefab();
		m_WebViewPopupCtrl = prefab.GetComponent<WebViewCtrl>();
		m_popupCtrl.setParent(m_WebViewPopup.transform);
		m_WebViewPopup.setCansel(false);
		m_WebViewPopup.setTitle("イベント詳細");
		m_WebViewPopup.setPanel(new Vector2(-60,panelH));
		m_WebViewPopup.setMessage(new Vector2(0,30),new Vector2(-80,-320));
		m_WebViewPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_WebViewPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_WebViewPopup.setMessageType(PopupBase.MessageType.Simple);
		m_WebViewPopup.setCansel(true);
		m_WebViewPopup.setMessageArea(false);
		m_WebViewPopup.setMessageTxt(false);
		m_WebViewPopup.setOnCanselEvent(() =>{
			m_WebViewPopupCtrl.closeWebView();
			m_WebViewPopup.close();
			Destroy(m_WebViewPopup.gameObject);
		});
		m_WebViewPopup.setOnOKEvent(()=>{
			m_WebViewPopupCtrl.closeWebView();
			m_WebViewPopup.close();
			Destroy(m_WebViewPopup.gameObject);
		});
		m_WebViewPopup.setOKButtonText("閉じる", false);
		m_WebViewPopup._btnOK.enabled = false;

		m_WebViewPopupCtrl.openWebView(prefab.transform, iUrl, m_WebViewPopup._btnOK);
	}

	public void OnStorePopup() {
		// Each call builds a new store popup and overwrites m_StorePopup and m_StorePopupCtrl. The
		// two bottom buttons activate the click wall and load web-view data for URL index 0 or 1,
		// which ends in finishWebViewAPI.
		string title = "ぐでたまゴールド購入";
		m_StorePopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_StorePopup.name = "StoreDetail";
		m_StorePopup.setPrefab(m_StoreDetail);
		var prefab = m_StorePopup.getPrefab();
		m_StorePopupCtrl = prefab.GetComponent<StorePopupCtrl>();
		m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.setParent(m_StorePopup.transform);
		m_StorePopup.setTitle(title);
		m_StorePopup.setPanel(new Vector2(-160,1400));
		m_StorePopup.setMessage(new Vector2(0,30),new Vector2(-80,-320));
		m_StorePopup.setMessageTxt(false);
		m_StorePopup.setCansel(true);
		m_StorePopup.setOnCanselEvent(() => m_StorePopup.close());
		m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記",true);
		m_StorePopup.setOnAcceptEvent(() => {
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));
		});
		m_StorePopup.setRejectButtonText("資金決済法に基づく表記",true);
		m_StorePopup.setOnRejectEvent(() => {
			SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
			StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(new UserDataCtrl().getUser().user_id, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));
		});
		// The popup object is destroyed when it finishes closing, so a later call has to build a
		// new one.
		m_StorePopup.setOnClosedEvent(() =>{
			Destroy(m_StorePopup.gameObject);
		});
		m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;
		m_StorePopup.open();
		m_StorePopupCtrl.open();
		m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
	}

	private void openConfirmPanel(SelectBoostPanelCtrl iPanel, MStageVEntity iStage, bool iHasReward, MAdsVEntity iAds, TUserItemBoostVEntity[] iBoosts) {
		// Accept hides the boost panel, starts the stage sequence and destroys the confirmation;
		// reject closes it, and closing destroys it.
		var pop = SceneCtrl.GetInstance()._sharedUI._popupCtrl;
		Transform parent = Instantiate(m_ResPopup).transform;
		var popup = parent.GetComponent<CommonDGPopupCtrl>();
		pop.setParent(parent);
		popup._panelSize = new Vector2(-120, 800);
		popup.setTitle("確認");
		popup.setMessage("効果がないアイテムが\nセットされていますが\nそのままスタートしても\nよろしいですか？");
		popup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
		popup.setAcceptButtonText("けってい",false);
		popup.setRejectButtonText("キャンセル",false);
		popup.setOnAcceptEvent(() => {
			iPanel.setActive(false);
			StartCoroutine(tryChangeToStageAsync(iPanel,iStage,iHasReward, iAds, iBoosts));
			Destroy(popup.gameObject);
		});
		popup.setOnRejectEvent(() => popup.close());
		popup.setOnClosedEvent(() => Destroy(popup.gameObject));

		popup.open();
	}

	private bool hasInteractiveBoost(MStageVEntity iStage, TUserItemBoostVEntity[] iBoosts) {
		// Returns false when limit type "1" meets a RecoverLife boost or limit type "2" meets an
		// AddTime boost; an empty selection returns true. boost_type is parsed as an int and cast
		// to BoostType.
		string limitType = iStage.stage_limit_type;
		for(int i=0; i < iBoosts.Length; i++) {
			var boostType = (BoostType)int.Parse(iBoosts[i].boost_type);
			if(limitType.Equals("1") && boostType == BoostType.RecoverLife) return false;
			if(limitType.Equals("2") && boostType == BoostType.AddTime) return false;
		}
		return true;
	}

	private IEnumerator updateUserAvatarAsync(string iAvatarCd) {
		// Does nothing for an empty code or the current avatar. A "-1" result only logs an error;
		// any other result reloads the marker sprite.
		var userDataCtrl = new UserDataCtrl ();
		var userData = userDataCtrl.getUser ();
		if(!string.IsNullOrEmpty(iAvatarCd) && !userData.avatar_cd.Equals(iAvatarCd)) {

			SceneCtrl.GetInstance().startLoading();

			var cor = userDataCtrl.updateUserAvatarAsync (iAvatarCd);
			yield return cor;
			if(cor.Current.ToString () == "-1") Debug.LogError(string.Format("Couldn't change avatar to '{0:G}'.",iAvatarCd));
			else yield return reloadAvatarImageAsync(iAvatarCd);

			SceneCtrl.GetInstance().stopLoading();
		}
	}
	private void openBuyAPPanel() {
		// The AP purchase panel can open the store popup through OnStorePopup.
		BuyAPPanelCtrl.createInstance(m_ResPopup,m_ResBuyAPPanel,OnStorePopup).open();
	}

	private IEnumerator tryChangeToStageAsync(SelectBoostPanelCtrl iPanel,MStageVEntity iStage,bool iHasReward, MAdsVEntity iAds, TUserItemBoostVEntity[] iBoostIds) {
		// Check: Event Map
		bool wasExpiredEvent = false;
		yield return new ExpiredEventStageCtrl().tryOpen((bool arg0) => {
			wasExpiredEvent = arg0;
		});
		if(wasExpiredEvent) yield break;

		// Check: Reward Ads.
		bool iWatchReward = false;
		if(iHasReward) {

			// ステージ開始広告のインセンティブを設定する
			AppCtrl.GetInstance().StartCoroutine(new AdsIncentiveDataCtrl().setAdsIncentive("GameStart", null));

			// Without an ad record the movie timeout is 10 seconds.
			int timeout = iAds != null ? iAds.timeout_sec : 10;
			// A true first result keeps iHasReward true, so no AP is used. A false first and true
			// second result clears it, sets iWatchReward, clears popups and opens the movie popup.
			yield return SceneCtrl.GetInstance()._sharedUI._footerCtrl.playMovieRewardAsync(timeout, ResourcePath.audio._bgm._selectDefaultStage ,(arg, arg1) => {
				if(arg) {
					iHasReward = true;
				} else if(arg || arg1) {
					iHasReward = false;
					iWatchReward = true;
					SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
					SceneCtrl.GetInstance()._sharedUI._footerCtrl.openMoviePopup(null, null);
				}
			});
		}
		// Check: is setting free AP.
		if(AppCtrl.freeAP) {
			yield return iPanel.useAPEffectAsync();
			StartCoroutine(changeToStageAsync(iStage,iBoostIds));
			yield break;
		}
		// Check: AP > 0
		if(iStage.use_ap_type.Equals("0") || iHasReward) {
			StartCoroutine(changeToStageAsync(iStage,iBoostIds));
			yield break;
		}
		// When iWatchReward was set, the coroutine ends here without consuming AP or starting the
		// stage.
		if(!iWatchReward) {
			bool hasError = false;

			// The error callback sets the flag. On error the AP purchase panel opens and the boost
			// panel is shown again so the player can retry.
			yield return new UserDataCtrl().consumeAPAsync(() => { // レスポンスNGならエラーフラグON
				hasError = true;
			});
			// エラーフラグがtrueだったらAP購入パネルを開いて処理終了
			if(hasError) {
				Debug.Log(RichString.ColorString("has returned error!",Color.red));
				openBuyAPPanel();
				iPanel.setActive(true);
			}
			else {
				// APを1減らして演出を再生
				yield return iPanel.useAPEffectAsync();
				StartCoroutine(changeToStageAsync(iStage, iBoostIds));
			}
		}
	}

	private IEnumerator changeToStageAsync(MStageVEntity iStage, TUserItemBoostVEntity[] iBoostIDs) {
		// Popups are cleared and loading starts before anything else. The boost update is skipped
		// only for stage_no 9 of area_id 1.
		SceneCtrl.GetInstance()._sharedUI._popupCtrl.deleteList();
		SceneCtrl.GetInstance().startLoading();

		// ステージのゲームスタートで保持しているブーストアイテムを最新の数量に更新
		if(iStage.area_id != 1 || iStage.stage_no != 9)
		{
			yield return new SelectStageDataCtrl().updateSelectedBoostAsync(iBoostIDs.Select(arg => arg.item_cd).ToArray());
		}

		var userStages = new SelectStageDataCtrl().getUserStageList();

		//ステージ選択画面遷移フラグ
		StageInfo._isSelectClearedStage = (iStage.stage_id != userStages.Max(arg => arg.stage_id)) ? true : false;
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene ("Sc11Stage")._index);
	}

	/// <summary>
	/// Public entry point for the avatar button; opens the avatar selection popup.
	/// </summary>
	public void onClickBtnSelectAvatar() {
		openSelectAvatarPanel();
	}

	/// <summary>
	/// Builds a fresh web view popup for the URL each time, then opens it.
	/// </summary>
	public void onClickBtnToEventDetail(string iURL) {
		createWebViewPopup(iURL);
		m_WebViewPopup.open();
	}
	/// <summary>
	/// The URL and type are handed to the latest store popup's controller, with openStorePopup as
	/// its callback.
	/// </summary>
	private void finishWebViewAPI(String iUrl, int iWebType, bool iViewFlag) { m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, openStorePopup); }

	/// <summary>
	/// Builds a new store popup through OnStorePopup and then opens m_StorePopup.
	/// </summary>
	public void openStorePopup(){
		OnStorePopup();
		m_StorePopup.open();
	}
}
