/*
 * Builds the home screen's row of four chest slots from data fetched through TreasureChestDataCtrl
 * and keeps it current. onInitialize loads the prefabs, starts the fetch and plays a one-time
 * tutorial. The fetch callback stores the unlock pricing and calls setContent, which lays out each
 * chest by state and wires its button. Buttons go through unlockTreasureBox to saveAsync with an
 * API type: 0 to start, 1 to pay gold to skip, 2 to open. The save callback always refetches and
 * rebuilds. The unlocking chest's remaining minutes live in m_TotalTime, which a per-minute
 * countdown lowers until the row is rebuilt with that chest shown as ready.
 */
using BR;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using AssetBundles;
using BR.SoundManagement;

public class TreasureChestCtrl : TimeCtrl
{
	/// <summary>
	/// プレファブ用
	/// </summary>
	GameObject m_PopupCommonDG;
	/// <summary>
	/// Template for the time-saving and reward popups. It is loaded from the same resource path as
	/// m_PopupCommonDG, which backs the store popup.
	/// </summary>
	GameObject m_ResPopup;
	GameObject m_TimeSavingDetail;
	GameObject m_TreasureChestOpenDetail;
	GameObject m_StoreDetail;
	/// <summary>
	/// The chest-view prefabs are added to m_ChestObjects in onInitialize, and setContent picks
	/// among them by index, so their order there matters.
	/// </summary>
	GameObject m_ChestLock;
	GameObject m_ChestReleasing;
	GameObject m_ChestOpen;
	GameObject m_ChestNull;

	/// <summary>
	/// プレファブ呼び出し用
	/// </summary>
	CommonDGPopupCtrl m_TimeSavingContentPopup;
	CommonDGPopupCtrl m_GetTreasureChestContentPopup;
	CommonDGPopupCtrl m_StorePopup;
	TimeSavingDetailCtrl m_TimeSavingDetailCtrl;
	TreasureChestOpenDetailCtrl m_TreasureChestOpenDetailCtrl;

	PopupCtrl m_popupCtrl;
	StorePopupCtrl m_StorePopupCtrl;
	TreasureChestDataCtrl m_TreasureChestDataCtrl;

	/// <summary>
	/// 初期化用
	/// </summary>
	int m_UserId;
	/// <summary>
	/// Paid plus free money, reread from the user record before each fetch and before a skip is
	/// priced.
	/// </summary>
	int m_UserMoney;
	const string LANG = "Japanese";
	/// <summary>
	/// Minutes left on the unlocking chest. setTimer sets it and each changeTimeGoldPoint tick
	/// lowers it by one.
	/// </summary>
	int m_TotalTime = 0;
	/// <summary>
	/// Server-sent pricing. The skip cost is (m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney in
	/// integer arithmetic: 125 minutes left with 60 and 10 gives 125/60 = 2, plus 1, times 10 = 30.
	/// m_UnlockTime must be nonzero before a countdown runs, or the division throws.
	/// </summary>
	int m_UnlockTime = 0;
	int m_UnlockUseMoney = 0;
	/// <summary>
	/// True from when the time-saving popup is built until its Open button is pressed. While true,
	/// each tick also updates the popup's timer and gold texts.
	/// </summary>
	bool m_TreasureChestOpen = false;
	/// <summary>
	/// Timer and price texts of the unlocking chest view. setContent points them at the last
	/// unlocking chest it lays out.
	/// </summary>
	Text m_TextTimer;
	Text m_TextButton;
	/// <summary>
	/// Button of the ready chest. It is disabled on press so it stops taking clicks while the open
	/// animation plays.
	/// </summary>
	Button m_SaveButton;
	/// <summary>
	/// Handle of the latest countdown coroutine, started by setTimer or by a tick. It is stopped
	/// before a rebuild and before paying to skip.
	/// </summary>
	Coroutine m_CountTimeCoroutine;

	public Image _objectObtainableMark;

	/// <summary>
	/// Indexed by view number minus one: 0 lock, 1 releasing, 2 ready, 3 lock again for chests that
	/// can be started, 4 empty slot.
	/// </summary>
	List<GameObject> m_ChestObjects = new List<GameObject>();
	/// <summary>
	/// Instances currently in the row; deleteContent destroys them on every rebuild.
	/// </summary>
	List<GameObject> m_SaveChestObjects = new List<GameObject>();
	List<Coroutine> m_ChangeSpriteCoroutine = new List<Coroutine>();
	[SerializeField] GameObject[] _treasureChestObjects;
	[SerializeField] GameObject _objectChestParent;
	public delegate void HomeSetTimerCountCallback ();
	/// <summary>
	/// Invoked unconditionally from OnDisable, so it must be assigned before this component is
	/// disabled.
	/// </summary>
	public HomeSetTimerCountCallback callbacks;
	/// <summary>
	/// Set when the unlocking chest's time has run out, so the next setContent draws it as ready
	/// instead of releasing. It is cleared at the end of that layout pass.
	/// </summary>
	bool m_ChangeStatusFlag = false;
	/// <summary>
	/// Sixty, used both as minutes per hour for the time texts and as seconds per minute for the
	/// countdown delay.
	/// </summary>
	const int ONEHOUR = 60;

	/// <summary>
	/// Open animation instance. openTreasureAnimation creates it and the reward popup destroys it.
	/// </summary>
	GameObject TreasureAnimationBox;
	string m_TreasureType;
	/// <summary>
	/// Chest id and cost are kept across the open animation so closeAnimation can save after it
	/// ends.
	/// </summary>
	int m_SaveTreasureBoxId;
	int m_SaveUnlockUseMoney;

	/// <summary>
	/// Loads each prefab one after another, waiting on every request. It then starts the chest
	/// fetch without waiting for it, so the tutorial can play while data arrives. iBasePopUp
	/// becomes the parent for every popup this class creates.
	/// </summary>
	public IEnumerator onInitialize(PopupCtrl iBasePopUp)
	{
		m_popupCtrl = iBasePopUp;
		m_UserId = new UserDataCtrl().getUser().user_id;
		m_TreasureChestDataCtrl = TreasureChestDataCtrl.Instance;

		ResourceRequest popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return popupCommonDG;
		m_PopupCommonDG = popupCommonDG.asset as GameObject;

		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return popupCommonDG;
		m_ResPopup = popupCommonDG.asset as GameObject;

		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.home._timeSavingDetail);
		yield return popupCommonDG;
		m_TimeSavingDetail = popupCommonDG.asset as GameObject;

		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.home._chestOpenDetail);
		yield return popupCommonDG;
		m_TreasureChestOpenDetail = popupCommonDG.asset as GameObject;

		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.shop._storeDetail);
		yield return popupCommonDG;
		m_StoreDetail = popupCommonDG.asset as GameObject;

		//鍵がかかってるお宝
		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.home._lockChest);
		yield return popupCommonDG;
		m_ChestLock = popupCommonDG.asset as GameObject;

		//お宝がから
		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.home._nullChest);
		yield return popupCommonDG;
		m_ChestNull = popupCommonDG.asset as GameObject;

		//開けられるお宝
		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.home._openChest);
		yield return popupCommonDG;
		m_ChestOpen = popupCommonDG.asset as GameObject;

		//解除中のお宝（開けられるまで動的に行う)
		popupCommonDG = Resources.LoadAsync<GameObject>(ResourcePath.home._releasingChest);
		yield return popupCommonDG;
		m_ChestReleasing = popupCommonDG.asset as GameObject;

		// The fourth entry repeats m_ChestLock, so view 4 (a chest that can be started) shares the
		// lock prefab but gets different wiring in setContent.
		m_ChestObjects.Add(m_ChestLock);
		m_ChestObjects.Add(m_ChestReleasing);
		m_ChestObjects.Add(m_ChestOpen);
		m_ChestObjects.Add(m_ChestLock);
		m_ChestObjects.Add(m_ChestNull);

		StartCoroutine(loadTreasureChestData());

        // Plays the three tutorial steps in order once per device. The PlayerPrefs key is written
        // only after the last step, so leaving midway replays the tutorial next time.
        if (!PlayerPrefs.HasKey("TREASURE_TUTORIAL_HAS_COMPLETED"))
        {
            SceneCtrl.GetInstance()._tutorial.setActive(true);

            yield return SceneCtrl.GetInstance()._tutorial.playFreeTutorialAsync(
                "TT201", Vector2.zero, 1000f, "1", true, false, 0f, 0f
            );
            yield return SceneCtrl.GetInstance()._tutorial.playFreeTutorialAsync(
                "TT202", Vector2.zero, 1000f, "1", false, false, 0f, 0f
            );
            yield return SceneCtrl.GetInstance()._tutorial.playFreeTutorialAsync(
                "TT203", Vector2.zero, 1000f, "1", true, false, 0f, 0f
            );

            SceneCtrl.GetInstance()._tutorial.setActive(false);

            PlayerPrefs.SetString("TREASURE_TUTORIAL_HAS_COMPLETED", "TRUE");
        }
	}

	IEnumerator loadTreasureChestData()
	{
		// Refreshes the money total first. When loadAsync completes,
		// finishGetTreasureChestAPICallBack rebuilds the row.
		TUserVEntity aUser = new UserDataCtrl().getUser();
		m_UserMoney = aUser.money + aUser.money_free;
		yield return m_TreasureChestDataCtrl.loadAsync(m_UserId, LANG, true,
				finishGetTreasureChestAPICallBack);
	}

	IEnumerator saveData(int iTreasureBoxId, int iUnlockUseMoney, int iApiType)
	{
		yield return m_TreasureChestDataCtrl.saveAsync(m_UserId, LANG, iTreasureBoxId, iUnlockUseMoney, iApiType,
				finishSaveTreasureChestAPICallBack);
	}

	/// <summary>
	/// API type 2 (open) plays the animation first and defers saving to closeAnimation. Types 0 and
	/// 1 save at once.
	/// </summary>
	void unlockTreasureBox(int iTreasureBoxId, int iUnlockUseMoney, int iApiType)
	{
		if (iApiType == 2)
		{
			m_SaveButton.enabled = false;
			//アニメーションの終了タイミングでAPI取得したいので、IDとお金を持っておく
			m_SaveTreasureBoxId = iTreasureBoxId ;
			m_SaveUnlockUseMoney = iUnlockUseMoney ;
			StartCoroutine (openTreasureAnimation ());

		}
		else
		{
			StartCoroutine(saveData(iTreasureBoxId, iUnlockUseMoney, iApiType));
		}
	}

	/// <summary>
	/// 取得したデータをセットする
	/// </summary>
	public void setContent()
	{
		// Clears the row and stops the countdown before rebuilding, so repeated calls from the
		// fetch callback, a tick or a resume do not stack views or timers.
		deleteContent();

		if (m_CountTimeCoroutine != null)
			StopCoroutine(m_CountTimeCoroutine);

		const int CHEST_MAX = 4;
		int count = 0;
		bool iOpeningFlag = false;
		bool iLockingFlag = false;
		List<TUserTreasureBoxList> lUserTreasureList = m_TreasureChestDataCtrl.getTreasureBoxList();
		if (lUserTreasureList != null)
		{
			// The two flags pick one layout for the whole row. If a chest is unlocking (state 2),
			// the others show locked or ready. If none is unlocking but one is ready (state 3),
			// the rest show locked. With neither, every chest shows as startable. So a new unlock
			// can only be started when nothing is unlocking or waiting to be opened.
			iOpeningFlag = lUserTreasureList.Any(x => x.unlock_state_type == "2");
			iLockingFlag = lUserTreasureList.Any(x => x.unlock_state_type == "3");
			foreach (TUserTreasureBoxList item in lUserTreasureList)
			{
				int iNowObject = 0;
				if (iOpeningFlag)
				{
					switch (int.Parse(item.unlock_state_type))
					{
						case 1:
							iNowObject = 1;
							break;
						// When m_ChangeStatusFlag is set, the countdown has reached zero, so the
						// chest is drawn as ready before the server is refetched.
						case 2:
							if (!m_ChangeStatusFlag)
								iNowObject = 2;
							else
								iNowObject = 3;
							break;
						case 3:
							iNowObject = 3;
							break;
						default:
							break;
					}
				}
				else if (iLockingFlag)
				{
					if (int.Parse(item.unlock_state_type) == 3)
					{
						iNowObject = 3;
					}
					else
					{
						iNowObject = 1;
					}
				}
				else
				{
					iNowObject = 4;
				}
				// Views are parented under _objectChestParent in list order.
				GameObject ChestObject = createPrefab(_objectChestParent, m_ChestObjects[iNowObject - 1]);
				m_SaveChestObjects.Add(ChestObject);
				TreasureChestContentCtrl iChestContentCtrl = ChestObject.gameObject.GetComponent<TreasureChestContentCtrl>();

				switch (iNowObject)
				{
					//block
					case 1:
						// Lock time is in minutes: 120 shows 2時間, 90 shows 1時間30分 and 45 shows
						// 45分. The first branch also catches 0.
						if (item.lock_time % ONEHOUR == 0)
						{
							iChestContentCtrl._textLockWaitTime.text = item.lock_time / ONEHOUR + "時間";
						}
						else if (item.lock_time >= ONEHOUR)
						{
							iChestContentCtrl._textLockWaitTime.text = item.lock_time / ONEHOUR + "時間" + item.lock_time % ONEHOUR + "分";
						}
						else
						{
							iChestContentCtrl._textLockWaitTime.text = item.lock_time % ONEHOUR + "分";
						}
						iChestContentCtrl._imageLockIcon.gameObject.SetActive(true);
						// Locked chests get a dark red tint on their icon in addition to the lock
						// mark.
						iChestContentCtrl._imageTreasureIcon.color = new Color(0.25f,0.0f,0.0f);

						break;
					//Releasing
					case 2:
						// The click opens the time-saving popup for this chest in normal mode, not
						// shortage mode.
						System.Action<Button, TUserTreasureBoxList> btnAction = (button, iData) =>
						{
							button.onClick.AddListener(() =>
							{
								createTimeSavingPopup(iData, false);
							});
						};
						btnAction(iChestContentCtrl._buttonTreasure, item);

						m_TextTimer = iChestContentCtrl._textTimer;
						m_TextButton = iChestContentCtrl._textButton;

						// setTimer returns true when the start time plus the lock time has already
						// passed. The row is then rebuilt with the flag set. The return skips the
						// rest of this pass, including the empty-slot filler, which the inner call
						// runs itself.
						bool bRes =  setTimer(item.lock_time, item.open_start_at);
						if(bRes)
						{
							m_ChangeStatusFlag = true;
							setContent ();
							return;
						}
						break;
					//Open
					case 3:
						System.Action<Button, int, int, int> btnAction2 = (button, aTreasureBoxId, iUnlockUseMoney, iApiType) =>
						{
							button.onClick.AddListener(() =>
							{
								unlockTreasureBox(aTreasureBoxId, iUnlockUseMoney, iApiType);

							});
						};
						// Holds the treasure_cd and button of the last ready chest laid out.
						// openTreasureAnimation picks its animation from m_TreasureType.
						m_TreasureType  = item.treasure_cd ;
						m_SaveButton = iChestContentCtrl._buttonTreasure ;
						// Opening sends no cost and uses API type 2.
						btnAction2(iChestContentCtrl._buttonTreasure, item.treasure_box_id, 0, 2);
						break;
					//lockND
					case 4:
						System.Action<Button, int, int, int> btnAction3 = (button, aTreasureBoxId, iUnlockUseMoney, iApiType) =>
						{
							button.onClick.AddListener(() =>
							{
								unlockTreasureBox(aTreasureBoxId, iUnlockUseMoney, iApiType);

							});
						};
						// Startable chests send API type 0 with no cost.
						btnAction3(iChestContentCtrl._buttonTreasure, item.treasure_box_id, 0, 0);

						if (item.lock_time % ONEHOUR == 0)
						{
							iChestContentCtrl._textLockWaitTime.text = item.lock_time / ONEHOUR + "時間";
						}
						else if (item.lock_time >= ONEHOUR)
						{
							iChestContentCtrl._textLockWaitTime.text = item.lock_time / ONEHOUR + "時間" + item.lock_time % ONEHOUR + "分";
						}
						else
						{
							iChestContentCtrl._textLockWaitTime.text = item.lock_time % ONEHOUR + "分";
						}
						break;
					default:
						break;
				}

				// Icons load asynchronously. The coroutine is tracked so deleteContent can stop it
				// if the row is rebuilt before the sprite arrives.
				m_ChangeSpriteCoroutine.Add(StartCoroutine(createSprite(item.treasure_cd, iChestContentCtrl._imageTreasureIcon)));
				count++;
			}
			// Reached only when no nested rebuild returned early. It resets the flag so later
			// layouts show a running countdown again.
			m_ChangeStatusFlag = false;
		}

		//空のお宝コンテンツを作成
		for (int iCount = 0; iCount < CHEST_MAX - count; iCount++)
		{
			// Pads the row to four slots with empty views; with four or more chests the loop does
			// not run.
			GameObject ChestObject = createPrefab(_objectChestParent, m_ChestObjects[4]);
			m_SaveChestObjects.Add(ChestObject);
		}
	}

	/// <summary>
	/// 時間短縮プレファブ生成する
	/// </summary>
	public void createTimeSavingPopup(TUserTreasureBoxList iData, bool iMoneyShortage)
	{
		// Only one time-saving popup exists at a time. Reopening it, as in the switch to shortage
		// mode, destroys the previous one.
		if (m_TimeSavingContentPopup != null)
			Destroy(m_TimeSavingContentPopup.gameObject);

		const string TITLE = "時間短縮";

		m_TreasureChestOpen = true;
		m_TimeSavingContentPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_TimeSavingContentPopup.name = "TimeSavingPopup";
		m_TimeSavingContentPopup.setPrefab(m_TimeSavingDetail);
		GameObject includeObject = m_TimeSavingContentPopup.getPrefab();
		m_TimeSavingDetailCtrl = includeObject.GetComponent<TimeSavingDetailCtrl>();

		m_popupCtrl.setParent(m_TimeSavingContentPopup.transform);
		m_TimeSavingContentPopup.setTitle(TITLE);
		m_TimeSavingContentPopup.setPanel(new Vector2(-160f, 1200f));
		m_TimeSavingContentPopup.setMessage(new Vector2(0f, 50f), new Vector2(-80f, -290f));
		m_TimeSavingContentPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_TimeSavingContentPopup.setMessageType(PopupBase.MessageType.Simple);
		m_TimeSavingContentPopup.setMessageArea(false);
		m_TimeSavingContentPopup.setMessageTxt(false);
		m_TimeSavingContentPopup.setCansel(true);
		m_TimeSavingContentPopup.setOnCanselEvent(() =>
		{
			m_TimeSavingContentPopup.close();
		});

		//所持金不足かどうか
		if (iMoneyShortage)
		{
			// Shortage mode replaces Open with a button to the gold store and a cancel button.
			m_TimeSavingContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);
			m_TimeSavingContentPopup.setAcceptButtonText("ぐでたまゴールド購入", false);
			m_TimeSavingContentPopup.setOnAcceptEvent(() =>
			{
				OnStorePopup();
			});

			m_TimeSavingContentPopup.setRejectButtonText("キャンセル", false);
			m_TimeSavingContentPopup.setOnRejectEvent(() =>
			{
				m_TimeSavingContentPopup.close();
			});
		}
		else
		{
			m_TimeSavingContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
			m_TimeSavingContentPopup.setOKButtonText("オープン", false);
			// Open closes the popup and rechecks money in onClickBtnTimeSaving, which either pays
			// or reopens this popup in shortage mode.
			m_TimeSavingContentPopup.setOnOKEvent(() =>
			{
				m_TreasureChestOpen = false;
				m_TimeSavingContentPopup.close();
				onClickBtnTimeSaving(iData);
			});
		}
		//詳細部分のセット
		m_TimeSavingDetailCtrl.onInitialize(iData, m_TotalTime, Mathf.RoundToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString(), iMoneyShortage);

		m_TimeSavingContentPopup.open();
	}

	/// <summary>
	/// お宝獲得プレファブ生成する
	/// </summary>
	public void createTreasureChestOpenDetailPopup(List<TIncentiveItemVEntity> iDataList)
	{
		// Runs from finishSaveTreasureChestAPICallBack after an open, and destroys any leftover
		// reward popup first.
		if (m_GetTreasureChestContentPopup != null)
			Destroy(m_GetTreasureChestContentPopup.gameObject);

		const string TITLE = "獲得";

		m_GetTreasureChestContentPopup = Instantiate(m_ResPopup).GetComponent<CommonDGPopupCtrl>();
		m_GetTreasureChestContentPopup.name = "TreasureChestOpenPopup";
		m_GetTreasureChestContentPopup.setPrefab(m_TreasureChestOpenDetail);
		GameObject includeObject = m_GetTreasureChestContentPopup.getPrefab();
		m_TreasureChestOpenDetailCtrl = includeObject.GetComponent<TreasureChestOpenDetailCtrl>();
		m_popupCtrl.setParent(m_GetTreasureChestContentPopup.transform);

		m_GetTreasureChestContentPopup.setTitle(TITLE);
		m_GetTreasureChestContentPopup.setPanel(new Vector2(-160f, 1200f));
		m_GetTreasureChestContentPopup.setMessage(new Vector2(0f, 47.5f), new Vector2(-20f, -215f));
		m_GetTreasureChestContentPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
		m_GetTreasureChestContentPopup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
		m_GetTreasureChestContentPopup.setMessageType(PopupBase.MessageType.Simple);
		m_GetTreasureChestContentPopup.setMessageArea(false);
		m_GetTreasureChestContentPopup.setMessageTxt(false);

		// Closing refetches chest data and rebuilds the row once more.
		m_GetTreasureChestContentPopup.setOnOKEvent(() =>
		{
			StartCoroutine(loadTreasureChestData());
			m_GetTreasureChestContentPopup.close();

		});

		m_GetTreasureChestContentPopup.setOKButtonText("閉じる", false);

		//詳細部分のセット
		m_TreasureChestOpenDetailCtrl.onInitialize(iDataList);

		// TreasureAnimationBox exists here because this runs only after the open animation has
		// finished. It is removed just before the rewards show.
		Destroy(TreasureAnimationBox.gameObject);
		m_GetTreasureChestContentPopup.open();
		SoundManager.GetInstance().playSE(ResourcePath.audio._se._getResultReward);
	}

    /// <summary>
    /// ストアのポップアップを開く
    /// </summary>
    public void OnStorePopup()
	{
		//振りわけの生成
		if (m_StorePopup == null)
		{
			// Built once and reused; later calls only reopen it.
			string str = "ぐでたまゴールド購入";
			m_StorePopup = Instantiate(m_PopupCommonDG).GetComponent<CommonDGPopupCtrl>();
			m_StorePopup.name = "StoreDetail";
			m_StorePopup.setPrefab(m_StoreDetail);
			GameObject includeObject = m_StorePopup.getPrefab();
			m_StorePopupCtrl = includeObject.GetComponent<StorePopupCtrl>();

			//生成、設定
			m_StorePopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);
			m_popupCtrl.setParent(m_StorePopup.transform);
			m_StorePopup.setTitle(str);
			m_StorePopup.setPanel(new Vector2(-160f, 1400f));
			
            m_StorePopup.setMessage(new Vector2(0f, 30f), new Vector2(-80f, -320f));
			m_StorePopup.setMessageTxt(false);
			m_StorePopup.setCansel(true);
			m_StorePopup.setOnCanselEvent(() =>
			{
				m_StorePopup.close();
			});

			//ボタンの数
			m_StorePopup.setButtonType(CommonDGPopupCtrl.ButtonType.Double);

			//URL1
			m_StorePopup.setAcceptButtonText("特定商取引法に基づく表記", true);
			m_StorePopup.setOnAcceptEvent(() =>
			{
				SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
				// Turns on the click wall before loading the web view. getUrl indexes 0 and 1 are
				// the two legal notices. finishWebViewAPI passes openStorePopup to the web view
				// popup so the store can be shown again.
				StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_UserId, WebViewDataCtrl.Instance.getUrl(0), 0, false, finishWebViewAPI));

				m_StorePopup.close();
			});
			// The reject button opens a page here, so its sound effect is set to the OK sound.
			m_StorePopup._btnReject.gameObject.GetComponent<PlaySoundEffectEvent>()._seName = ResourcePath.audio._se._buttonOK;


			//URL2
			m_StorePopup.setRejectButtonText("資金決済法に基づく表記", true);
			m_StorePopup.setOnRejectEvent(() =>
			{
				SceneCtrl.GetInstance()._sharedUI._objectClickWall.SetActive(true);
				StartCoroutine(WebViewDataCtrl.Instance.loadAsyc(m_UserId, WebViewDataCtrl.Instance.getUrl(1), 1, false, finishWebViewAPI));

				m_StorePopup.close();
			});
		}

		m_StorePopup.open();

		m_StorePopupCtrl.open();
		m_StorePopupCtrl.gameObject.GetComponent<StorePopupCtrl>().enabled = false;
	}

	/// <summary>
	/// 時間をセットする
	/// </summary>
	bool setTimer(int iLockTime,string iOpenStartAt)
	{
		// Returns true when the lock has already expired, leaving texts and timers untouched.
		// Otherwise it fills the timer and price texts, starts the countdown and returns false.
		int iPastTime = 0;
		bool bRetun = true;
		// open_start_at is parsed with the device culture and compared with local device time.
		// Elapsed minutes are truncated, so 65 min 20 s counts as 65.
		System.DateTime dtOpenStart = System.DateTime.Parse(iOpenStartAt);
		System.DateTime dtDateNow = System.DateTime.Now;
		System.TimeSpan result = dtDateNow - dtOpenStart;
		iPastTime = (int)result.TotalMinutes;
		// Example: lock_time 180 with 65 elapsed minutes gives 115, shown as 1時間55分.
		m_TotalTime = iLockTime - iPastTime;

		if(m_TotalTime <= 0)
			return bRetun ;

		//時間タイマーセット
		if (m_TotalTime % ONEHOUR == 0)
		{
			m_TextTimer.text = (m_TotalTime / ONEHOUR) + "時間";
		}
		else if (m_TotalTime >= ONEHOUR)
		{
			m_TextTimer.text = m_TotalTime / ONEHOUR + "時間" + m_TotalTime % ONEHOUR + "分";
		}
		else
		{
			m_TextTimer.text = m_TotalTime % ONEHOUR + "分";
		}

		//金額のセット
		m_TextButton.text = Mathf.RoundToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString();

		// The first tick waits out the rest of the current minute: with 20 seconds past the
		// minute, the value passed is 60 - 20 = 40. Later ticks pass 60.
		m_CountTimeCoroutine = StartCoroutine(timeCount(ONEHOUR - System.Convert.ToInt32(result.Seconds), changeTimeGoldPoint));

		return false;
	}

	/// <summary>
	/// 時間と金額のエンドを同時に行う
	/// </summary>
	void changeTimeGoldPoint(int iType)
	{
		// Each call is one elapsed minute. At zero it turns on the obtainable mark, rebuilds the
		// row with the chest shown as ready, and schedules no further tick.
		m_TotalTime--;

		if (m_TotalTime == 0)
		{
			//お宝コンテンツを再度読み込む
			m_ChangeStatusFlag = true;
			_objectObtainableMark.enabled = true;
			setContent();
			return;
		}

		//時間タイマーセット
		if (m_TotalTime % ONEHOUR == 0)
		{
			m_TextTimer.text = m_TotalTime / ONEHOUR + "時間";
			// Popup texts are mirrored only while m_TreasureChestOpen is set.
			if(m_TreasureChestOpen)
				m_TimeSavingDetailCtrl._textTimer.text = m_TotalTime / ONEHOUR + "時間";
		}
		else if (m_TotalTime >= ONEHOUR)
		{
			m_TextTimer.text = m_TotalTime / ONEHOUR + "時間" + m_TotalTime % ONEHOUR + "分";
			if(m_TreasureChestOpen)
				m_TimeSavingDetailCtrl._textTimer.text = m_TotalTime / ONEHOUR + "時間" + m_TotalTime % ONEHOUR + "分";
		}
		else
		{
			m_TextTimer.text = m_TotalTime % ONEHOUR + "分";
			if(m_TreasureChestOpen)
				m_TimeSavingDetailCtrl._textTimer.text = m_TotalTime % ONEHOUR + "分";
		}

		//金額のセット
		m_TextButton.text = Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString();
		// The price drops one step each time m_TotalTime falls below a multiple of m_UnlockTime:
		// with 60 and 10, going from 120 to 119 minutes takes it from 30 to 20.
		if(m_TreasureChestOpen)
			m_TimeSavingDetailCtrl._textNecessaryGold.text = Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney).ToString();

		// Each tick schedules the next one with the full 60.
		m_CountTimeCoroutine = StartCoroutine(timeCount(ONEHOUR, changeTimeGoldPoint));
	}

	/// <summary>
	/// お宝アイコンをセットする
	/// </summary>
	IEnumerator createSprite(string iTreasureCd, Image iImageTreasureIcon)
	{
		// Loads the icon named by treasure_cd from the treasure box images folder and assigns it
		// when ready.
		ResourceRequest loader = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.treasureBoxes.TreasureBoxesImagesRoot, iTreasureCd));
		yield return loader;
		iImageTreasureIcon.sprite = (Sprite)loader.asset;
	}

	/// <summary>
	/// プレファブを生成する
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="iParentObject">I parent object.</param>
	/// <param name="iPrefabObject">I prefab object.</param>
	public GameObject createPrefab(GameObject iParentObject, GameObject iPrefabObject)
	{
		// Resets local position and scale after parenting so the view keeps its prefab size inside
		// the row.
		GameObject obj = Instantiate(iPrefabObject);
		obj.gameObject.transform.SetParent(iParentObject.transform);
		obj.gameObject.transform.localPosition = Vector3.zero;
		obj.gameObject.transform.localScale = Vector3.one;

		return obj;
	}

	/// <summary>
	/// コンテンツを削除する
	/// </summary>
	void deleteContent()
	{
		// Sprite coroutines are stopped only when views existed, since every tracked coroutine
		// belongs to a view.
		if (m_SaveButton != null)
			m_SaveButton = null;

		if (m_SaveChestObjects.Count != 0)
		{
			foreach (GameObject item in m_SaveChestObjects)
			{
				Destroy(item.gameObject);
			}
			m_SaveChestObjects.Clear();

			if (m_ChangeSpriteCoroutine != null)
			{
				foreach (Coroutine c in m_ChangeSpriteCoroutine)
				{
					StopCoroutine(c);
				}
				m_ChangeSpriteCoroutine.Clear();
			}
		}
	}

	/// <summary>
	/// Stores the unlock pricing before setContent so setTimer's price text uses the fresh values.
	/// ireturn_cd and iSvCurrentTime are not used.
	/// </summary>
	void finishGetTreasureChestAPICallBack(string ireturn_cd,string iSvCurrentTime, int iUnlockTime, int iUnlockUseMoney)
	{
		m_UnlockTime = iUnlockTime;
		m_UnlockUseMoney = iUnlockUseMoney;

		setContent();
	}

	void finishSaveTreasureChestAPICallBack(int iApiType, int iReturnCd)
	{
		// A non-zero return code is logged; after an open the row is refetched with no rewards
		// popup, while after a paid skip the refetch and the follow-up still run.
		if(iReturnCd != 0)
		{
			Debug.LogError("API:Error:ReturnCd not 0");
			if (iApiType == 2)
			{
				if (TreasureAnimationBox != null)
					Destroy(TreasureAnimationBox);
				StartCoroutine(loadTreasureChestData());
				return;
			}
		}
		StartCoroutine(loadTreasureChestData());
		LoaclPushCtrl.Instance.checkTreasure(new UserDataCtrl().getUser());

		// After an open, the obtainable mark is cleared and the rewards popup is built. After a
		// paid skip the chest is ready, so the mark is turned on.
		if (iApiType == 2)//開ける
		{
			//お宝獲得ポップアップ作成
			_objectObtainableMark.enabled = false;
			List<TIncentiveItemVEntity> iDataList = m_TreasureChestDataCtrl.getIncentiveItemList();
			createTreasureChestOpenDetailPopup(iDataList);
		}
		else if (iApiType == 1)//時間短縮
		{
			_objectObtainableMark.enabled = true;
		}
	}

	void finishWebViewAPI(string iUrl,int iWebType, bool iViewFlag)
	{
		m_StorePopupCtrl.createWebViewPopup(iUrl, iWebType, new UnityEngine.Events.UnityAction(openStorePopup));
	}

	/// <summary>
	/// Reopens the store, building it first if needed.
	/// </summary>
	public void openStorePopup()
	{
		OnStorePopup();
		m_StorePopup.open();
	}

	/// <summary>
	/// Loads the open animation chosen by m_TreasureType from asset bundles, places it under this
	/// object's grandparent and hooks its end to finishTreasureAnimation. Each clip gets an event
	/// at its last frame that calls OnFinishAnimationTrigger with the clip's name.
	/// </summary>
	IEnumerator openTreasureAnimation()
	{
		//ロード
        AssetBundleLoadAssetOperation request = null;
		switch (m_TreasureType)
		{
			case "TB001":
                request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.home._openTreasureBoxBronze);
				break;
			case "TB002":
                request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.home._openTreasureBoxSilver);
				break;
			case "TB003":
                request = AssetBundleManager.LoadAssetAsync<GameObject>(ResourcePath.home._openTreasureBoxGold);
				break;
		}
        yield return request;

        GameObject iObject = request.GetAsset<GameObject>();

		TreasureAnimationBox = Instantiate(iObject);
		TreasureAnimationBox.name = "TreasureChestOpenAnimation";
		TreasureAnimationBox.gameObject.transform.SetParent (gameObject.transform.parent.parent,false);
		TreasureAnimationBox.gameObject.transform.localScale = Vector3.one ;

        //終了のイベント関数
		FinishAnimationCtrl finishAnimationCntl = TreasureAnimationBox.GetComponent<FinishAnimationCtrl>();
		finishAnimationCntl.onAnimationFinish += new UnityEngine.Events.UnityAction(finishTreasureAnimation);

		//アニメーションイベントの仕込み
		RuntimeAnimatorController animCtrl = TreasureAnimationBox.GetComponent<Animator>().runtimeAnimatorController;
		foreach (var clip in animCtrl.animationClips)
		{
			AnimationEvent evt = new AnimationEvent();
			evt.functionName = "OnFinishAnimationTrigger";
			evt.stringParameter = clip.name;
			evt.time = clip.length;
			clip.AddEvent(evt);
		}
	}

	void finishTreasureAnimation()
	{
		StartCoroutine(closeAnimation ());
	}

	/// <summary>
	/// Waits one second after the animation ends, then saves the open with type 2, using the id and
	/// cost kept by unlockTreasureBox.
	/// </summary>
	IEnumerator closeAnimation()
	{
		yield return new WaitForSeconds (1.0f);
		StartCoroutine(saveData(m_SaveTreasureBoxId, m_SaveUnlockUseMoney, 2));
	}

	/// <summary>
	/// 時間短縮ボタンを押下
	/// </summary>
	void onClickBtnTimeSaving(TUserTreasureBoxList iData)
	{
		// Money is reread so gold just bought in the store counts. Paying stops the countdown
		// before saving with API type 1 and the current cost.
		TUserVEntity aUser = new UserDataCtrl().getUser();
		m_UserMoney = aUser.money + aUser.money_free;

		// Same price formula as the timer text: 30 gold with 125 minutes left and pricing of 60
		// and 10.
		if (m_UserMoney >= Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney))
		{
			if (m_CountTimeCoroutine != null)
				StopCoroutine(m_CountTimeCoroutine);

			unlockTreasureBox(iData.treasure_box_id, Mathf.CeilToInt((m_TotalTime / m_UnlockTime + 1) * m_UnlockUseMoney), 1);
		}
		else
		{
			//所持金不足
			createTimeSavingPopup(iData, true);
		}
	}

	void OnDisable ()
	{
		callbacks ();
		// Open time-saving and reward popups are destroyed when this screen is disabled.
		if (m_TimeSavingContentPopup != null)
			Destroy(m_TimeSavingContentPopup.gameObject);

		if (m_GetTreasureChestContentPopup != null)
			Destroy(m_GetTreasureChestContentPopup.gameObject);
	}



	/// <summary>
	/// On resume the row is rebuilt, so setTimer recomputes the remaining minutes from
	/// open_start_at and the device clock after time spent paused.
	/// </summary>
	void OnApplicationPause(bool iPauseStatus)
	{
		if(!iPauseStatus)
			setContent();
	}

}
