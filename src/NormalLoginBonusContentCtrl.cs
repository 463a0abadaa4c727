/*
 * Drives one reward slot of a login bonus row. setData writes the day label and count, shows the
 * got icon only for receipt flag "2", keeps the OK button and its text, and starts one of two
 * coroutines that load the icon. finishAnimationButtonEnabled later turns that stored button back
 * on, so setData must run first.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class NormalLoginBonusContentCtrl : MonoBehaviour
{
	[SerializeField]
	private GameObject			_imgImgGetLoginBonusIcon;	//[ロゴなし]_img_img取得時ログインボーナス.
	[SerializeField]
	private Image				_imgLoginBonusIcon;			//ログインボーナスアイコン.
	[SerializeField]
	private Text				_txtLoginBonusDaysNum;		//ログインボーナス日数.
	[SerializeField]
	private Text				_txtBonusName;				//コメント.

	private Button				m_OkButton;
	private Text				m_OkButtonText;


	/// <summary>
	/// 設定データの準備.
	/// </summary>
	public void setData( string iIncentiveType
					   , string iIncentiveLabel
					   , string iIncentiveCd
					   , int    iIncentiveNum
					   , string iReceiptFlg
	                   , Button iOkButton
	                   , Text   iOkText
						)		
	{
        m_OkButton      = iOkButton;
        m_OkButtonText  = iOkText;

		_txtLoginBonusDaysNum.text = iIncentiveLabel;
		// An incentive number of 3 shows "×3".
		_txtBonusName.text = "×" + iIncentiveNum.ToString();
		//	ステータスのICONを表示する。
		_imgImgGetLoginBonusIcon.SetActive( iReceiptFlg == "2" ? true : false );

		// Types "1" to "4" load from asset bundles; any other type uses a fixed present sprite.
		if(iIncentiveType == "1" || iIncentiveType == "2" || iIncentiveType == "3" || iIncentiveType == "4"){
			StartCoroutine(GetSpriteAssetBundle(iIncentiveCd,iIncentiveType));
		}else{
			StartCoroutine(createSprite(iIncentiveType));
		}
	}


	//アイコンのSpriteを作成する。
	IEnumerator createSprite(string iSpriteType)
	{
		string aItem = string.Empty;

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
			// This mapping also covers "R", which LoginBonusCtrl's own createSprite does not.
			case "R":
				aItem = "Recipe";
				break;

			default:
				break;
		}
        
		ResourceRequest req = Resources.LoadAsync<Sprite>( Path.Combine(ResourcePath.home.PresentImagesRoot, aItem ) );
		yield return req;
		_imgLoginBonusIcon.sprite = req.asset as Sprite;

		ImageSizeFitter.Fit(_imgLoginBonusIcon, _imgLoginBonusIcon.rectTransform.sizeDelta.x, _imgLoginBonusIcon.rectTransform.sizeDelta.y);
	}

	//choice用のiconSpriteを作成する。
	IEnumerator GetSpriteAssetBundle(string iSpriteName, string iIncentiveType)
	{
		string aRoot = string.Empty;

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
				// A code "X" becomes "X_L"; the other types use the code as is.
				iSpriteName += "_L";
				break;
			default:
				break;
		}

		AssetBundleLoadAssetOperation req = AssetBundleManager.LoadAssetAsync<Texture>( Path.Combine(aRoot ,iSpriteName) );
		yield return req;
		// The sprite spans the whole texture with a centred pivot, and the Image is then fitted to
		// its current size.
		Texture2D aTexture = req.GetAsset<Texture2D>();
		if ( aTexture == null ) {
			yield break;
		}

		//テクスチャをスプライト化する.
		_imgLoginBonusIcon.sprite = Sprite.Create( aTexture ,new Rect( 0 ,0 , aTexture.width ,aTexture.height ) ,Vector2.one *0.5f );
		ImageSizeFitter.Fit(_imgLoginBonusIcon, _imgLoginBonusIcon.rectTransform.sizeDelta.x, _imgLoginBonusIcon.rectTransform.sizeDelta.y);
	}

	/// <summary>
	/// Get _img_img icon.
	/// </summary>
	[HideInInspector]
	public GameObject	_ImgImgGetLoginBonusIcon { get { return this._imgImgGetLoginBonusIcon; } }


    /// <summary>
    /// Makes the stored OK button clickable and visible again, along with its label; m_OkButton
    /// stays null until setData has run.
    /// </summary>
    public void finishAnimationButtonEnabled() {
        m_OkButton.interactable = true;

        m_OkButton.GetComponent<Image>().enabled = true;
        m_OkButtonText.gameObject.SetActive(true);
    }
}
