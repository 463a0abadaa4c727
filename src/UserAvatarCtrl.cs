/*
 * Builds the collection screen's list of avatar buttons from UserAvatarDataCtrl data and reuses
 * pooled inactive button and tag objects. loadResource must run first: it loads the button and tag
 * prefabs, fetches the avatar list and the detail list, and numbers both. loadID and
 * loadAvaterData then pick a tab, filter both lists by the same rule, and call createAvaterList.
 * That method inserts a tag header whenever the grouping value changes, copies ids from the detail
 * list with the shared m_Count cursor, and sets each button's tap action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UserAvatarCtrl : MonoBehaviour {
	public enum EntryType{
		ID = 0,
		Recipe = 1,
		Skill = 2,
        Event = 3
	}
	[Space()]
	public EntryType m_entryType;

	// データリスト
	[SerializeField] private List<TUserAvatarListVEntity> m_UADataList = null;
	[SerializeField] private List<GameObject> m_UAButtonPool = null;
	private List<GameObject> m_UAEntryPool = null;
	// リソース
	private GameObject m_ResUAButton = null;
	private GameObject m_ResUAEntry = null;

	// Local scene components
	private Sc20Collections m_sc20Collections = null;
	private Transform m_parentScroller = null;
	private Transform m_parentTag = null;
	private Transform m_parentAvater = null;

	public UserAvatarDataCtrl m_UserAvatarDataCtrl;

	/// <summary>
	/// m_UADetailData serves the ID tab; m_UADetailDataList holds the detail list filtered for the
	/// current tab, and setAvatarID chooses between them by tab name.
	/// </summary>
	[Header("AvatarDetailData")]
	[SerializeField]
	private List<TUserAvatarListVEntity> m_UADetailData;
	[SerializeField]
	private List<TUserAvatarListVEntity> m_UADetailDataList;
	/// <summary>
	/// Cursor into the detail list used by setAvatarID; it only moves forward and is reset to 0 by
	/// clearAvater at the start of each createAvaterList.
	/// </summary>
	private int m_Count = 0; //視認性向上用

	[Header("Count")]
	private int m_AvaterNum = 0;
	private int m_AvaterMax = 0;
	
	void Awake() {

		// シーンコンポーネント
		m_sc20Collections = GameObject.FindObjectOfType<Sc20Collections>();
		m_parentScroller = m_sc20Collections.getScrollerbar();
		m_parentTag = m_sc20Collections.getIDparent();
	}

	public IEnumerator loadResource() {

        // Both prefabs must be loaded before createAvaterList runs, because the pool getters
        // instantiate them when no inactive object is free.
        var request = Resources.LoadAsync<GameObject>( ResourcePath.popupElement._userAvatarButton );
        yield return request;
        m_ResUAButton = request.asset as GameObject;

        request = Resources.LoadAsync<GameObject>( ResourcePath.collections._tagAR );
        yield return request;
        m_ResUAEntry = request.asset as GameObject;

        // Instance
        m_UserAvatarDataCtrl = UserAvatarDataCtrl.Instance;
        // リストを取得
        m_UADataList = m_UserAvatarDataCtrl.getMyCollectionsList();
        // サーバから取得した詳細リストを取得
        m_UADetailData = m_UserAvatarDataCtrl.getMyCollectionDetailList();

        // リストにIDを付与
        yield return setID( m_UADataList );
        yield return setID( m_UADetailData );
    }

    private IEnumerator loadAvaterList() {

		m_UADataList = m_UserAvatarDataCtrl.getMyCollectionsList();
		m_UADetailData = m_UserAvatarDataCtrl.getMyCollectionDetailList();
		// Both lists are renumbered 0..Count-1 before building, so the ids setAvatarID copies are
		// positions in the detail list.
		yield return StartCoroutine( setID( m_UADataList ) );
		yield return StartCoroutine( setID( m_UADetailData ) );

		if( m_UADataList == null || m_UADataList.Count == 0 ) {
			Debug.LogWarning( "Has no UADatas." );
			yield break;
		}

		createAvaterList( m_UADataList, m_UAButtonPool, m_UAEntryPool, m_parentTag );
		// m_UAButtonPool is replaced by the list Sc20Collections.setChildObject returns; while
		// that is non-null, loadID does not rebuild the ID tab.
		m_UAButtonPool = m_sc20Collections.setChildObject(); //Viewに反映。引き継ぎ。
		
		yield return null;
	}

	/// <summary>
	/// Collectionsの後処理
	/// </summary>
	public void clearAvater() {

		// With no tag parent set, buttons created before the first tag go under the parent passed
		// to createAvaterList.
		m_parentAvater = null;

	    m_Count = 0;
	}

	private void setEntryType(EntryType iEntryType) {

		m_entryType = iEntryType;
	}

	private void createTagList(EntryType iEntryType ,TUserAvatarListVEntity iUADataList, List<GameObject> iUAEntryPool, Transform iParent) {

		GameObject instance = getEntryTag( iUAEntryPool, iParent );
		// Only Recipe and Skill set a label below. Afterwards m_parentAvater points at the tag, so
		// buttons instantiated next are grouped under it, while reused pooled buttons keep their
		// current parent.
		TagViewCtrl tagViewCtrl = instance.GetComponent<TagViewCtrl>();

		switch( iEntryType ) {
			case EntryType.Recipe:
				tagViewCtrl.setTag( m_UserAvatarDataCtrl.getRecipeTypeName( iUADataList.avatar_category_type ) );
				break;
			case EntryType.Skill:
				tagViewCtrl.setTag( m_UserAvatarDataCtrl.getSkillName( iUADataList.skill_type ) );
				break;
		}

		// AR
		m_parentAvater = tagViewCtrl.setParent();
	}

	/// <summary>
	/// UserAvaterデータを取得し、IDを付与・取得
	/// </summary>
	/// <param name="iEntryType">Collectionsの種類</param>
	/// <param name="iUAData">Collectionsのデータ</param>
	/// <returns>リストと重複しているデータのID</returns>
	private int setAvatarID(string iEntryType, TUserAvatarListVEntity iUAData) {

		// m_entryType.ToString() is passed in, so only the ID tab uses the unfiltered detail list.
		List<TUserAvatarListVEntity> UADetailList = iEntryType == "ID" ? m_UADetailData : m_UADetailDataList;

		if( UADetailList != null && UADetailList.Count != 0 ) {

			// Both lists are walked in step: with detail names [A, B] (ids 0, 1) and data [A, X,
			// B], A gets 0 and advances the cursor, X gets 0 without advancing, and B gets 1. The
			// cursor stops at the last detail entry.
			if ( iUAData.avatar_name == UADetailList[m_Count].avatar_name ) {
				iUAData.id = UADetailList[m_Count].id; //検証用
				if( UADetailList.Count > m_Count + 1 ) {
					++m_Count;
				}
			} else {
				iUAData.id = 0; //検証用
			}
			return iUAData.id;
		}

		return 0;
	}

	/// <summary>
	/// Avater Buttonのリスト作り。Tagを挿入。
	/// </summary>
	private void createAvaterList(List<TUserAvatarListVEntity> iUADataList, List<GameObject> iUAButtonPool, List<GameObject> iUAEntryPool, Transform iParent) {

		// Every pooled button is hidden first, so only the ones reused in the loop below are shown
		// again.
		if (iUAButtonPool != null) {
			for (int i = 0; i < iUAButtonPool.Count; i++) {
				iUAButtonPool[i].SetActive(false);
			}
		}

		TUserAvatarListVEntity currentUADataList = new TUserAvatarListVEntity();

		currentUADataList = null;

		//Viewのリセット
		clearAvater();

		for (int i = 0; i < iUADataList.Count; i++) {

			// Viewの引継ぎにおいてTagが被るので、ARの場合のみTag生成
			// ARはこのまま
			if( m_entryType == UserAvatarCtrl.EntryType.Recipe || m_entryType == UserAvatarCtrl.EntryType.Skill ) {
				
				// 初期化チェック
				if ( currentUADataList == null ) {
					// The first element always opens a tag; since it then equals
					// currentUADataList, the check below adds no second tag for it.
					currentUADataList = iUADataList[i];
					createTagList( m_entryType, iUADataList[i], iUAEntryPool, iParent );
				}

				// typeが異なったらタグを挿入
				string dataType = string.Empty;
				string currentType = string.Empty;

				switch( m_entryType ) {
					case EntryType.Recipe:
						dataType = iUADataList[i].avatar_category_type;
						currentType = currentUADataList.avatar_category_type;
						break;
					case EntryType.Skill:
						dataType = iUADataList[i].skill_type;
						currentType = currentUADataList.skill_type;
						break;
				}

				// A tag is inserted each time the grouping value differs from the last tag's
				// value: skill types [1, 1, 2] give tags before items 0 and 2.
				if ( dataType != currentType ) {
					createTagList( m_entryType, iUADataList[i], iUAEntryPool, iParent );
					currentUADataList = iUADataList[i];
				}
			}

			// For the Event and ID tabs no tags are made, so m_parentAvater stays null and new
			// buttons go under iParent.
			GameObject avaterButtonInstance = getFreeAvaterButton( m_entryType.ToString() ,iUAButtonPool, iParent );
			avaterButtonInstance.SetActive(true);

			AvatarButtonCtrl avaterButtonCtrl = avaterButtonInstance.GetComponent<AvatarButtonCtrl>();

			//ID入力
			iUADataList[i].id = setAvatarID( m_entryType.ToString() ,iUADataList[i] );

			// データを注入
			avaterButtonCtrl.setAvaterList(
				iUADataList[i].id,
				iUADataList[i].avatar_no,
				iUADataList[i].avatar_name,
				iUADataList[i].avatar_num,
				iUADataList[i].avatar_cd,
				iUADataList[i].description,
				iUADataList[i].read_flg.Equals("1"),
				iUADataList[i].lock_state_flg.Equals("1"),
				iUADataList[i].favorite_flg.Equals("1"),
				iUADataList[i].my_avater_flg.Equals("1")
			);
			
			// TUTORIAL
			// アバターに対応するボタンのチュートリアル用の要素を追加
			var script_sc = SceneCtrl.GetInstance();
			// In tutorial mode only the second button carries the TT211 marker; the else branch
			// removes the marker from reused buttons so a pooled object does not keep it.
			if ( script_sc._isTutorial
				&& i == 1 // tekitou
			) {
				TutorialElement element_tut_target = avaterButtonCtrl._button.GetComponent<TutorialElement>();
				if ( element_tut_target == null ) {
					element_tut_target = ( avaterButtonCtrl._button.gameObject.AddComponent<TutorialElement>() );
				}
				element_tut_target._tutorialCd = "TT211";
			}
            else {
				var element_tut_target = avaterButtonCtrl._button.GetComponent<TutorialElement>();
				if ( element_tut_target != null ) {
					Destroy( element_tut_target );
				}
			}
            // TUTORIAL

			// Buttonの解放
			if ( iUADataList[i].lock_state_flg.Equals("1") && iUADataList[i].avatar_num >= 1 ) {

				// lock_state_flg "1" with a count of 1 or more clones the button and opens the
				// detail screen; "1" with a count of 0, or any other flag, shows the popup. A "1"
				// flag with a negative count matches no branch and gets no handler here.
				avaterButtonCtrl.setOnTappedEvent( (button) => {
					// The string form of StartCoroutine passes the tapped button instance as the
					// single argument to AvatarTransition.
					StartCoroutine("AvatarTransition", avaterButtonInstance);
					m_sc20Collections.onClickBtnToCollectionDetail();
				} );
			} else if ( iUADataList[i].lock_state_flg.Equals("1") && iUADataList[i].avatar_num == 0) {

				avaterButtonCtrl.setOnTappedEvent( (button) => {
					avaterButtonCtrl.createColPopup();
				} );
            } else if ( !iUADataList[i].lock_state_flg.Equals("1")) {

				avaterButtonCtrl.setOnTappedEvent( (button) => {
					avaterButtonCtrl.createColPopup();
				} );
			}
		}

		if( m_entryType == EntryType.ID ) {
			m_AvaterNum = m_UserAvatarDataCtrl.getMyCollectionUser();
			m_AvaterMax = m_UserAvatarDataCtrl.getMyCollectionMax();
			m_sc20Collections.setCompletionRate( m_AvaterNum, m_AvaterMax );
		}
	}

	/// <summary>
	/// タグ用のゲームオブジェクトを取得。
	/// - タグ名：local scene に存在
	/// </summary>
	/// <returns>Prefab_TagAR</returns>
	/// <param name="iUAButton">I user avater button.</param>
	/// <param name="iParentObject">I parent object.</param>
	private GameObject getEntryTag(List<GameObject> iUAButton, Transform iParentObject) {

		// The first inactive object is reused as it is. With a null pool a new local list is used,
		// so a new tag is always instantiated.
		if (iUAButton == null) {
			iUAButton = new List<GameObject>();
		}

		for (int i = 0; i < iUAButton.Count; i++) {
			if (!iUAButton[i].activeSelf) {
				return iUAButton[i];
			}
		}

		// 新たにプレハブを元にゲームオブジェクトを生成する
        GameObject instance = GameObject.Instantiate(m_ResUAEntry) as GameObject;
		Transform parentTransform = iParentObject;
		instance.transform.SetParent(parentTransform, false);
		// プールしているオブジェクトのリストに足しておく
		iUAButton.Add(instance);
		return instance;
	}
	/// <summary>
	/// アバターボタンのゲームオブジェクトを取得。
	/// - ボタンの名前
	/// </summary>
	/// <returns>Prefab_UserAvatarButton</returns>
	private GameObject getFreeAvaterButton(string iEntryType, List<GameObject> iUAButton, Transform iParentObject) {

		if (iUAButton == null) {
			iUAButton = new List<GameObject>();
		}
		for (int i = 0; i < iUAButton.Count; i++) {
			if (!iUAButton[i].activeSelf) {
				return iUAButton[i];
			}
		}
		// 新たにプレハブを元にゲームオブジェクトを生成する
        GameObject instance = GameObject.Instantiate(m_ResUAButton) as GameObject;
		AvatarButtonCtrl avaterButtonCtrl = instance.GetComponent<AvatarButtonCtrl>();
		// The entry type is set only when a button is first instantiated; a reused button keeps
		// the type it was created with.
		avaterButtonCtrl.setEntryType( iEntryType );

		Transform parentTransform = m_parentAvater == null ? iParentObject : m_parentAvater;
		instance.transform.SetParent(parentTransform, false);
		// プールしているオブジェクトのリストに足しておく
		iUAButton.Add(instance);
		//念の為、非表示orDestroy
		instance.SetActive( false );
		return instance;
	}
	
	/// <summary>
    /// About scrollerbar position.
    /// </summary>
	private void setScrollerPosition(float iVector) {

		m_parentScroller.localPosition = new Vector3(0f, iVector, 0f);
	}
	
	// IDを順番に与える
	private IEnumerator setID( List<TUserAvatarListVEntity> iDataList ) {

		for ( var i = 0; i < iDataList.Count; i++ ) {
			// Ids become list positions 0..Count-1 and overwrite earlier ids; a null list throws
			// NullReferenceException.
			iDataList[i].id = i;
		}
		yield return null;
	}

	/// <summary>
	/// UserAvaterButton遷移用
	/// </summary>
	private IEnumerator AvatarTransition(GameObject gameObject)
    {
        var sample = Instantiate(gameObject);
        sample.name = "Avatar_ICON(Clone)";

        // DontDestroyOnLoad keeps the fixed-name clone alive across scene loads.
        DontDestroyOnLoad(sample);

        yield return null;
    }

	/// <summary>
	/// IDタブ選択処理。
	/// </summary>
	public IEnumerator loadID() {
		//スクロールバーの位置初期化
		setScrollerPosition( 0f );
		// The ID tab is built only while m_UAButtonPool is null; otherwise only the scroller is
		// reset.
		if ( m_UAButtonPool == null ) {
			setEntryType( EntryType.ID );
			yield return( loadAvaterList() );
		}

		yield return null;
	}
	
	/// <summary>
	/// Laodavaterdata.
	/// </summary>
	/// <param name="iEntryType">I entry type.</param>
	/// <param name="iUADataList">I UA data list.</param>
	/// <param name="iUAButtonPool">I UA button pool.</param>
	/// <param name="iParent">I parent.</param>
	public IEnumerator loadAvaterData( string iEntryType, List<TUserAvatarListVEntity> iUADataList, List<GameObject> iUAButtonPool, Transform iParent ) {
		//スクロールバーの位置初期化
		setScrollerPosition( 0f );

		m_UADetailDataList = null;

		// メソッドに渡す引数が設定されていない場合
		if( iUADataList == null ) {

			// Filtering and rebuilding happen only when no list is passed in. An entry type other
			// than Recipe, Skill or Event leaves the list null and ends with the warning below.
			switch( iEntryType ) {
				// Recipeタブならリストをフィルタリング
				case "Recipe":

					setEntryType(EntryType.Recipe);
					// The detail list is filtered by the same rule as the data list, because
					// setAvatarID walks the two side by side.
					iUADataList = m_UserAvatarDataCtrl.getRecipeTypeList(m_UADataList);
					//詳細データを取得、付与。
					m_UADetailDataList = m_UserAvatarDataCtrl.getRecipeTypeList(m_UADetailData);
					break;

				// Skillタブならリストをフィルタリング
				case "Skill":

					setEntryType(EntryType.Skill);
					iUADataList = m_UserAvatarDataCtrl.getSkillList(m_UADataList);
					//詳細データを取得、付与。
					m_UADetailDataList = m_UserAvatarDataCtrl.getSkillList(m_UADetailData);
					break;

				// Eventタブならリストをフィルタリング
				case "Event":

					setEntryType(EntryType.Event);
					iUADataList = m_UserAvatarDataCtrl.getEventList(m_UADataList);
					//詳細データを取得、付与。
					m_UADetailDataList = m_UserAvatarDataCtrl.getEventList(m_UADetailData);
					break;

				default:
					break;
			}

			if( iUADataList == null || iUADataList.Count == 0 ) {
				Debug.LogWarning( string.Format("Has no {0}Datas", iEntryType) );
				yield break;
			}

			// リストにIDを付与
			yield return StartCoroutine( setID( iUADataList ) );
			// Renumbering here makes detail ids positions in the filtered detail list, which
			// setAvatarID then copies.
			yield return StartCoroutine( setID( m_UADetailDataList ) );

			createAvaterList( iUADataList, iUAButtonPool, m_UAEntryPool, iParent );
			//loadのデータをコピーして渡す
			m_sc20Collections.setDataList( iEntryType, iUADataList );
		}

		yield return null;
	}
}
