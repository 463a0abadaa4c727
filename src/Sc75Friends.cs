/*
 * Drives the friends scene. It loads the popup and bar prefabs, fetches one of four lists
 * (friends, sent requests, received requests or search results) through FriendsDataCtrl, and
 * builds one bar per entry under that tab's content object. Each bar's buttons open a confirmation
 * popup, and confirming runs saveData. Its callback, requestApiFinishedCoroutine, shows a result
 * popup, clears the bars and reloads the same tab. m_SaveBoxContentObject and m_SaveType hold the
 * tab now on screen and are shared by createTab, deleteContent and changeTab. Tab toggles are
 * locked while a list loads and unlocked when createTab finishes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using BR;
using UnityEngine.Events;
using DeepCopy;

public class Sc75Friends : SceneBase
{
	/// <summary>
	/// Tab and list kinds. Each value is sent to FriendsDataCtrl and also used by createTab as the
	/// index into _contentsObjects.
	/// </summary>
	private enum GetApiType
	{
		LIST        = 0,
		APPLYING    = 1,
		UNAPPROVED  = 2,
		SEARCH      = 3,
	}

	private enum ModalType
	{
		RELEASE = 0,
		CANCELLATION = 1,
		UNAPPROVED = 2,
		APPLICATION = 3,
	}

	/// <summary>
	/// Update actions passed to saveAsyc and returned to requestApiFinishedCoroutine, where
	/// getDetails turns them into popup text. NONE has no case there and gets empty strings.
	/// </summary>
	private enum UpdateApiType
	{
		CANCELLATION	= 0,
		APPLICATION		= 1,
		APPROVAL		= 2,
		REJECTION		= 3,
		RELEASE			= 4,
		DIFFERENTIATE	= 5,
		NONE			= 6,
	}

	#region <SerializeField>
	/// <summary>
	/// One scroll content parent per GetApiType value, indexed by the tab number.
	/// </summary>
	[SerializeField]
	private GameObject[]	_contentsObjects;
	/// <summary>
	/// Tab toggles; enabledButton switches all of them together.
	/// </summary>
	[SerializeField]
	private Toggle[]		_tabButtonObjects;
	[SerializeField]
	private Button			_searchButton;				//	SEARCH
	[SerializeField]
	private Scrollbar[]		_contentsSliders;
	[SerializeField]
	private InputField		_textInputField;
	/// <summary>
	/// Empty-list labels: index 0 belongs to the sent-requests tab, index 1 to the
	/// received-requests tab.
	/// </summary>
	[SerializeField]
	private GameObject[]	_textNotFriends;
	/// <summary>
	/// Friend stamp count, always shown with a "×" prefix.
	/// </summary>
	[SerializeField]
	private Text			_textHaveFriendsStamp;
	#endregion

	/// <summary>
	/// Overwritten in onInitialize with the scene's shared popup controller.
	/// </summary>
	[SerializeField]
	private	PopupCtrl		_popupCtrl;

	//*************************
	//	Popup
	//*************************
	GameObject				m_PopupCommonDG;
	/// <summary>
	/// Detail prefab placed inside the confirmation popup.
	/// </summary>
	GameObject				m_SendFriendsDetail;

	/// <summary>
	/// At most one instance of each popup exists, because the create methods destroy the previous
	/// one before making a new one.
	/// </summary>
	CommonDGPopupCtrl		m_SendFriendsPopup;
	CommonDGPopupCtrl		m_ResultPopup;

	SendFriendslCtrl		m_SendFriendslCtrl;

	FriendsDataCtrl			m_FriendsDataCtrl;
	/// <summary>
	/// The player's own id. saveData uses it to refuse self-targeted updates, and createTab uses it
	/// to disable or skip bars for the player.
	/// </summary>
	int						m_UserId;					//	ID
	/// <summary>
	/// Tab now shown. It starts at 0 (LIST), which matches the tab onInitialize loads first.
	/// </summary>
	int						m_SaveType;

	//*************************
	//	Prefab
	//*************************
	GameObject				m_SaveBoxContentObject;

	//*************************
	//	Prefab
	//*************************
	GameObject m_ResPopup;
	/// <summary>
	/// Bar prefab, instantiated once per list entry.
	/// </summary>
	GameObject m_ResBar;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override IEnumerator onTerminate()
	{
		return base.onTerminate();
	}

	protected override IEnumerator onInitialize()
	{
		//	ID
		UserDataCtrl user = new UserDataCtrl();
		m_UserId = user.getUser().user_id;
        _textHaveFriendsStamp.text = "×" + user.getUser().friend_stamp_num;

        //	CtrlBase
        m_FriendsDataCtrl = FriendsDataCtrl.Instance;

		//	PopupCtrl
		SceneCtrl scene_ctrl = SceneCtrl.GetInstance ();
		// Every popup built here is passed to this shared controller's setParent.
		_popupCtrl	= scene_ctrl._sharedUI._popupCtrl;

		// The three prefabs load one after another and must all be in place before readData
		// reaches createTab.
		ResourceRequest request_popup_commond_dg = Resources.LoadAsync<GameObject>(ResourcePath.popup._commonDG);
		yield return request_popup_commond_dg;

		ResourceRequest request_friends_detail = Resources.LoadAsync<GameObject>(ResourcePath.friends._sendFriendsDetail);
		yield return request_friends_detail;

		//	Resources
		ResourceRequest resourceManagementSprite = Resources.LoadAsync<GameObject>(ResourcePath.friends._bar);
		yield return resourceManagementSprite;

		m_PopupCommonDG     = request_popup_commond_dg.asset as GameObject;
		m_SendFriendsDetail = request_friends_detail.asset as GameObject;

		//	Prefab
		m_ResBar = resourceManagementSprite.asset as GameObject;

		// Locks the tabs so the player cannot switch while the first list is loading.
		enabledButton (false);

		StartCoroutine (readData (0, string.Empty));
	}

	/// <summary>
	/// Waits for the matching FriendsDataCtrl load, then builds the tab from the cached list.
	/// iFriendUserName is the search term; the other tabs pass an empty string.
	/// postApiFinishedCoroutine is the load callback.
	/// </summary>
	private IEnumerator readData(int iTabType, string iFriendUserName)
	{
		switch (iTabType)
		{
            case (int)GetApiType.LIST:
                yield return (m_FriendsDataCtrl.loadAsyncList(m_UserId, iFriendUserName, (int)GetApiType.LIST, postApiFinishedCoroutine));
                break;
            case (int)GetApiType.APPLYING:
                yield return (m_FriendsDataCtrl.loadAsyncRequest(m_UserId, iFriendUserName, (int)GetApiType.APPLYING, postApiFinishedCoroutine));
                break;
            case (int)GetApiType.UNAPPROVED:
                yield return (m_FriendsDataCtrl.loadAsyncPending(m_UserId, iFriendUserName, (int)GetApiType.UNAPPROVED, postApiFinishedCoroutine));
                break;
            case (int)GetApiType.SEARCH:
                yield return (m_FriendsDataCtrl.LoadAsyncSearch(m_UserId, iFriendUserName, (int)GetApiType.SEARCH, postApiFinishedCoroutine));
                break;
		}

		createTab (iTabType);
	}

	/// <summary>
	/// An update aimed at the player's own id is logged and dropped. The callback never runs, so no
	/// result popup or reload follows.
	/// </summary>
	private IEnumerator saveData(int iApiType, int iFriendUserId)
	{
		if (m_UserId == iFriendUserId) {
			Debug.LogError ("MySelf!!");
			yield break;
		}
		// When the save completes, requestApiFinishedCoroutine receives the return code, the tab
		// and the action.
		yield return( m_FriendsDataCtrl.saveAsyc( iApiType, m_UserId, iFriendUserId, requestApiFinishedCoroutine ) );
	}

	/// <summary>
	/// Records the tab as current. For each entry it copies the fields into a BaseCopy.Friends,
	/// instantiates a bar, shows the button group whose _buttonObjectList index equals the tab
	/// number (0–3), and attaches listeners.
	/// </summary>
	private void createTab(int iTabType)
	{
		//	DataTree
		BaseCopy.Friends lFriendList = new BaseCopy.Friends ();

		//	SaveContent
		m_SaveBoxContentObject = _contentsObjects[iTabType];
		m_SaveType = iTabType;

		// Each call captures its own lists argument, so every bar acts on the entry it was built
		// for even though lFriendList is reassigned on each pass.
		System.Action<Button, int, BaseCopy.Friends> lTapButton = (Button button, int apiType, BaseCopy.Friends lists) => {

			button.onClick.AddListener (() => {

				onClickBtnContent (apiType, lists);
			});
		};

		// The gift button goes straight to saveData with DIFFERENTIATE; no confirmation popup is
		// shown.
		System.Action<Button, int> lTapButtonNoArgument = (Button button, int iFriendUserId) => {

			button.onClick.AddListener (() => {			

				onClickBtnFriendDifferentiate(iFriendUserId);
			});
		};

        switch (iTabType)
		{
		case (int)GetApiType.LIST:

			List<TUserFriendListVEntity> lTUserFriendList = m_FriendsDataCtrl.getFriendsList();

			foreach (TUserFriendListVEntity lFriendsList in lTUserFriendList) {

				bool lFlag = false;

				//	DataTree
				lFriendList = BaseCopy.FriendListCopy (lFriendsList.user_id, 
					lFriendsList.friend_user_id, 
					lFriendsList.comment,
					lFriendsList.avatar_cd,
					lFriendsList.friend_user_name,
					lFriendsList.inquiry_id,
					lFriendsList.stage_no,
					lFriendsList.star_total_num,
					lFriendsList.push_life_type);

                //	Prefab
				GameObject lWithdrawalBarPrefab = createPrefab (m_SaveBoxContentObject, m_ResBar);
				FriendBarCtrl lBarCtl = lWithdrawalBarPrefab.gameObject.GetComponent<FriendBarCtrl> ();
				lBarCtl._buttonObjectList[0].gameObject.SetActive(true);

				// The player's own row keeps both buttons disabled and passes lFlag as true to
				// createContentDetails.
				if (m_UserId == lFriendList.friend_user_id) {
					lFlag = true;
					lBarCtl._buttonCancellation.interactable = false;
					lBarCtl._buttonDifferentiate.interactable = false;
				} else {
					lTapButton( lBarCtl._buttonCancellation , (int)UpdateApiType.RELEASE, lFriendList);
					lTapButtonNoArgument( lBarCtl._buttonDifferentiate , lFriendList.friend_user_id);
				}

				lBarCtl.createContentDetails (lWithdrawalBarPrefab, lFriendList, iTabType, lFlag);
			}
			break;
		case (int)GetApiType.APPLYING:

			//	Data
			List<TUserRequestListVEntity> lTUserRequestList = m_FriendsDataCtrl.getFriendsRequestList();

			if(lTUserRequestList != null)
			{
				foreach (var lRequestBar in lTUserRequestList)
				{
					// The empty label is hidden on the first entry; a null list shows it instead.
					if (_textNotFriends [0].gameObject.activeSelf) {
						_textNotFriends [0].gameObject.SetActive (false);
					}

					//	DataTree
					lFriendList = BaseCopy.FriendListCopy (0, 
						lRequestBar.friend_user_id,
						lRequestBar.comment,
						lRequestBar.avatar_cd,
						lRequestBar.friend_user_name,
						lRequestBar.inquiry_id,
						lRequestBar.stage_no,
						lRequestBar.star_total_num,
						lRequestBar.push_life_type);

					//	Prefab
					GameObject lRequestPrefab = createPrefab (m_SaveBoxContentObject, m_ResBar);
					FriendBarCtrl lBarCtl = lRequestPrefab.gameObject.GetComponent<FriendBarCtrl> ();
					lBarCtl._buttonObjectList[1].gameObject.SetActive(true);

					lTapButton( lBarCtl._buttonWithdrawal , (int)UpdateApiType.CANCELLATION, lFriendList);

					//	Prefab
					lBarCtl.createContentDetails (lRequestPrefab, lFriendList, iTabType, false);
				}
			}
			else
			{
				_textNotFriends [0].gameObject.SetActive (true);
			}

			break;
		case (int)GetApiType.UNAPPROVED:

			//	Data
			List<TUserPendingListVEntity> lTUserPendingList = m_FriendsDataCtrl.getFriendsPendingList();

			if(lTUserPendingList != null)
			{
				foreach (var lPendingBar in lTUserPendingList)
				{
					if (_textNotFriends [1].gameObject.activeSelf) {
						_textNotFriends [1].gameObject.SetActive (false);
					}

					//	DataTree
					lFriendList = BaseCopy.FriendListCopy (0, 
						lPendingBar.friend_user_id,
						lPendingBar.comment,
						lPendingBar.avatar_cd,
						lPendingBar.friend_user_name,
						lPendingBar.inquiry_id,
						lPendingBar.stage_no,
						lPendingBar.star_total_num,
						lPendingBar.push_life_type);
					
					//	Prefab
					GameObject lPendingBarPrefab = createPrefab (m_SaveBoxContentObject, m_ResBar);
					FriendBarCtrl lBarCtl = lPendingBarPrefab.gameObject.GetComponent<FriendBarCtrl> ();
					lBarCtl._buttonObjectList[2].gameObject.SetActive(true);

					// Received requests get both rejection and approval, and each goes through the
					// confirmation popup.
					lTapButton( lBarCtl._buttonRejection, (int)UpdateApiType.REJECTION , lFriendList);
					lTapButton( lBarCtl._buttonApproval, (int)UpdateApiType.APPROVAL , lFriendList);

					//	Prefab
					lBarCtl.createContentDetails (lPendingBarPrefab, lFriendList, iTabType, false);
				}
			}
			else
			{
				_textNotFriends [1].gameObject.SetActive (true);
			}
			break;
		case (int)GetApiType.SEARCH:

			//	Data
			List<TUserFriendSearchVEntity> lTSearchFriendList = m_FriendsDataCtrl.getFriendsSearchList();

			if(lTSearchFriendList != null)
			{
				foreach (var lSaerchBar in lTSearchFriendList)
				{
					//	DataTree
					lFriendList = BaseCopy.FriendListCopy (0, 
						lSaerchBar.friend_user_id, 
						lSaerchBar.comment,
						lSaerchBar.avatar_cd,
						lSaerchBar.friend_user_name,
						lSaerchBar.inquiry_id,
						lSaerchBar.stage_no,
						lSaerchBar.star_total_num,
						string.Empty);
					
					// The player's own record is skipped, so no bar offers to befriend the player.
					if (m_UserId != lFriendList.friend_user_id) {
						//	Prefab
						GameObject lSaerchBarPrefab = createPrefab (m_SaveBoxContentObject, m_ResBar);
						FriendBarCtrl lBarCtl = lSaerchBarPrefab.gameObject.GetComponent<FriendBarCtrl> ();
						lBarCtl._buttonObjectList[3].gameObject.SetActive(true);

						lTapButton( lBarCtl._buttonApplication , (int)UpdateApiType.APPLICATION , lFriendList);

						//	Prefab
						lBarCtl.createContentDetails (lSaerchBarPrefab, lFriendList, iTabType, false);
					}
				}
			}
			// Re-enables the search button that onClickBtnFriendSerch disabled, including when the
			// result list is null.
			_searchButton.interactable = true;
			break;

		default:
			break;
		}

		// Unlocks the tabs that were locked before the load.
		enabledButton(true);
	}

	/// <summary>
	/// After SetParent, resets local position and scale so the instance sits at the parent's origin
	/// at unit scale, whatever transform the prefab was saved with.
	/// </summary>
	public GameObject createPrefab(GameObject iParentObject , GameObject iPrefabObject)
	{
		GameObject lInstantiate = Instantiate (iPrefabObject) as GameObject;
		lInstantiate.gameObject.transform.SetParent (iParentObject.transform);

		lInstantiate.gameObject.transform.localPosition = Vector3.zero;

		lInstantiate.gameObject.transform.localScale = Vector3.one;

		return lInstantiate;
	}

	/// <summary>
	/// Builds, but does not open, the confirmation popup for one entry; onClickBtnContent opens it.
	/// OK calls onClickBtnModal with the entry's friend_user_id, while cancel and reject only close
	/// the popup.
	/// </summary>
	private void createSendFriendsPopup(int iApiType, BaseCopy.Friends iList)
	{
		if (m_SendFriendsPopup != null) {
			Destroy (m_SendFriendsPopup.gameObject);
		}

		m_SendFriendsPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl> ();
		m_SendFriendsPopup.name = "SendFriendsDetailParent";

		//	Prefab
		m_SendFriendsPopup.setPrefab(m_SendFriendsDetail);

		// Detailstring
		string lDetailTitle;

		GameObject lGameObjectPrefab = m_SendFriendsPopup.getPrefab ();

		m_SendFriendslCtrl = lGameObjectPrefab.GetComponent<SendFriendslCtrl> ();
		// setDetails sets up the detail view for the action and returns the popup title through
		// lDetailTitle.
		m_SendFriendslCtrl.setDetails (iApiType , out lDetailTitle);


		//	Popup
		_popupCtrl.setParent (m_SendFriendsPopup.transform);

		m_SendFriendsPopup.setTitle( lDetailTitle);

		m_SendFriendsPopup.setPanel(new Vector2(-160f, 800f));
		m_SendFriendsPopup.setMessage(new Vector2(0, 50f), new Vector2(-20, -220));

		m_SendFriendsPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.Little);

		m_SendFriendsPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_SendFriendsPopup.setMessageType (CommonDGPopupCtrl.MessageType.Simple); 

		m_SendFriendsPopup.setMessageArea (false);

		m_SendFriendsPopup.setMessageTxt (false);

		m_SendFriendsPopup.setCansel (true);
		m_SendFriendsPopup.setOnCanselEvent(delegate {
			m_SendFriendsPopup.close();
		});
		m_SendFriendsPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Double);
		m_SendFriendsPopup.setAcceptButtonText ("OK", false);
		m_SendFriendsPopup.setOnAcceptEvent(delegate {
			onClickBtnModal(iApiType, iList.friend_user_id);
		});
		m_SendFriendsPopup.setRejectButtonText ("キャンセル", false);
		m_SendFriendsPopup.setOnRejectEvent( delegate {
			m_SendFriendsPopup.close();
		});

		// The entry's details are filled in last, after the popup layout is set.
		m_SendFriendslCtrl.initializeSetting (iList);
	}

	/// <summary>
	/// Shows the outcome of an update. iAlreadyFlag selects the "already done" wording and is true
	/// whenever the server return code is non-zero.
	/// </summary>
	private void createFriendsResultPopup(int iApiType , bool iAlreadyFlag)
	{
		if (m_ResultPopup != null) {
			Destroy (m_ResultPopup.gameObject);
		}

		string lResultTitle,lResultEnclosureMessage;
		getDetails (iApiType , iAlreadyFlag, out lResultTitle, out lResultEnclosureMessage);

		m_ResultPopup = Instantiate (m_PopupCommonDG).GetComponent<CommonDGPopupCtrl> ();
		m_ResultPopup.name = "FriendsResultDetail";

		m_ResultPopup.setPrefabType(CommonDGPopupCtrl.PrefabType.Little);

		//	Popup
		_popupCtrl.setParent(m_ResultPopup.transform);	

		m_ResultPopup.setPanel(new Vector2(-160f, 800f));
		m_ResultPopup.setMessage(new Vector2(0, 30f), new Vector2(-80, -320));
		m_ResultPopup.setCansel (true);
		m_ResultPopup.setTitle (lResultTitle);
		m_ResultPopup.setMessage (lResultEnclosureMessage);

		m_ResultPopup.setPrefabType (CommonDGPopupCtrl.PrefabType.None);
		m_ResultPopup.setButtonType (CommonDGPopupCtrl.ButtonType.Single);
		m_ResultPopup.setMessageType (CommonDGPopupCtrl.MessageType.Simple); 
		m_ResultPopup.setMessageArea (true);
		m_ResultPopup.setMessageTxt (true);
		m_ResultPopup.open ();

		m_ResultPopup.setCansel (true);
		m_ResultPopup.setOnCanselEvent(delegate {
			m_ResultPopup.close();
		});
		m_ResultPopup.setOKButtonText ("OK", false);
		m_ResultPopup.setOnOKEvent(delegate {
			m_ResultPopup.close();
		});
	}

	/// <summary>
	/// Maps an update action to a title and a message. Each case has two wordings chosen by
	/// iAlreadyFlag, and any unknown value gets empty strings.
	/// </summary>
	private void getDetails(int iApiType , bool iAlreadyFlag, out string iTitle, out string aDescription)
	{
		switch (iApiType) {
		case (int)UpdateApiType.CANCELLATION:
			iTitle = "申請取り下げ";
			if (iAlreadyFlag) {
				aDescription = "フレンド申請は取り下げ済みです。";
			} else {
				aDescription = "フレンド申請を取り下げました。";
			}
			break;
		case (int)UpdateApiType.APPLICATION:
			iTitle = "フレンド申請";
			if (iAlreadyFlag) {
				aDescription = "フレンド申請済みです。";
			} else {
				aDescription = "フレンド申請を行いました。";
			}
			break;
		case (int)UpdateApiType.APPROVAL:
			iTitle = "フレンド承認";
			if (iAlreadyFlag) {
				aDescription = "フレンドを承認済みです。";
			} else {
				aDescription = "フレンドを承認しました。";
			}
			break;
		case (int)UpdateApiType.REJECTION:
			iTitle = "フレンド拒否";
			if (iAlreadyFlag) {
				aDescription = "フレンド申請拒否済みです。";
			} else {
				aDescription = "フレンド申請を拒否しました。";
			}
			break;
		case (int)UpdateApiType.RELEASE:
			iTitle = "フレンド解除";
			if (iAlreadyFlag) {
				aDescription = "フレンド解除済みです。";
			} else {
				aDescription = "フレンドを解除しました。";
			}
			break;
		// A new gift reads the stamp count stored when the popup is built. For example, with
		// _unlockAreaFP at 10, a count of 10 gives the at-limit wording and 9 gives the "+1 stamp"
		// wording.
		case (int)UpdateApiType.DIFFERENTIATE:
            UserDataCtrl user = new UserDataCtrl();
            iTitle = "おすそ分け";
			if (iAlreadyFlag) {
				aDescription = "おすそ分け送信済みです。";
            } else if(user.getUser().friend_stamp_num >= AppDefine.instance._nums._unlockAreaFP){
                aDescription = "しょう油をおすそ分けしました。\nフレンドスタンプは所持上限に達しています。";
			} else {
				aDescription = "しょう油をおすそ分けしました。\nフレンドスタンプ×1 獲得！";
			}
			break;
		default:
			iTitle = string.Empty;
			aDescription = string.Empty;
			break;
		}
	}

	//	(api)
	public void postApiFinishedCoroutine(string iFriendStampNum , string iFriendStampMax)
	{
         _textHaveFriendsStamp.text = "×" + new UserDataCtrl().getUser().friend_stamp_num.ToString();
    }

	//	(api)
	public void requestApiFinishedCoroutine( int iReturnCd , int iTabType , int iApiType)
	{
		// Any non-zero return code is shown with the "already done" message.
		if (iReturnCd != 0) {
			createFriendsResultPopup( iApiType , true );
		} else {
			createFriendsResultPopup (iApiType , false);
		}


		// Clears the current bars. For search, only the input field is emptied, so the results
		// stay blank until a new search.
		deleteContent ();

		//	SEARCH
		if (iTabType != (int)GetApiType.SEARCH) {
			enabledButton (false);
			StartCoroutine (readData (iTabType , string.Empty));
		//	SEARCH
		} else {
			_textInputField.text = string.Empty;
		}

		// A gift can change the stamp count, so the label is redrawn.
		if (iApiType == (int)UpdateApiType.DIFFERENTIATE) {
            _textHaveFriendsStamp.text = "×" + new UserDataCtrl().getUser().friend_stamp_num.ToString();
        }
	}

	/// <summary>
	/// Destroys every bar under the current content object and forgets it. A second call before
	/// createTab sets a new object does nothing, and the destroyed bars vanish at the end of the
	/// frame.
	/// </summary>
	private void deleteContent()
	{
		if(m_SaveBoxContentObject != null)
		{
			foreach(Transform bar in m_SaveBoxContentObject.transform)
			{
				Destroy(bar.gameObject);
			}

			m_SaveBoxContentObject = null;
		}
	}

	public void changeTab(int iTabType)
	{

		// Clicking the tab already shown does nothing.
		if (m_SaveType == iTabType) {
			return;
		}

		//	SEARCH
		if (iTabType == (int)GetApiType.SEARCH) {

			// The search tab only clears the bars and becomes current, waiting for
			// onClickBtnFriendSerch. The other tabs lock the toggles, clear the bars and reload.
			AppCtrl.sendAnalyticsLog("CATEGORY","ACTION",string.Empty);

			deleteContent ();

			m_SaveType = iTabType;
		} else {

			AppCtrl.sendAnalyticsLog("CATEGORY","ACTION",string.Empty);

			enabledButton (false);

			deleteContent ();

			StartCoroutine (readData (iTabType , string.Empty));
		}
	}

	//	InputField
	public void changeValueInputField()
	{
		// The search button is enabled only while the field holds text.
		if (_textInputField.text == string.Empty) {
			_searchButton.interactable = false;
		} else {
			_searchButton.interactable = true;
		}
	}

	public void enabledButton(bool iEnabelFlag)
	{
		foreach (Toggle lEnabelFlag in _tabButtonObjects) {
			lEnabelFlag.interactable = iEnabelFlag;
		}
	}

	public void onClickBtnFriendDifferentiate(int iFriendUserId)
	{
		StartCoroutine (saveData((int)UpdateApiType.DIFFERENTIATE , iFriendUserId)	);
	}

	//	FriendSerch
	public void onClickBtnFriendSerch()
	{
		// Stays disabled until createTab re-enables it, which stops repeated searches while one is
		// loading.
		_searchButton.interactable = false;

		deleteContent ();

		StartCoroutine (readData ((int)GetApiType.SEARCH , _textInputField.text));
	}

	private void onClickBtnContent( int iApiType , BaseCopy.Friends iList)
	{
		// The popup is rebuilt on every tap, so it always carries this entry's data.
		createSendFriendsPopup (iApiType , iList);
		m_SendFriendsPopup.open();
	}

	private void onClickBtnModal( int iApiType , int iFriendUserId)
	{
		StartCoroutine (saveData( iApiType , iFriendUserId));
	}

	public void onClickBtnToUserHome()
	{
		AppSceneManager sceneCtrl = SingletonMonoBehaviour<AppSceneManager>.GetInstance();
		sceneCtrl.changeScene( BuildScenes.instance.getBuildScene("Sc62UserHome")._index);
	}

	void OnDestroy()
	{
		// Destroys every child of the shared popup controller's transform when this scene object
		// is destroyed.
		foreach (Transform objT in _popupCtrl.transform)
		{
			Destroy(objT.gameObject);
		}
	}
	//EOF
}
