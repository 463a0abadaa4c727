/*
 * Fills in one of four login-bonus panels from master rows (MLoginBonusVEntity) and per-user
 * reward rows (TUserLoginBonusVEntity). setLoginBonus finds the master row for the requested id
 * and switches on its login_bonus_type string. It then activates the matching entry of
 * _boxBonusList and hands off to one set* method. The normal and event panels fill a row of
 * NormalLoginBonusContentCtrl slots in sort order and animate the slot flagged "1", while the
 * beginner and registration panels show a single reward. Icons are loaded by coroutines, from
 * asset bundles for incentive types "1" to "4" and from Resources for the rest, so images appear a
 * few frames after the texts.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using BR;
using BR.SoundManagement;

public class LoginBonusCtrl : MonoBehaviour
{

	//0:通常ボーナス 1:初心者ボーナス 2:会員登録ボーナス 3:イベントボーナス
	[SerializeField]
	private List<GameObject>	_boxBonusList;

	//0:通常ボーナス
	//---------- 通常ボーナス ----------
	[SerializeField, Header("Normal")]
	private GameObject[] _objectContentList;
	[SerializeField]
	private Text _textNormalDescription;

	//1:初心者ボーナス
	//---------- 初心者特典 ----------
	[SerializeField, Header("Beginner")]
	private Text _textBeginnerLoginDay;
	[SerializeField]
	private Text _textBeginnerDescription;
	[SerializeField]
	private Text _txtBeginnerBonusName;
	[SerializeField] private Image _imgBeginnerPresent;

	//2:会員登録ボーナス
	//--------- 初心者特典登録後---------
	[SerializeField, Header("Registration")]
	private Text _textRegistrationLoginDay;
	[SerializeField]
	private Text _textRegistrationDescription;
	[SerializeField]
	private Text _txtRegistrationBonusName;
	[SerializeField] private Image _imgRegistrationPresent;

	//3:イベントボーナス
	[SerializeField, Header("Event")]
	private GameObject[] _objectEventContentList;
	[SerializeField]
	private Text _textEventDescription;


	//ログインボーナスを設定する。
	public GameObject setLoginBonus( List<MLoginBonusVEntity> iLoginBonusDataCtrl
				   , List<TUserLoginBonusVEntity> iUserLoginBonusDataCtrl
				   , List<TUserLoginBonusVEntity> iRegistrationProcessBonus
				   , int iLoginBonusType
				   , int iRegistrationCounter
				   , Button iOkButton
				   , Text iOkText)
	{
		// The id picks the master row, and that row's login_bonus_type string, not the id, decides
		// which panel is shown.
		MLoginBonusVEntity aLRequest = iLoginBonusDataCtrl.Where( x => x.login_bonus_id == iLoginBonusType ).FirstOrDefault();

		//0:通常ボーナス 1:初心者ボーナス 2:会員登録ボーナス 3:イベントボーナス
		int aIndex = 0;

		switch( aLRequest.login_bonus_type )
		{
		case "NormalLoginBonus":
			_boxBonusList[aIndex].SetActive( true );
			setNormalLoginBonus( iLoginBonusDataCtrl, iUserLoginBonusDataCtrl, iOkButton, iOkText, iLoginBonusType );
			break;
		case "BeginnerLoginBonus":
			aIndex = 1;
			_boxBonusList[aIndex].SetActive( true );
			setBeginnerLoginBonus( iLoginBonusDataCtrl, iUserLoginBonusDataCtrl, iLoginBonusType );
			// Only the beginner and registration panels play the bonus sound here.
			SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(ResourcePath.audio._se._getLoginBonus);
			break;
		case "RegistrationLoginBonus":
			aIndex = 2;
			_boxBonusList[aIndex].SetActive( true );
			setRegistrationProcessBonus( iLoginBonusDataCtrl, iRegistrationProcessBonus, iRegistrationCounter, iLoginBonusType );
			SingletonMonoBehaviour<SoundManager>.GetInstance().playSE(ResourcePath.audio._se._getLoginBonus);
			break;
		case "EventLoginBonus":
			aIndex = 3;
			_boxBonusList[aIndex].SetActive( true );
			setEventLoginBonus( iLoginBonusDataCtrl, iUserLoginBonusDataCtrl, iOkButton, iOkText, iLoginBonusType );
			break;
		// An unknown type only logs; aIndex stays 0, so panel 0 is returned without having been
		// activated.
		default:
			Debug.Log( "login_bonus_typeが無いです。" );
			break;
		}

		return _boxBonusList[ aIndex ];
	}

	/// <summary>
	/// 通常ボーナスのセットアップを行う。
	/// </summary>
	private void setNormalLoginBonus(List<MLoginBonusVEntity> iLoginBonusDataCtrl
								   , List<TUserLoginBonusVEntity> iUserLoginBonusDataCtrl
								   , Button iOkButton
								   , Text iOkText
								   , int iLoginBonusType)
	{
		int aCount = 0;
		GameObject aAnimetionPlayObject = null;
		GameObject aImgGetIcon = null;
		MLoginBonusVEntity aLRequest = iLoginBonusDataCtrl.Where(x => x.login_bonus_id == iLoginBonusType ).FirstOrDefault();

		// Rows are sorted by login_bonus_sort and kept only when login_bonus_id is
		// iLoginBonusType; item_name takes incentive_label, which setData shows as the day
		// text.
		var QResult = from person in iUserLoginBonusDataCtrl.OrderBy( person => person.login_bonus_sort)
					  where person.login_bonus_id == iLoginBonusType
					  select new {
						  item_type = person.incentive_type,
						  item_name = person.incentive_label,
						  item_cd = person.incentive_cd,
						  item_num = person.incentive_num,
						  receive_flg = person.receipt_flg
					  };

		foreach( var q in QResult )
		{
			GameObject aLoginBonusContentObject = _objectContentList[aCount];
			aLoginBonusContentObject.gameObject.GetComponent< NormalLoginBonusContentCtrl >().setData( q.item_type, q.item_name, q.item_cd, q.item_num, q.receive_flg ,iOkButton ,iOkText );
			
//				取得可能なボーナスを表示させるのは1つのみの仕様とする。
			if( q.receive_flg == "1" )
			{
				// If several rows are flagged "1", the last one in sort order wins, since each
				// match overwrites these two variables.
				aAnimetionPlayObject = aLoginBonusContentObject;
				aImgGetIcon = aLoginBonusContentObject.gameObject.GetComponent< NormalLoginBonusContentCtrl >()._ImgImgGetLoginBonusIcon;
			}

			aCount++;
		}

		_textNormalDescription.text = aLRequest.login_bonus_description;

		// Needs at least one row flagged "1", since both variables start as null. Moving the slot
		// to the end of its parent draws it over its siblings while it animates.
		aAnimetionPlayObject.transform.SetAsLastSibling();
		// setData hides this icon unless the flag is "2", so it is switched on here for the
		// claimable slot.
		aImgGetIcon.SetActive( true );

		Animator aAnimator = aAnimetionPlayObject.GetComponent< Animator >();
		aAnimator.enabled = true;
		// Layer 0 at normalized time 0 restarts the state from its first frame.
		aAnimator.Play( "ImgBGLoginBonus" ,0, 0 );
	}


	/// <summary>
	/// 初心者ボーナスのセットアップを行う。
	/// </summary>
	private void setBeginnerLoginBonus(
		List<MLoginBonusVEntity> iLoginBonusDataCtrl,
		List<TUserLoginBonusVEntity> iUserLoginBonusDataCtrl,
		int iLoginBonusType
	)
	{
		MLoginBonusVEntity aLRequest = iLoginBonusDataCtrl.Where( x => x.login_bonus_id == iLoginBonusType ).FirstOrDefault();

		// Today's reward is the first row of this bonus with receipt flag "1"; one must exist,
		// because its fields are read right away.
		var aRQuery =   from person in iUserLoginBonusDataCtrl
		                where person.login_bonus_id == iLoginBonusType
		                where person.receipt_flg == "1"
		                select person;
		TUserLoginBonusVEntity l_user_login_bonus = aRQuery.FirstOrDefault();

		_textBeginnerLoginDay.text = l_user_login_bonus.incentive_label;
		_textBeginnerDescription.text	= aLRequest.login_bonus_description;

		// For incentive_name "Coin" and incentive_num 3 this shows "Coin × 3".
		_txtBeginnerBonusName.text = l_user_login_bonus.incentive_name + " × "  + l_user_login_bonus.incentive_num.ToString();
		// Types "1" to "4" come from asset bundles, and any other type from the present images in
		// Resources.
		if(l_user_login_bonus.incentive_type == "1" || l_user_login_bonus.incentive_type == "2" || l_user_login_bonus.incentive_type == "3" || l_user_login_bonus.incentive_type == "4"){
			StartCoroutine(GetSpriteAssetBundle(_imgBeginnerPresent,l_user_login_bonus.incentive_cd, l_user_login_bonus.incentive_type));
		}else{
			StartCoroutine(createSprite(_imgBeginnerPresent,l_user_login_bonus.incentive_type));
		}
	}


	/// <summary>
	/// 会員登録ボーナスのセットアップを行う。
	/// </summary>
	private void setRegistrationProcessBonus(
		List<MLoginBonusVEntity> iLoginBonusDataCtrl,
		List<TUserLoginBonusVEntity> iRegistrationProcessBonus,
		int iRegistrationCounter,
		int iLoginBonusType
	)
	{
		// Unlike the beginner panel, the reward row is picked by position, so iRegistrationCounter
		// must be a valid index into iRegistrationProcessBonus.
		MLoginBonusVEntity aLRequest = iLoginBonusDataCtrl.Where( x => x.login_bonus_id == iLoginBonusType ).FirstOrDefault();

		_textRegistrationLoginDay.text              = iRegistrationProcessBonus[iRegistrationCounter].incentive_label;
		_textRegistrationDescription.text			= aLRequest.login_bonus_description;
		_txtRegistrationBonusName.text				= iRegistrationProcessBonus[iRegistrationCounter].incentive_name + " × " + iRegistrationProcessBonus[iRegistrationCounter].incentive_num.ToString();
		if(iRegistrationProcessBonus[iRegistrationCounter].incentive_type == "1" || iRegistrationProcessBonus[iRegistrationCounter].incentive_type == "2" || iRegistrationProcessBonus[iRegistrationCounter].incentive_type == "3" || iRegistrationProcessBonus[iRegistrationCounter].incentive_type == "4"){
			StartCoroutine(GetSpriteAssetBundle(_imgRegistrationPresent, iRegistrationProcessBonus[iRegistrationCounter].incentive_cd, iRegistrationProcessBonus[iRegistrationCounter].incentive_type));
		}else{
			StartCoroutine(createSprite(_imgRegistrationPresent, iRegistrationProcessBonus[iRegistrationCounter].incentive_type));
		}
	}

    /// <summary>
	/// イベントボーナスのセットアップを行う。
	/// </summary>
	private void setEventLoginBonus(List<MLoginBonusVEntity> iLoginBonusDataCtrl
								   , List<TUserLoginBonusVEntity> iUserLoginBonusDataCtrl
								   , Button iOkButton
								   , Text iOkText
								   , int iLoginBonusType)
	{
		int aCount = 0;
		GameObject aAnimetionPlayObject = null;
		GameObject aImgGetIcon = null;
		MLoginBonusVEntity aLRequest = iLoginBonusDataCtrl.Where(x => x.login_bonus_id == iLoginBonusType ).FirstOrDefault();

		// Same as the normal panel, except that the event slots are filled.
		var QResult = from person in iUserLoginBonusDataCtrl.OrderBy( person => person.login_bonus_sort)
					  where person.login_bonus_id == aLRequest.login_bonus_id
					  select new {
						  item_type = person.incentive_type,
						  item_name = person.incentive_label,
						  item_cd = person.incentive_cd,
						  item_num = person.incentive_num,
						  receive_flg = person.receipt_flg
					  };

		foreach( var q in QResult )
		{
			// Event slots use the same NormalLoginBonusContentCtrl component as the normal slots.
			GameObject aLoginBonusContentObject = _objectEventContentList[aCount];
			aLoginBonusContentObject.gameObject.GetComponent< NormalLoginBonusContentCtrl >().setData( q.item_type, q.item_name, q.item_cd, q.item_num, q.receive_flg ,iOkButton ,iOkText );
			
//				取得可能なボーナスを表示させるのは1つのみの仕様とする。
			if( q.receive_flg == "1" )
			{
				aAnimetionPlayObject = aLoginBonusContentObject;
				aImgGetIcon = aLoginBonusContentObject.gameObject.GetComponent< NormalLoginBonusContentCtrl >()._ImgImgGetLoginBonusIcon;
			}

			aCount++;
		}

		_textEventDescription.text = aLRequest.login_bonus_description;

		// As in setNormalLoginBonus, a row flagged "1" must exist, and the slot is moved last so
		// it draws over its siblings.
		aAnimetionPlayObject.transform.SetAsLastSibling();
		aImgGetIcon.SetActive( true );

		Animator aAnimator = aAnimetionPlayObject.GetComponent< Animator >();
		aAnimator.enabled = true;
		aAnimator.Play( "ImgBGLoginBonus" ,0, 0 );
	}


	//iconSpriteを作成する。
	public static IEnumerator createSprite(Image iSprite,string iSpriteType)
	{
		string aItem = string.Empty;

		// Maps a non-bundle incentive type to a sprite name under the present images root; only
		// "5", "6" and "F" are mapped here.
		switch (iSpriteType)
		{
			case "5":
				aItem = "PresentIcon_SoySauce";	//醤油のboost.
				break;
			case "6":
				aItem = "PresentIcon_Coin";	//コインのアイコン取得.
				break;
			case "F":
				aItem = "GoldEgg_M";
				break;

			default:
				break;
		}

		ResourceRequest aRequest = Resources.LoadAsync<Sprite>( Path.Combine(ResourcePath.home.PresentImagesRoot, aItem ) );
		// The yield waits for the asynchronous load; the as-cast leaves the sprite null if the
		// asset is not a Sprite.
		yield return aRequest;
		iSprite.sprite = aRequest.asset as Sprite;

		// The Image's current sizeDelta is passed as the box to fit the new sprite into.
		ImageSizeFitter.Fit(iSprite, iSprite.rectTransform.sizeDelta.x, iSprite.rectTransform.sizeDelta.y);
	}

	//iconSpriteを作成する。
	public static IEnumerator GetSpriteAssetBundle(Image iSprite, string iSpriteName, string iIncentiveType)
	{
		string aRoot = string.Empty;

		// Types "2" and "3" share the tickets root; only ingredients ("4") get a size suffix.
		switch (iIncentiveType){
			case "1":
				aRoot = ResourcePath.commonTexture._boostsRoot;
				break;
			case "2":
 				aRoot = ResourcePath.commonTexture._ticketsRoot;
				break;
			case "3":
				aRoot = ResourcePath.commonTexture._ticketsRoot;
				break;
			case "4":
				aRoot = ResourcePath.commonTexture._ingredientsRoot;
				// For example, a code "X" is looked up as "X_L".
				iSpriteName += "_L";
				break;
			default:
				break;
		}

		// Loaded as Texture and read back as Texture2D, because Sprite.Create below needs a
		// Texture2D.
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>( Path.Combine(aRoot, iSpriteName));
		yield return request;
		// The sprite covers the whole texture, with its pivot at the centre (0.5, 0.5).
		Texture2D iTexture = request.GetAsset<Texture2D>();
		if (iTexture == null)
		{
			yield break;
		}

		//テクスチャをスプライトに設定する。
		iSprite.sprite = Sprite.Create( iTexture ,new Rect(0, 0, iTexture.width, iTexture.height ),Vector2.one * 0.5f );
		ImageSizeFitter.Fit(iSprite, iSprite.rectTransform.sizeDelta.x, iSprite.rectTransform.sizeDelta.y);
	}
}
