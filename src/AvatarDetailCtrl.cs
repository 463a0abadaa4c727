/*
 * Fills one avatar's detail view: name and description text, the skill label, the bookmark, avatar
 * and new icons, and a 3D model loaded from an asset bundle. setAvaterData is the entry point. It
 * first gets the avatar's index from Sc21CollectionDetail and waits for setCharacter to finish
 * loading before it sets the skill and icon states. The model goes to AvatarRotateCtrl for
 * placement, scale and swinging, and to AvatarTapCtrl for the tap animation; getID later steps the
 * stored index for paging.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

public class AvatarDetailCtrl : MonoBehaviour {
	
	public enum SkillType{
		None = 0,
		SpeedUp = 1
	}
	public SkillType _skillType;

	[Header("AvatarRotateCtrl")]
	public AvatarRotateCtrl _avatarRotateCtrl;

	private Sc21CollectionDetail m_sc21CollectionDetail = null;

	//*Api部分*//
	[Header("AvatarDataCtrl")]
	private UserAvatarDataCtrl m_userAvaterDataCtrl;
	private List<MAvatarSkillTypeVEntity> m_SkillList;

	[Space()]
	[SerializeField]
	private Text _nameTxt;
	[SerializeField]
	private Text _messageTxt;
	[SerializeField]
	private Text _skillTxt;

    [Header("ICON")]
	[SerializeField]
	private GameObject _bookmark;
	[SerializeField]
	private GameObject _avatar;
	[SerializeField]
	private GameObject _new;

	[Header("Avatar")]
	[SerializeField]
	private Button _btnAvatar;
	[SerializeField]
	private GameObject _btnFade;

	[Header("Bookmark")]
	[SerializeField]
	private bool _btnBookmarkflg;
	[SerializeField]
	private Text _txtBookmark;

	[Header("AvatarTap")]
	[SerializeField]
	private AvatarTapCtrl _avatarObject;

	[Header("3D")]
    [SerializeField]
	private Transform _parent;

	/// <summary>
	/// Index returned by Sc21CollectionDetail.setID; getID moves it by one within the bounds of the
	/// list it is given.
	/// </summary>
	private int _avatarID;


	void Awake () {
		//シーンコンポーネント
		m_sc21CollectionDetail = GameObject.FindObjectOfType<Sc21CollectionDetail>();
		// Instance
		m_userAvaterDataCtrl = UserAvatarDataCtrl.Instance;
		m_SkillList = m_userAvaterDataCtrl.getSkill();
	}

	/// <summary>
	/// AvatarSkinedMesh描画
	/// </summary>
	/// <param name="characterName">キャラクター名</param>
	/// <param name="iScale">表示モデルのスケール値</param>
	private IEnumerator setCharacter( string characterName, float iScale, float iAngle, float iPosX, float iPosY) {

		//読み込みの際にボタン連続タップの可能性あり。次回の読み込みのため、1個前のプレハブを削除
		if( _avatarRotateCtrl.m_3DObject != null && _avatarRotateCtrl.m_3DObject != _avatarRotateCtrl.m_NoneObject ) {
			// The placeholder object is excluded here, so it is only hidden, never destroyed, and
			// can be shown again after a later failed load.
			Destroy( _avatarRotateCtrl.m_3DObject );
			_avatarRotateCtrl.m_3DObject = null;
		}
		if( _avatarRotateCtrl.m_NoneObject.activeSelf ) {
			_avatarRotateCtrl.getNoneObject( false );
		}

		string path = System.IO.Path.Combine(ResourcePath.avatar._avatarModelsRoot, characterName);
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<GameObject>(path);
		yield return request;

		GameObject avater = request.GetAsset<GameObject>();

		if ( avater != null ) {

			GameObject GameObj = GameObject.Instantiate(request.GetAsset<GameObject>()) as GameObject;
			_avatarObject.setAnimObject( GameObj ); //押下時のAnim用
			GameObj.transform.SetParent( _parent, false );
			// Only the X tilt is applied to the instance; the Y swing comes from
			// AvatarRotateCtrl.Rotate turning its own transform.
			GameObj.transform.Rotate( new Vector3( iAngle ,0f, 0f) );
			
			_avatarRotateCtrl.setPositionObject( new Vector3( iPosX, iPosY, -0.8f ) );
			float lossyScale = 2.2f;
			// Scale is 2.2 times the per-avatar factor on every axis, e.g. iScale 0.5 gives 1.1;
			// it is handed to the LossyScaler rather than set on this instance.
			_avatarRotateCtrl.setObject( new Vector3( lossyScale * iScale, lossyScale * iScale, lossyScale * iScale) ); //再代入
			_avatarRotateCtrl.setPrefab( GameObj );

			//リソースが読み込めなかったら、非表示
		} else {

			// On a failed load the placeholder becomes m_3DObject, so AvatarRotateCtrl still
			// swings it.
			GameObject noneObject = _avatarRotateCtrl.setNoneObject();
			_avatarRotateCtrl.setPrefab ( noneObject );
		}
	}

	private void setSkillType( string iSkill ) {
		// A non-numeric iSkill throws FormatException, and an index outside m_SkillList throws
		// ArgumentOutOfRangeException.
		int i = int.Parse( iSkill );
		_skillTxt.text = m_SkillList[i].skill_name;
	}

	private void setNew( bool iNew ) {

		if( !iNew ) {
			_new.SetActive( true );
		} else {
			_new.SetActive( false );
		}
	}

	private void setBtnAvatar( bool ibool ) {

		// true shows the fade overlay and disables the avatar button; false does the reverse.
		_btnFade.SetActive( ibool );;
		_btnAvatar.enabled = !ibool;

	}

	private void setBtnBookmark(bool ibool) {
		
		_btnBookmarkflg = ibool;
		_txtBookmark.text = _btnBookmarkflg ? "お気に入り解除" : "お気に入り登録";
	}

	// 初期化処理
	public IEnumerator setAvaterData(
		string iName,
		int iNum,
		string iCD,
		string iDescription,
		string iSkill,
		float iScale,
		float iAngle,
		float iPosX,
		float iPosY,
		bool iNew,
		bool iFavarite,
		bool iAvatar ) {

		_avatarID = m_sc21CollectionDetail.setID( iName );

		_nameTxt.text = iName;
		_messageTxt.text = iDescription;

		// The model must be loaded before the remaining setters run; Unity runs this nested
		// enumerator to completion first.
		yield return setCharacter( iCD, iScale, iAngle, iPosX, iPosY );

		setSkillType( iSkill );
		setBookmark( iFavarite );
		setAvatar ( iAvatar );
		setNew( iNew );

		yield return null;
	}
	
	/// <summary>
	/// Avaterダイアログの情報更新。IDを返す
	/// </summary>
	public int getID(  List<TUserAvatarListVEntity> iDataList, bool ibool ) {

		if( ibool ) {
			
			// Clamped to 0..Count-1: with 5 entries and _avatarID 4, moving forward returns 4
			// again, and at 0 moving back returns 0.
			if( _avatarID < iDataList.Count - 1 ) {
				_avatarID++;
			}
			
		} else {
			if( _avatarID >= 1 ) {
				_avatarID--;
			}
		}
		return _avatarID;
	}

	//お気に入り
	public void setBookmark(bool ibool) {

		_bookmark.SetActive( ibool );
		setBtnBookmark( ibool );
	}
	//アバター解放
	public void setAvatar(bool ibool) {

		_avatar.SetActive( ibool );
		setBtnAvatar( ibool );
	}
	//お気に入り
	public bool getBookmark() {
		
		// Returns true when the bookmark icon is hidden, the opposite of the value last passed to
		// setBookmark.
		return( !_bookmark.activeSelf );
	}
	//アバター解放
	public bool getAvater() {
		
		return( !_avatar.activeSelf );
	}
}
