/*
 * Shows the incentives obtained from a treasure chest, one prepared slot per list entry in list
 * order. onInitialize activates each slot, fills its name and "×count", and starts one coroutine
 * to load its icon. Incentive types 1 to 4 load textures from asset bundles and turn them into
 * sprites, while other types load a present icon from Resources. The four arrays are indexed
 * together by slot number, so each must be at least as long as the list.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class TreasureChestOpenDetailCtrl : MonoBehaviour {
    [SerializeField]
    private GameObject[] _objectTreasureChest;

    [SerializeField]
    private Image[] _imageTreasureChestIcon;

    [SerializeField]
    private Text[] _textTreasureChestName;

    [SerializeField]
    private Text[] _textGetTreasureChestNum;

    public void onInitialize( List<TIncentiveItemVEntity> iDataList ) {
        int aCount = 0;
        // 取得したインセンティブの画像を作成
        foreach ( var data in iDataList ) {
            _objectTreasureChest[aCount].SetActive( true );

            _textTreasureChestName[aCount].text = data.incentive_item_name;
            _textGetTreasureChestNum[aCount].text = "×" + data.incentive_num.ToString();

            // インセンティブの種類により、画像の所得場所を切り替える
            int aIncentiveType = int.Parse( data.incentive_type );
            if ( aIncentiveType == 1 || aIncentiveType == 2 || aIncentiveType == 3 || aIncentiveType == 4) {
                // The coroutines run side by side, and each writes only its own slot, so the order
                // they finish in does not matter.
                StartCoroutine( GetSpriteAssetBundle( data.incentive_item_cd, aCount, aIncentiveType ) );
            } else {
                StartCoroutine( createSprite( aCount, aIncentiveType ) );
            }

            aCount++;
        }
    }

    private IEnumerator createSprite( int iCounter, int iSpriteType ) {
        string aItem = string.Empty;
        // スプライトの種類により、フォルダ参照先を決める
        if ( iSpriteType == 5 ) {
            aItem = "PresentIcon_SoySauce";
        } else {
            aItem = "PresentIcon_Coin";
        }

        var request = Resources.LoadAsync<Sprite>( Path.Combine( ResourcePath.home.PresentImagesRoot, aItem ) );
        yield return request;

        _imageTreasureChestIcon[iCounter].sprite = (Sprite)request.asset;

        // 表示しているSetting IconのSpriteのサイズに画像を合わせる
        ImageSizeFitter.Fit( _imageTreasureChestIcon[iCounter], _imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.x
                                                              , _imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.y );
    }

    private IEnumerator GetSpriteAssetBundle( string iSpriteName, int iCounter, int iIncentiveType ) {
        string aRoot = string.Empty;
        // 画像の保存先はインセンティブの種類毎により で変わる
        switch ( iIncentiveType ) {
            case 1:
                aRoot = ResourcePath.commonTexture._boostsRoot;
                break;
            case 2:
                aRoot = ResourcePath.commonTexture._ticketsRoot;
                break;
            case 3:
                aRoot = ResourcePath.commonTexture._ticketsRoot;
                break;
            case 4:
                aRoot = ResourcePath.commonTexture._ingredientsRoot;
                iSpriteName += "_L";
                break;

            default:
                break;
        }

        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Texture>( Path.Combine( aRoot, iSpriteName ) );
        yield return request;

        var iTexture = request.GetAsset<Texture2D>();
        // If no texture was found, the slot keeps whatever sprite it had.
        if ( iTexture == null ) {
            yield break;
        }
        // Uses the whole texture with a centre pivot (0.5, 0.5).
        _imageTreasureChestIcon[iCounter].sprite = Sprite.Create( iTexture, new Rect( 0, 0, iTexture.width, iTexture.height ), Vector2.one * 0.5f );

        // 表示しているSetting IconのSpriteのサイズに画像を合わせる
        ImageSizeFitter.Fit( _imageTreasureChestIcon[iCounter] , _imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.x
                                                               , _imageTreasureChestIcon[iCounter].rectTransform.sizeDelta.y );
    }
}
