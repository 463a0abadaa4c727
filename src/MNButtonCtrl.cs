/*
 * Drives one row of a mission list. A caller runs setMissionList as a coroutine, which fills the
 * title, message, reward count, progress text and slider. SetMission and setItem pick where the
 * reward icon comes from by its code and load it from Resources or through AssetBundleManager.
 * setFlg turns a string flag into New/Get badges and a disabled button. The row finds a
 * Sc07Mission in Awake, and the two create…Popup methods hand it the stored reward name, count
 * text, code and sprite; setOnTappedEvent makes the button pass this row to a caller's delegate.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class MNButtonCtrl : MonoBehaviour {

	public enum EntryType{
		Avatar , Score , Play, Other
	}

	public enum ItemType{
		None, Boosts , Ingredients, Ticket
	}

	public delegate void OnTapped( MNButtonCtrl iButton );

	[Space]
	public EntryType m_entryType = new EntryType();		// 進捗タイプ
	public ItemType m_itemType = new ItemType();			// アイテムタイプ
	/// <summary>
	/// Set by the scene search in Awake and read only by the two popup methods, which fail if no
	/// Sc07Mission was found.
	/// </summary>
	private Sc07Mission			m_sc07Mission;

	[SerializeField]
	private Text m_labelTxt = null;							// タイトル
	[SerializeField]
	private Text m_MessageTxt = null;							// 項目
	[SerializeField]
	private string m_ItemName = null;							// アイテム名
	[SerializeField]
	private string m_ItemCD = null;							// アイテムCD

	[Header("Item")]
	[SerializeField]
	private GameObject m_ItemObject = null;					// アイテム
	[SerializeField]
	private Image m_ItemImg = null;							// アイテム
	[SerializeField]
	private Text m_ItemCount = null;							// アイテム数

	[Header("Coin")]
	[SerializeField]
	private GameObject m_CoinObject = null;					// アイテム
	[SerializeField]
	private Image m_CoinImg = null;							// アイテム
	[SerializeField]
	private Text m_CoinCount = null;							// アイテム数


	[Header("Slider")]
	[SerializeField]
	private Slider m_Slider = null;							// スライダー
	[SerializeField]
	private GameObject m_FillObject = null;					// スライダーのFlip
	[SerializeField]
	private Text m_MNTxt = null;							// スライダーのテキスト

	[Header("Get")]
	[SerializeField]
	private GameObject m_NewObject = null;					// New
	[SerializeField]
	private GameObject m_GetObject = null;					// Get

	[Header("Button")]
	[SerializeField]
	private Button m_Button = null;							// ボタン



	/// <summary>
	/// 起動処理
	/// </summary>
	private void Awake ()
	{
		if ( m_sc07Mission == null )
		{
			// Searches the whole scene and keeps the first Sc07Mission found.
			m_sc07Mission	= FindObjectOfType<Sc07Mission>();
		}
	}


	/// <summary>
	/// AssetBundleからspriteを取ってくる
	/// </summary>
	/// <param name="spriteName">Sprite name.</param>
	/// <returns>The sprite.</returns>
	private IEnumerator setSprite( string iPath, string spriteName ) {

		string iSpriteName = string.Empty;

		// 食材の場合は、小サイズの画像を取ってくる
		if ( spriteName.StartsWith( "IGD" ) ) {

			iSpriteName = spriteName + "_S";

		} else {

			iSpriteName = spriteName;
		}


		// AssetBundles から画像を持ってくる
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>( Path.Combine( iPath, iSpriteName ) );
		yield return request;


		// ロードした画像をローカルに代入して調整後、大元の画像に代入する
		var asset 	= request.GetAsset<Sprite>();
		yield return asset;


		// ImageSizeFitter.Fit receives the image's current sizeDelta as the width and height to
		// fit the new sprite into.
		var rect = this.m_ItemImg.rectTransform;
		m_ItemImg.sprite	= asset;

		// 表示しているSetting IconのSpriteのサイズに画像を合わせる
		ImageSizeFitter.Fit( m_ItemImg, rect.sizeDelta.x, rect.sizeDelta.y );
	}


	/// <summary>
	/// プレゼントアイテムを設定する.
	/// </summary>
	/// <returns>The sprite.</returns>
	private IEnumerator setPresentItem( string spriteName ) {

		// Loads from Resources under PresentImagesRoot; a missing file leaves request.asset null,
		// so the image is cleared.
		var request = Resources.LoadAsync<Sprite>( Path.Combine( ResourcePath.home.PresentImagesRoot, spriteName ) );
		yield return request;

		var asset = (Sprite)request.asset;

		var rect = m_ItemImg.rectTransform;
		m_ItemImg.sprite	= asset;

		// 表示しているSetting IconのSpriteのサイズに画像を合わせる
		ImageSizeFitter.Fit( m_ItemImg, rect.sizeDelta.x, rect.sizeDelta.y );
	}

	/// <summary>
	/// アイテムタイプのセット
	/// </summary>
	/// <param name="iItemType">I item type.</param>
	private void setItemType( ItemType iItemType )
	{
		// Only setItem calls this, and only for boost, ingredient and ticket codes.
		m_itemType	= iItemType;
	}

	/// <summary>
	/// エントリータイプ（resultで使う）のセット
	/// </summary>
	/// <param name="iEntryType">I entry type.</param>
	public void setEntryType( string iEntryType )
	{
		// 進捗区分のセット
		m_entryType	= (EntryType)System.Enum.Parse( typeof( EntryType ), iEntryType );
	}

	/// <summary>
	/// Writes the same label as the title in setMissionList, so whichever runs later wins.
	/// </summary>
	public void setMissionNum(int Number) {
		// 番号挿入
		m_labelTxt.text = Number.ToString();
	}

	/// <summary>
	/// iNum is the target count, iUser the current progress, iFlg the status flag, iMNCD the reward
	/// code and iMNNum the reward quantity. For iUser 3 and iNum 10 the text reads "3 / 10" and the
	/// slider sits at 3 of 10.
	/// </summary>
	public IEnumerator setMissionList(
								string iTitle
							  , string iMessage
							  , int iNum
							  , int iUser
							  , string iFlg
							  , string iMNCD
							  , string iMNName
							  , int iMNNum
						) {

		// ミッションのタイトルをセット
		m_labelTxt.text	= iTitle;

		// ミッションのメッセージをセット
		m_MessageTxt.text	= iMessage;

		// アイテムCDのセットメッセージをセット
		m_ItemCD	= iMNCD;

		// コインの場合、画像をセットする
		if ( iMNCD == "COIN" ) {

			m_CoinObject.SetActive( true );
			m_CoinCount.text	= iMNNum.ToString();

		} else {

			m_ItemObject.SetActive( true );
			m_ItemCount.text	= iMNNum.ToString();

		}


		m_ItemName	= iMNName;

		// アイテムや、テクスチャの初期化関数
		yield return SetMission( iMNCD );

		// フラグの設定
		setFlg( iFlg );


		// ミッションの進捗表示
		m_MNTxt.text	= string.Format( "{0} / {1}", iUser, iNum );


		// スライダーの初期化設定
		setSlider( iUser, iNum );
	}


	/// <summary>
	/// ミッションテキストの2行改行判断
	/// </summary>
	/// <param name="iMessage">I message.</param>
	/// <param name="ibool">If set to <c>true</c> ibool.</param>
	private void setMessage( string iMessage, bool ibool )
	{
		// trueの場合は10文字で改行させる
		if (ibool)
		{
			if (iMessage.Length > 10)
			{
				string aSentence01 = iMessage.Substring(0,10);
				string aSentence02 = iMessage.Substring(10);
				m_MessageTxt.text = string.Format ("{0}\n{1}", aSentence01, aSentence02);
			}
            else 
            {
				m_MessageTxt.text = iMessage;
			}
		}
		else 
		{
			// falseの場合受け取った文章をそのまま挿入
			m_MessageTxt.text = iMessage;
		}
	}

	/// <summary>
	/// フラグの判定
	/// </summary>
	/// <param name="iFlg">If flg.</param>
	private void setFlg( string iFlg )
	{
		// "1" shows the New badge, "2" hides it, and "3" disables clicks and shows the Get badge.
		// Any other value, null included, changes nothing.
		switch ( iFlg ) {

			case "1":
			case "2":

				setNewObject( iFlg.Equals( "1" ) );
				break;

			case "3":
				setButton( false );
				setGetObject( iFlg.Equals( "3" ) );
				break;

			default:

				break;


		}
	}

	/// <summary>
	/// スライダーの最大値と現在位置のセット
	/// </summary>
	/// <param name="iUser">I user.</param>
	/// <param name="iNum">I number.</param>
	private void setSlider( int iUser, int iNum )
	{
		// スライダーの最大値は上限回数
		m_Slider.maxValue	= iNum;

		// スライダーの現在地
		m_Slider.value		= iUser;

		// スライダーの現在地が最大値を超えた場合は、最大値で止まる
		if ( m_Slider.value > m_Slider.maxValue ) {
			m_Slider.value		= m_Slider.maxValue;

			// スライダーの現在地が　0　の場合は、イメージを消す
		} else if ( m_Slider.value == 0 ) {
			m_FillObject.SetActive( false );
		}
	}

	/// <summary>
	/// Getのオブジェクトのアクティブ
	/// </summary>
	/// <param name="ibool">If set to <c>true</c> ibool.</param>
	private void setGetObject( bool  ibool )
	{
		m_GetObject.SetActive( ibool );
	}

	/// <summary>
	/// Newのオブジェクトのアクティブ
	/// </summary>
	/// <param name="ibool">If set to <c>true</c> ibool.</param>
	private void setNewObject( bool ibool )
	{
		m_NewObject.SetActive( ibool );
	}

	/// <summary>
	/// ボタンオブジェクト
	/// </summary>
	/// <param name="ibool">If set to <c>true</c> ibool.</param>
	private void setButton( bool ibool )
	{
		// Only the Button component is disabled, so the row stays visible but ignores clicks.
		m_Button.enabled	= ibool;
	}

	/// <summary>
	/// ミッション内容設定
	/// </summary>
	/// <param name="iCD">I cd.</param>
	private IEnumerator SetMission( string iCD ) 
	{

		// "MONEY0" and "MONEY" both show GoldEgg_M and "ACTPT" shows PresentIcon_SoySauce; every
		// other code goes to setItem.
		switch ( iCD ) {

			// ●かいけつポテトは旧からある
			case "MONEY0":

				yield return setPresentItem( "GoldEgg_M" );
				break;

			// ■金の卵
			case "MONEY":

				yield return setPresentItem( "GoldEgg_M" );
				break;

			// ★活力
			case "ACTPT":

				yield return setPresentItem( "PresentIcon_SoySauce" );
				break;

			default:
				yield return setItem( iCD );
				break;
		}
	}


	/// <summary>
	/// アイテムの画像を挿入する
	/// </summary>
	/// <param name="iCD">I cd.</param>
	private IEnumerator setItem( string iCD ) {

		// アバター
		if ( iCD.StartsWith("AVT" ) ) {

			yield return setSprite( ResourcePath.avatar._avatarImagesRoot, iCD );

		// レシピ
		} else if ( iCD.StartsWith("RCP" ) ) {

			yield return setPresentItem( "Recipe" );
		}

		// ブースト
		if ( iCD.StartsWith("BST" ) ) {

			setItemType( ItemType.Boosts );
			yield return setSprite( ResourcePath.commonTexture._boostsRoot, iCD );

		// 食材
		} else if ( iCD.StartsWith("IGD" ) ) {

			setItemType( ItemType.Ingredients );
			yield return setSprite( ResourcePath.commonTexture._ingredientsRoot, iCD );

		// 宝箱
		} else if ( iCD.StartsWith("TK" ) ) {

			setItemType( ItemType.Ticket );
			yield return setSprite( ResourcePath.commonTexture._ticketsRoot, iCD );
		}
	}

	//=======================================================================
	//=======================================================================
	//＜ 操作メソッド ＞

	/// <summary>
	/// ボタンを押したときのイベントセット
	/// </summary>
	/// <param name="iAction">I action.</param>
	public void setOnTappedEvent( OnTapped iAction )
	{
		var iButton	= m_Button;
		// Clears listeners added from script, so a repeated call replaces the earlier delegate
		// instead of stacking it; a null iAction leaves clicks doing nothing.
		iButton.onClick.RemoveAllListeners();

		iButton.onClick.AddListener( () => 
			{
				if (iAction != null) 
				{
					iAction( this );

				}


			}
		);
	}

	public void createMNDetailPopup ()
	{
		m_sc07Mission.onClickBtnToMNDetailPopup (m_ItemName, m_ItemCount.text, m_ItemCD, m_ItemImg.sprite );
	}

	public void createMNDetailCoinPopup ()
	{
		// m_CoinImg keeps whatever sprite it already has, since nothing in this class assigns it.
		m_sc07Mission.onClickBtnToMNDetailPopup (m_ItemName, m_CoinCount.text, m_ItemCD, m_CoinImg.sprite );
	}

}
