/*
 * Shows the reward granted for watching a video. SetMovie turns the incentive type into an
 * IncentiveType and starts a coroutine that loads the matching icon into m_CommonRewardImg, while
 * the name and count are written right away. Boost, ticket and ingredient rewards come from asset
 * bundles under a per-type root, while soy sauce, coin and MONY0 use fixed sprites from Resources.
 * MovieData is a separate holder with one shared static instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using AssetBundles;


public class MovieData{    
    public static readonly MovieData Instance = new MovieData ();
    public int movieCnt;
    public float movieTime;
}

public class MovieDetailCtrl : MonoBehaviour {
    private CommonDGPopupCtrl	_CommonDGPopupCtrl;

    [Header("CommonReward")]
    public Image m_CommonRewardImg;
    public Text m_CommonRewardCount;

    /// <summary>
    /// Numbering starts at 1, so Ticket is 2 and MONY0 is 7; SetMovie parses the incoming string
    /// against these values.
    /// </summary>
    public enum IncentiveType{
        Boost = 1,
        Ticket,
        Furniture,
        Ingredients,
        SoySauce,
        Coin,
        MONY0
    }

    [Space]
	public bool	_disableOnButtonClicked	= true;

    private IEnumerator setSprite(string iPath ,string spriteName)
    {
		string iSpriteName = string.Empty;
		// ジェム獲得時
		if (spriteName.StartsWith("IGD")){
			// A code such as "IGD12" is loaded as "IGD12_S"; other codes are used unchanged.
			iSpriteName = spriteName + "_S";
		}else{
			iSpriteName = spriteName;
		}

		AssetBundleLoadAssetOperation req = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(iPath ,iSpriteName));
		yield return req;

		Sprite aSprite   =   (Sprite)req.GetAsset<Sprite>();

		// Yielding the sprite object waits one more frame before it is assigned.
		yield return aSprite;
        m_CommonRewardImg.sprite =   aSprite;

        RectTransform rect = m_CommonRewardImg.rectTransform;
		ImageSizeFitter.Fit( m_CommonRewardImg, rect.sizeDelta.x, rect.sizeDelta.y );
    }

    private IEnumerator setPresentItem(string spriteName)
    {
        ResourceRequest req = Resources.LoadAsync<Sprite>( Path.Combine( ResourcePath.home.PresentImagesRoot, spriteName));
		yield return req;

		Sprite aSprite   =   req.asset as Sprite;

        m_CommonRewardImg.sprite =   aSprite;

        RectTransform rect = m_CommonRewardImg.rectTransform;
		ImageSizeFitter.Fit( m_CommonRewardImg, rect.sizeDelta.x, rect.sizeDelta.y );
    }

    void Awake()
    {
        this._CommonDGPopupCtrl	= GameObject.FindObjectOfType<CommonDGPopupCtrl>();
    }

    public void open() {
        
	}

    /// <summary>
    /// Clears every listener first, so repeated calls don't stack. The given action is added before
    /// the popup close, so it runs first; _CommonDGPopupCtrl is looked up in Awake.
    /// </summary>
    private void setButtonEvent(UnityEngine.Events.UnityEvent iEvent, UnityEngine.Events.UnityAction iAction)
	{
		iEvent.RemoveAllListeners();

		if(iAction != null){
			iEvent.AddListener(iAction);
		}

		if(this._disableOnButtonClicked){
			iEvent.AddListener( _CommonDGPopupCtrl.close);
		}
	}

    private void setRewardCount(string iName, int iCount){
        m_CommonRewardCount.text = string.Format( "{0} × {1}", iName, iCount);
    }

    public void SetMovie(string iEvent, string iCD, string iName , int iCount)
    {

        // Enum.Parse accepts a numeric string such as "2" (Ticket) or a member name such as
        // "Coin".
        switch( (IncentiveType)Enum.Parse(typeof(IncentiveType), iEvent)){
            case IncentiveType.Boost:
                StartCoroutine( setSprite( ResourcePath.commonTexture._boostsRoot, iCD));
                break;
            case IncentiveType.Ticket:
                StartCoroutine( setSprite( ResourcePath.commonTexture._ticketsRoot, iCD));
                break;
            // Furniture loads no icon, so only the count text changes.
            case IncentiveType.Furniture:
                break;
            case IncentiveType.Ingredients:
                StartCoroutine( setSprite( ResourcePath.commonTexture._ingredientsRoot,iCD));
                break;
            case IncentiveType.SoySauce:
                StartCoroutine( setPresentItem( "PresentIcon_SoySauce"));
                break;
            case IncentiveType.Coin:
                StartCoroutine( setPresentItem( "PresentIcon_Coin"));
                break;
            case IncentiveType.MONY0:
                StartCoroutine( setPresentItem( "GoldEgg_M"));
                break;
        }

        // Set at once, so the text appears before the icon finishes loading; for "Coin" and 5 it
        // reads "Coin × 5".
        setRewardCount(iName, iCount);
    }


}
