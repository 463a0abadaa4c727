/*
 * Fills the mission screen's lists with one pooled button per mission, across four mission groups.
 * Awake finds the scene's Sc07Mission to get the scroller and the avatar list parent. loadResource
 * must run next, because it loads the button prefab and takes the shared mission data source
 * before building the avatar list. The avatar list keeps its data and pool in this component,
 * while the score, play and other lists take their pool and parent from the caller and return the
 * result through a Sc07Mission setter. Each build hides the earlier buttons, reuses inactive ones
 * through getFreeMNButton and attaches a tap handler only to missions whose receipt_flg is "1".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UserMissionCtrl : MonoBehaviour {

	// ================================================================ //
	// INSTANCE PARAM
	// ================================================================ //

	public enum EntryType { Avatar = 0, Score = 1, Play = 2, Other = 3 }

	/// <summary>
	/// Its name, such as "Score", is passed to each newly created button; the load methods set it
	/// before building.
	/// </summary>
	[Space]
	public EntryType m_entryType;

	/// <summary>
	/// Avatar mission data. Null means nothing is loaded, which makes loadAvatar fetch and build
	/// again.
	/// </summary>
	private List<TUserAvatarMissionVEntity> m_UAMNDataList;
	/// <summary>
	/// After a build this refers to the same list as m_MNButtonPool, so the next avatar build can
	/// reuse those buttons.
	/// </summary>
	private List<GameObject> m_UAMNButtonPool;
	private Transform m_UAMNParent;

	private GameObject m_ResMNButton;


	/// <summary>
	/// Collects the buttons of the build in progress; each build replaces it with a new list
	/// through ButtonData.
	/// </summary>
	[Header ("MissionData")]
	public List<GameObject> m_MNButtonPool;

	private Sc07Mission m_sc07Mission;
	private Transform m_parentScroller;
	private Transform m_parentTag;
	private Transform m_parentAvater;

	public UserMissionDataCtrl m_UserMissionDataCtrl;


	// ================================================================ //
	// CREATE INSTANCE
	// ================================================================ //
	void Awake () {
		// Expects a Sc07Mission to exist in the scene when this component wakes.
		m_sc07Mission = FindObjectOfType<Sc07Mission>();
		m_parentScroller = m_sc07Mission.getScrollerbar();
		m_UAMNParent = m_sc07Mission.getAvatarparent();
	}


	// ================================================================ //
	// RESOURCE LOAD
	// ================================================================ //
	public IEnumerator loadResource () {
		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.popupElement._mnButton);
		yield return request;
		// The prefab is stored here, so getFreeMNButton can only instantiate buttons after this
		// step.
		m_ResMNButton = request.asset as GameObject;

		m_UserMissionDataCtrl = UserMissionDataCtrl.Instance;

		yield return StartCoroutine (loadMissionList ());
	}


	// ================================================================ //
	// LOAD MISSION LIST
	// ================================================================ //
	public IEnumerator loadMissionList () {
		m_UAMNDataList = m_UserMissionDataCtrl.getMissionAvatar ();
		// A null or empty list only logs a warning and builds nothing.
		if(m_UAMNDataList == null || m_UAMNDataList.Count == 0) {
			Debug.LogWarning ("Has no UAMNDatas.");
			yield break;
		}
			
		yield return createMissionAvatarList ();
	}

	public void setEntryType (UserMissionCtrl.EntryType iEntryType) {
		m_entryType = iEntryType;
	}

	private void ButtonData () {
		m_MNButtonPool = new List<GameObject> ();
	}

	private void setButtonData () {
		m_UAMNButtonPool = m_MNButtonPool;
	}

	public void clearUAMNData () {
		// Nulling the list makes the next loadAvatar reload it; the buttons are destroyed rather
		// than hidden, so they are not reused.
		m_UAMNDataList.Clear ();
		m_UAMNDataList = null;
		for (int ii = 0; ii < m_UAMNButtonPool.Count; ii++) {
			Destroy (m_UAMNButtonPool [ii].gameObject);
		}
		m_UAMNButtonPool.Clear ();
	}


	// ================================================================ //
	// CREATE Avater
	// ================================================================ //

	private IEnumerator createMissionAvatarList () {
		// Hiding every old button marks it as free, so getFreeMNButton can hand it back during
		// this build.
		if (m_UAMNButtonPool != null) {
			for (int ii = 0; ii < m_UAMNButtonPool.Count; ii++) {
				m_UAMNButtonPool [ii].SetActive (false);
			}
		}

		ButtonData ();

		for (int ii = 0; ii < m_UAMNDataList.Count; ii++) {
			GameObject instance = getFreeMNButton (m_entryType.ToString (), m_UAMNButtonPool, m_UAMNParent);
			instance.SetActive (true);
			MNButtonCtrl buttonCtrl = instance.GetComponent<MNButtonCtrl> ();

			// Waits on the button's setup before wiring its tap, so the buttons are filled one at
			// a time.
			yield return buttonCtrl.setMissionList (m_UAMNDataList [ii].mission_title,
				m_UAMNDataList [ii].mission_text,
				m_UAMNDataList [ii].mission_num,
				m_UAMNDataList [ii].user_num,
				m_UAMNDataList [ii].receipt_flg,
				m_UAMNDataList [ii].incentive_cd,
				m_UAMNDataList [ii].incentive_name,
				m_UAMNDataList [ii].incentive_num);

			// These values are copied to locals inside the loop so each tap handler keeps its own
			// mission's code rather than the loop index.
			string iMissionflg = m_UAMNDataList [ii].receipt_flg;
			string iMissionCD = m_UAMNDataList [ii].mission_cd;
			string iIncentiveCD = m_UAMNDataList [ii].incentive_cd;

			// Only missions with receipt_flg "1" become tappable. A tap first records the mission
			// code in Sc07Mission, then opens the coin detail popup when the incentive code is
			// "COIN" and the general detail popup otherwise.
			if (iMissionflg == "1") {
				if (iIncentiveCD == "COIN") {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailCoinPopup ();
					});
				} else {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailPopup ();
					});
				}
			}

			m_MNButtonPool.Add (instance);
		}

		// Example: after three missions are built, the next avatar build hides those three and
		// reuses them before it creates a fourth.
		setButtonData ();
	}


	// ================================================================ //
	// CREATE Score
	// ================================================================ //

	private IEnumerator createMissionScoreList (List<TUserScoreMissionVEntity> iMNDataList, List<GameObject> iMNButtonPool, Transform iParent, UnityAction<List<TUserScoreMissionVEntity>, List<GameObject>> iCallBack) {
		// Follows the same steps as the avatar build but for score missions, using the caller's
		// pool and parent; at the end the callback receives the data and the newly filled pool.
		if (iMNButtonPool != null) {
			for (int ii = 0; ii < iMNButtonPool.Count; ii++) {
				iMNButtonPool [ii].SetActive (false);
			}
		}

		ButtonData ();

		for (int ii = 0; ii < iMNDataList.Count; ii++) {
			GameObject instance = getFreeMNButton (m_entryType.ToString (), iMNButtonPool, iParent);
			instance.SetActive (true);
			MNButtonCtrl buttonCtrl = instance.GetComponent<MNButtonCtrl> ();

			yield return buttonCtrl.setMissionList (iMNDataList [ii].mission_title,
				iMNDataList [ii].mission_text,
				iMNDataList [ii].mission_num,
				iMNDataList [ii].user_num,
				iMNDataList [ii].receipt_flg,
				iMNDataList [ii].incentive_cd,
				iMNDataList [ii].incentive_name,
				iMNDataList [ii].incentive_num);

			string iMissionflg = iMNDataList [ii].receipt_flg;
			string iMissionCD = iMNDataList [ii].mission_cd;
			string iIncentiveCD = iMNDataList [ii].incentive_cd;

			if (iMissionflg == "1") {
				if (iIncentiveCD == "COIN") {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailCoinPopup ();
					});
				} else {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailPopup ();
					});
				}
			}

			m_MNButtonPool.Add (instance);
		}
		// The pool passed to the callback is m_MNButtonPool, which holds only the buttons placed
		// during this build.
		iCallBack (iMNDataList, m_MNButtonPool);
	}


	// ================================================================ //
	// CREATE Play
	// ================================================================ //

	private IEnumerator createMissionPlayList (List<TUserPlayMissionVEntity> iMNDataList, List<GameObject> iMNButtonPool, Transform iParent, UnityAction<
		List<TUserPlayMissionVEntity>,
		List<GameObject>
	> iCallBack) {
		// The play-mission version of the score build, with the same reuse and tap rules.
		if (iMNButtonPool != null) {
			for (int ii = 0; ii < iMNButtonPool.Count; ii++) {
				iMNButtonPool [ii].SetActive (false);
			}
		}

		ButtonData ();

		for (int ii = 0; ii < iMNDataList.Count; ii++) {
			GameObject instance = getFreeMNButton (m_entryType.ToString (), iMNButtonPool, iParent);
			instance.SetActive (true);
			MNButtonCtrl buttonCtrl = instance.GetComponent<MNButtonCtrl> ();

			yield return buttonCtrl.setMissionList (iMNDataList [ii].mission_title,
				iMNDataList [ii].mission_text,
				iMNDataList [ii].mission_num,
				iMNDataList [ii].user_num,
				iMNDataList [ii].receipt_flg,
				iMNDataList [ii].incentive_cd,
				iMNDataList [ii].incentive_name,
				iMNDataList [ii].incentive_num);

			string iMissionflg = iMNDataList [ii].receipt_flg;
			string iMissionCD = iMNDataList [ii].mission_cd;
			string iIncentiveCD = iMNDataList [ii].incentive_cd;

			if (iMissionflg == "1") {
				if (iIncentiveCD == "COIN") {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailCoinPopup ();
					});
				} else {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailPopup ();
					});
				}
			}

			m_MNButtonPool.Add (instance);
		}
		iCallBack (iMNDataList, m_MNButtonPool);
	}


	// ================================================================ //
	// CREATE Other
	// ================================================================ //

	private IEnumerator createMissionOtherList (List<TUserOtherMissionVEntity> iMNDataList, List<GameObject> iMNButtonPool, Transform iParent, UnityAction<
		List<TUserOtherMissionVEntity>,
		List<GameObject>
	> iCallBack) {
		// The other-mission version of the score build, with the same reuse and tap rules.
		if (iMNButtonPool != null) {
			for (int ii = 0; ii < iMNButtonPool.Count; ii++) {
				iMNButtonPool [ii].SetActive (false);
			}
		}

		ButtonData ();

		for (int ii = 0; ii < iMNDataList.Count; ii++) {
			GameObject instance = getFreeMNButton (m_entryType.ToString (), iMNButtonPool, iParent);
			instance.SetActive (true);
			MNButtonCtrl buttonCtrl = instance.GetComponent<MNButtonCtrl> ();

			yield return buttonCtrl.setMissionList (iMNDataList [ii].mission_title,
				iMNDataList [ii].mission_text,
				iMNDataList [ii].mission_num,
				iMNDataList [ii].user_num,
				iMNDataList [ii].receipt_flg,
				iMNDataList [ii].incentive_cd,
				iMNDataList [ii].incentive_name,
				iMNDataList [ii].incentive_num);

			string iMissionflg = iMNDataList [ii].receipt_flg;
			string iMissionCD = iMNDataList [ii].mission_cd;
			string iIncentiveCD = iMNDataList [ii].incentive_cd;

			if (iMissionflg == "1") {
				if (iIncentiveCD == "COIN") {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailCoinPopup ();
					});
				} else {
					buttonCtrl.setOnTappedEvent (delegate (MNButtonCtrl button) {
						m_sc07Mission.setMissionData (iMissionCD);
						buttonCtrl.createMNDetailPopup ();
					});
				}
			}

			m_MNButtonPool.Add (instance);
		}
		iCallBack (iMNDataList, m_MNButtonPool);
	}


	/// <summary>
	/// Returns the first inactive button in the pool. Otherwise it instantiates the prefab, gives
	/// it the entry type, parents it and adds it to the pool. A null pool is replaced by an empty
	/// local list, so a new button is always created in that case.
	/// </summary>
	private GameObject getFreeMNButton (string iEntryType, List<GameObject> iMNButton, Transform iParentObject) {
		if (iMNButton == null) {
			iMNButton = new List<GameObject> ();
		}

		for (int ii = 0; ii < iMNButton.Count; ii++) {
			if (!iMNButton [ii].activeSelf) {
				return iMNButton [ii];
			}
		}

		GameObject instance = Instantiate<GameObject> (m_ResMNButton);
		MNButtonCtrl buttonCtrl = instance.GetComponent<MNButtonCtrl> ();
		buttonCtrl.setEntryType (iEntryType);
		instance.transform.SetParent (iParentObject, false);
		iMNButton.Add (instance);

		// The button is returned inactive, and callers activate it at once, which marks it as
		// taken so the next call does not return the same button.
		instance.SetActive (false);

		return instance;
	}


	/// <summary>
	/// Sets the scroller's local position to the given y, with x and z at zero; every tab load
	/// passes 0.
	/// </summary>
	private void setScrollerPosition (float iVector) {
		m_parentScroller.localPosition = new Vector3 (0, iVector, 0);
	}


	// ================================================================ //
	// MISSION TAB
	// ================================================================ //
	public IEnumerator loadAvatar () {
		// The scroll position resets on every call, but the list is rebuilt only when no avatar
		// data is held.
		setScrollerPosition (0);
		if (m_UAMNDataList == null) {
			setEntryType (EntryType.Avatar);
			yield return StartCoroutine (loadMissionList ());
		}
	}


	/// <summary>
	/// A non-null list means the caller already has this tab loaded, so nothing is rebuilt.
	/// Otherwise the data is fetched, and an empty result stops with a warning.
	/// </summary>
	public IEnumerator loadScore (List<TUserScoreMissionVEntity> iMNSEDataList, List<GameObject> iMNSEButtonPool, Transform iMNSEParent) {
		setScrollerPosition (0);
		if (iMNSEDataList == null) {
			iMNSEDataList = m_UserMissionDataCtrl.getMissionScore ();
			if (iMNSEDataList == null || iMNSEDataList.Count == 0) {
				Debug.LogWarning ("Has no ScoreDatas");
				yield break;
			}
			setEntryType (EntryType.Score);
			yield return createMissionScoreList (iMNSEDataList, iMNSEButtonPool, iMNSEParent, m_sc07Mission.setScoreList);
		}
	}


	/// <summary>
	/// Follows the same flow as loadScore for play missions and ends in Sc07Mission.setPlayList.
	/// </summary>
	public IEnumerator loadPlay (List<TUserPlayMissionVEntity> iMNPYDataList, List<GameObject> iMNPYButtonPool, Transform iMNPYParent) {
		setScrollerPosition (0);
		if (iMNPYDataList == null) {
			iMNPYDataList = m_UserMissionDataCtrl.getMissionPlay ();
			if (iMNPYDataList == null || iMNPYDataList.Count == 0) {
				Debug.LogWarning ("Has no PlayDatas");
				yield break;
			}
			setEntryType (EntryType.Play);
			yield return createMissionPlayList (iMNPYDataList, iMNPYButtonPool, iMNPYParent, m_sc07Mission.setPlayList);
		}
	}


	/// <summary>
	/// Follows the same flow as loadScore for other missions and ends in Sc07Mission.setOtherList.
	/// </summary>
	public IEnumerator loadOther (List<TUserOtherMissionVEntity> iMNORDataList, List<GameObject> iMNORButtonPool, Transform iMNORParent) {
		setScrollerPosition (0);
		if (iMNORDataList == null) {
			iMNORDataList = m_UserMissionDataCtrl.getMissionOther ();
			if (iMNORDataList == null || iMNORDataList.Count == 0) {
				Debug.LogWarning ("Has no OtherDatas");
				yield break;
			}
			setEntryType (EntryType.Other);
			yield return createMissionOtherList (iMNORDataList, iMNORButtonPool, iMNORParent, m_sc07Mission.setOtherList);
		}
	}
		
}
