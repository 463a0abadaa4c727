/*
 * Drives a mission screen with four tabs (Avatar, Score, Play, Other). onInitialize fetches the
 * mission list through UserMissionDataCtrl, attaches and loads a UserMissionCtrl on _dataObject,
 * and loads the popup and detail prefabs. It then sets each tab's new-flag, hooks up the toggles
 * and shows the Avatar tab. Each toggle handler refreshes that tab's flag, activates its entry
 * object and starts its load coroutine. setMissionData saves a mission under the current tab and
 * passes that tab's handler as the callback, so the tab is rebuilt afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Sc07Mission : SceneBase {

	// EntryType
	[Space]
	public EntryType m_entryType;	// 現在のEntryType
	private GameObject m_ResPopup;		// Prefabをロードする
	private GameObject m_ResMSDetail;		// Prefabをロードする

	private CommonDGPopupCtrl m_MNDetailPopup;
	private MNDetailCtrl m_MNDetailCtrl;
	/// <summary>
	/// Looked up from the SceneCtrl singleton on every access rather than cached.
	/// </summary>
	private PopupCtrl m_popupCtrl { get{ return BR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl; } }

	[Header("UserMissionCtrl")]
	public GameObject _dataObject;
	private UserMissionCtrl m_userMissionCtrl;				// MissionのResourceをロードする
	private UserMissionDataCtrl m_userMissionDataCtrl;

	// Avatar
	[Header("Avatar")]
	public Transform m_MNARparent;
	public Toggle    m_MNARToggle;
	public GameObject m_MNARNewFlg;
	// Score
	[Header("Score")]
	private List<TUserScoreMissionVEntity> m_MNSEDataList;
	/// <summary>
	/// Buttons built for the Score tab; received through setScoreList and destroyed by clearData.
	/// </summary>
	private List<GameObject> m_MNSEButtonPool;
	public Transform m_MNSEparent;
	public Toggle    m_MNSEToggle;
	public GameObject m_MNSENewFlg;
	// Play
	[Header("Play")]
	private List<TUserPlayMissionVEntity> m_MNPYDataList;
	private List<GameObject> m_MNPYButtonPool;
	public Transform m_MNPYparent;
	public Toggle    m_MNPYToggle;
	public GameObject m_MNPYNewFlg;
	// Other
	[Header("Other")]
	private List<TUserOtherMissionVEntity> m_MNORDataList;
	private List<GameObject> m_MNORButtonPool;
	public Transform m_MNORparent;
	public Toggle    m_MNORToggle;
	public GameObject m_MNORNewFlg;

	[Header("Scrollerbar")]
	[SerializeField] private Transform m_scrollerbar;

	// Debug
	[Header("Debug")]
	public GameObject _dataEdit;

	/// <summary>
	/// Indexed by (int)EntryType, so slot order must follow the enum: 0 Avatar, 1 Score, 2 Play, 3
	/// Other.
	/// </summary>
	public GameObject[] m_entryObject = new GameObject[4];

	//! エントリータイプ
	public enum EntryType{		
		Avatar,		//!< アバター
		Score,		//!< スコア
		Play,		//!< プレイ
		Other		//!< その他
	}

	protected override void Awake(){
		base.Awake();
	}

	protected override void Start(){
		base.Start();
	}

	/// <summary>
	/// コンテンツの初期化処理を担当するコルーチン
	/// </summary>
	protected override IEnumerator onInitialize() {
		// The mission list must be fetched before setMissionNewBtn reads each category's
		// releasable state below.
		m_userMissionDataCtrl = UserMissionDataCtrl.Instance;
		yield return m_userMissionDataCtrl.getMissionList();

		yield return StartCoroutine(loadMissionDataAsync());
		// createMSDetailPopup instantiates both loaded prefabs, so a detail popup depends on these
		// loads having finished.
		var request = Resources.LoadAsync<GameObject>( ResourcePath.popup._commonDG );
		yield return request;
		m_ResPopup = request.asset as GameObject;

		request = Resources.LoadAsync<GameObject>( ResourcePath.mission._mnDetail );
		yield return request;
		m_ResMSDetail = request.asset as GameObject;

		//NewFlgセット
		for (int i = 1; i < 5; i++) {
			setMissionNewBtn (i);
		}

		// Listeners are added only after loading because every handler uses m_userMissionCtrl.
		m_MNARToggle.onValueChanged.AddListener (onClickBtnToAvatar);
		m_MNSEToggle.onValueChanged.AddListener (onClickBtnToScore);
		m_MNPYToggle.onValueChanged.AddListener (onClickBtnToPlay);
		m_MNORToggle.onValueChanged.AddListener (onClickBtnToOther);

		// 初期表示はAvatar
		onClickBtnToAvatar (true);
	}

	protected override IEnumerator onTerminate() {

		return base.onTerminate();
	}


	private void setEntryType(EntryType iEntryType){
		m_entryType = iEntryType;
	}

	void deletePopup(){
		m_popupCtrl.deleteList();
	}

	//! 全てのGameObjectを非表示にして、
	//! エントリータイプと一致するGameObjectだけ表示する
	private void setGameObject(EntryType _entry, bool ibool){

		// All four objects are hidden first, then only the one matching _entry is set to ibool.
		// For example, Score with true activates index 1 only, and passing false leaves all four
		// hidden.
		setEntryType (_entry);
		var val = System.Enum.GetValues(typeof(EntryType));

		for(int i = 0; i < val.Length; i++){
			m_entryObject [i].SetActive (false);
		}

		foreach (EntryType item in val) {
			if (_entry == item) {
				m_entryObject [(int)item].SetActive (ibool);
			}
		}
	}

	/// <summary>
	/// The component is added and loaded only on the first call; later calls just wait one frame.
	/// </summary>
	private IEnumerator loadMissionDataAsync(){
		// m_userMissionCtrlがNullの場合
		if( m_userMissionCtrl == null ){
			// m_userMissionCtrlにAddCompoentする
			m_userMissionCtrl = _dataObject.AddComponent<UserMissionCtrl>();
			// UserMissionのResourceを呼ぶ
			yield return m_userMissionCtrl.loadResource ();
		}
		yield return null;
	}

	//! 新規達成があればNewFlgを表示
	private void setMissionNewBtn(int iCount){
		// Numbers outside 1 to 4 change no flag.
		switch (iCount) {
		case 1:
			m_MNARNewFlg.SetActive (m_userMissionDataCtrl.getMissionReleasable (1));
			break;
		case 2:
			m_MNSENewFlg.SetActive (m_userMissionDataCtrl.getMissionReleasable (2));
			break;
		case 3:
			m_MNPYNewFlg.SetActive (m_userMissionDataCtrl.getMissionReleasable (3));
			break;
		case 4:
			m_MNORNewFlg.SetActive (m_userMissionDataCtrl.getMissionReleasable (4));
			break;
		}
	}
		
	//! ミッション詳細のPopup生成
	private void createMSDetailPopup(string iName,string iCount,string iCD, Sprite iSprite){

		// Only one detail popup exists at a time: any earlier one is destroyed before a new one is
		// instantiated.
		if( m_MNDetailPopup != null ) GameObject.Destroy( m_MNDetailPopup.gameObject );

		m_MNDetailPopup = GameObject.Instantiate( m_ResPopup ).GetComponent<CommonDGPopupCtrl>();
		m_MNDetailPopup.name = "MSDetailPopup";
		m_MNDetailPopup.setPrefab (m_ResMSDetail);
		var item = m_MNDetailPopup.getPrefab ();
		m_MNDetailCtrl = item.GetComponent<MNDetailCtrl> ();

		// 「AVT」で始まっていたら
		if(iCD.StartsWith("AVT")){
			m_MNDetailCtrl.setMissionType(MNDetailCtrl.MissionType.Avatar);
		}else{
			m_MNDetailCtrl.setMissionType(MNDetailCtrl.MissionType.Item);
		}
		// A mission code starting with "AVT" is treated as Avatar and anything else as Item. This
		// type then picks the panel height (1210 vs 850) and whether setAvatar or setItem fills
		// the content.
		MNDetailCtrl.MissionType _missionType = m_MNDetailCtrl._missionType;

		m_popupCtrl.setParent( m_MNDetailPopup.transform );

		if (_missionType == MNDetailCtrl.MissionType.Avatar) {
			m_MNDetailPopup.setPanel (new Vector2 (-160, 1210));
		} else {
			m_MNDetailPopup.setPanel (new Vector2 (-160, 850));
		}
		m_MNDetailPopup.setMessage (new Vector2 (0, 50),new Vector2 (-80, -230));
		m_MNDetailPopup.setTitle("ミッション達成");

		m_MNDetailPopup.setPrefabType ( CommonDGPopupCtrl.PrefabType.Little );
		m_MNDetailPopup.setMessageType( PopupBase.MessageType.Simple);
		m_MNDetailPopup.setButtonType ( CommonDGPopupCtrl.ButtonType.Single );
		m_MNDetailPopup.setCansel (false);
		m_MNDetailPopup.setMessageTxt (false);

		m_MNDetailPopup.open();

		if (_missionType == MNDetailCtrl.MissionType.Avatar) {
			m_MNDetailCtrl.setAvatar (iName, iCount, iSprite);
		} else {
			m_MNDetailCtrl.setItem (iName, iCount, iSprite);
		}
		m_MNDetailCtrl.open();

		// OK only closes the popup; the instance stays referenced until the next
		// createMSDetailPopup destroys it.
		m_MNDetailPopup.setOnOKEvent(() => {
			m_MNDetailPopup.close();
		});

		// Okボタンの表示変更
		m_MNDetailPopup.setOKButtonText("OK", false );
	}

	/// <summary>
	/// Avatar data is cleared inside UserMissionCtrl. For the other tabs the data list is emptied
	/// and set to null and its buttons are destroyed. That field stays null until the matching
	/// set…List call supplies a new list.
	/// </summary>
	public void setMissionData(string iMissionCD){
		switch (m_entryType) {
		case EntryType.Avatar:
			m_userMissionCtrl.clearUAMNData ();
			StartCoroutine(m_userMissionDataCtrl.saveAsyc (1,iMissionCD,onClickBtnToAvatar));
			break;
		case EntryType.Score:
			// Requires setScoreList to have supplied a list first, since Clear is called on the
			// field directly.
			m_MNSEDataList.Clear ();
			m_MNSEDataList = null;
			clearData (m_MNSEButtonPool);
			StartCoroutine(m_userMissionDataCtrl.saveAsyc (2,iMissionCD,onClickBtnToScore));
			break;
		case EntryType.Play:
			m_MNPYDataList.Clear ();
			m_MNPYDataList = null;
			clearData (m_MNPYButtonPool);
			StartCoroutine(m_userMissionDataCtrl.saveAsyc (3,iMissionCD,onClickBtnToPlay));
			break;
		case EntryType.Other:
			m_MNORDataList.Clear ();
			m_MNORDataList = null;
			clearData (m_MNORButtonPool);
			StartCoroutine(m_userMissionDataCtrl.saveAsyc (4,iMissionCD,onClickBtnToOther));
			break;
		}
	}

	/// <summary>
	/// Destroys every pooled object and then empties the list in place, so any other holder of the
	/// same list instance also sees it empty.
	/// </summary>
	void clearData(List<GameObject> iMNButtonPool){
		for (int i = 0; i < iMNButtonPool.Count; i++) {
			Destroy (iMNButtonPool[i].gameObject);
		}
		iMNButtonPool.Clear ();
	}

	public Transform getScrollerbar(){
		return m_scrollerbar;
	}

	public Transform getAvatarparent(){
		return m_MNARparent;
	}

	/// <summary>
	/// Stores the caller's list references, not copies, so later changes on either side are shared.
	/// </summary>
	public void setScoreList(List<TUserScoreMissionVEntity> iMNSEDataList,List<GameObject>iMNSEButtonPool){
		m_MNSEDataList = iMNSEDataList;
		m_MNSEButtonPool = iMNSEButtonPool;
	}
	public void setPlayList(List<TUserPlayMissionVEntity> iMNPYDataList,List<GameObject>iMNPYButtonPool){
		m_MNPYDataList = iMNPYDataList;
		m_MNPYButtonPool = iMNPYButtonPool;	
	}
	public void setOtherList(List<TUserOtherMissionVEntity> iMNORDataList,List<GameObject>iMNORButtonPool){
		m_MNORDataList = iMNORDataList;
		m_MNORButtonPool = iMNORButtonPool;
	}



	/// <summary>
	/// Mission_MNDetailPopup_Eventリスナ
	/// </summary>
	public void onClickBtnToMNDetailPopup(string iName,string iCount,string iCD,Sprite iSprite) {
		createMSDetailPopup (iName,iCount,iCD,iSprite);
	}
	/// <summary>
	/// MNAR Toggle EventListener
	/// </summary>
	public void onClickBtnToAvatar(bool iIsOn){

		// onValueChanged also fires with false when a toggle turns off; that call is ignored so
		// only the newly selected tab does work.
		if (iIsOn == false) {
			return;
		}

		AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

		// With two or more touches the tab switch and load are skipped, although the analytics log
		// has already been sent.
		if (Input.touchCount <= 1) {

			// 新規ミッション表示管理
			setMissionNewBtn (1);

			setGameObject (EntryType.Avatar,true);
			// Unlike the other tabs, the Avatar load takes no list, pool or parent arguments.
			StartCoroutine (m_userMissionCtrl.loadAvatar ());
		}
	}
	/// <summary>
	/// MNSE Toggle EventListener
	/// </summary>
	public void onClickBtnToScore(bool iIsOn){

		if (iIsOn == false) {
			return;
		}

		AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

		if (Input.touchCount <= 1) {

			// 新規ミッション表示管理
			setMissionNewBtn (2);

			setGameObject (EntryType.Score,true);
			// Passes whatever list and pool are held now; right after setMissionData this is a
			// null list and an emptied pool.
			StartCoroutine (m_userMissionCtrl.loadScore (m_MNSEDataList, m_MNSEButtonPool,m_MNSEparent));
		}
	}
	/// <summary>
	/// MNPY Toggle EventListener
	/// </summary>
	public void onClickBtnToPlay(bool iIsOn){

		if (iIsOn == false) {
			return;
		}

		AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

		if (Input.touchCount <= 1) {

			// 新規ミッション表示管理
			setMissionNewBtn (3);

			setGameObject (EntryType.Play,true);
			StartCoroutine (m_userMissionCtrl.loadPlay (m_MNPYDataList, m_MNPYButtonPool,m_MNPYparent));
		}
	}
	/// <summary>
	/// MNOR Toggle EventListener
	/// </summary>
	public void onClickBtnToOther(bool iIsOn){
		
		if (iIsOn == false) {
			return;
		}

		AppCtrl.sendAnalyticsLog ("CATEGORY", "ACTION", string.Empty);

		if (Input.touchCount <= 1) {

			// 新規ミッション表示管理
			setMissionNewBtn (4);

			setGameObject (EntryType.Other,true);
			StartCoroutine (m_userMissionCtrl.loadOther (m_MNORDataList, m_MNORButtonPool,m_MNORparent));
		}
	}

}
