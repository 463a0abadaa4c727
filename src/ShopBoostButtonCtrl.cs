/*
 * Fills one boost-shop button from a shop entity: name, price, currency icon, item icon and, for
 * items on sale, the tab, period, campaign label, frame and sale-type badge. setData starts
 * coroutines that load the icon either from the bundle's boosts folder as a texture, or from the
 * shop images folder as a sprite with a Resources fallback. The sale art comes from Resources. The
 * caller attaches the click action through setOnClickedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class ShopBoostButtonCtrl : MonoBehaviour
{
    /// <summary>
    /// Resource names in the sale images folder: the campaign frame, and the prefix of the badge
    /// name, so sale_type 3 loads ST003.
    /// </summary>
    const string BGIMAGETYPE = "Shop_FrameCampaign";
    const string SALETYPE = "ST00";

    [SerializeField]
    GameObject m_CampaignBox;

    [SerializeField]
    GameObject m_TabBox;

    [SerializeField]
    Text m_ItemNameText;

    [SerializeField]
    Text m_PriceText;

    [SerializeField]
    Text m_SalePeriod;

    [SerializeField]
    Text m_SaleTypeText;

    [SerializeField]
    Text m_CampaignText;

    [SerializeField]
    Image m_BGImage;

    [SerializeField]
    Image m_SaleTypeImage;

    [SerializeField]
    Image m_ItemImage;


    [SerializeField]
    List<GameObject> _currencyImage;

    public void setData(MShopBoostItemVEntity iEntity)
    {
        m_ItemNameText.text = iEntity.product_name;
        m_PriceText.text = iEntity.price_num.ToString();

        // Price type 2 hides the first currency icon and shows the second; other types leave the
        // prefab's icons unchanged.
        if (iEntity.price_type == 2)//チィケット
        {
            _currencyImage[0].SetActive(false);
            _currencyImage[1].SetActive(true);

        }


        // Icon names containing BST load from the boosts bundle folder; all others go through the
        // shop bundle with a fallback.
        if (iEntity.product_icon.Contains("BST"))//サーバサイド
        {
            StartCoroutine(GetSpriteAssetBundle(iEntity.product_icon));//アイテムアイコンを貼る
        }
        else//クライアント側
        {
            StartCoroutine(createBoostIconSprite(iEntity.product_icon));//アイテムアイコンを貼る
        }


        // sale_type 0 means no sale; nothing here switches the sale elements off in that case.
        if (iEntity.sale_type != 0)
        {
            m_TabBox.SetActive(true);

            // The period shows end_at exactly as received, followed by a fixed suffix.
            m_SalePeriod.text = iEntity.end_at + "迄";
            m_CampaignBox.gameObject.SetActive(true);
            m_CampaignText.text = iEntity.sale_label;

            m_SaleTypeImage.gameObject.SetActive(true);
            // The frame goes into the background and the numbered badge into the sale-type image.
            // setSaleType then sets the label, and type 4 hides the tab, campaign box and label
            // again.
            StartCoroutine(createSprite(iEntity.sale_type, m_BGImage, true));
            StartCoroutine(createSprite(iEntity.sale_type, m_SaleTypeImage));
            setSaleType(iEntity.sale_type);
        }
    }

    public void setOnClickedEvent(UnityEngine.Events.UnityAction iCallback)
    {
        // AddListener adds a handler rather than replacing one, so each call registers one more.
        GetComponent<Button>().onClick.AddListener(iCallback);
    }
    //サーバサイドで渡されたアイテムアイコンを取りに行く
    IEnumerator GetSpriteAssetBundle(string iSpriteName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(
            System.IO.Path.Combine(ResourcePath.commonTexture._boostsRoot, iSpriteName)
            );
        yield return request;
        Texture2D iTexture = request.GetAsset<Texture2D>();
        if (iTexture == null)
        {
            yield break;
        }

        // Wraps the whole texture in a sprite with a centered pivot, then fits the image to its
        // current size.
        m_ItemImage.sprite = Sprite.Create(iTexture, new Rect(0.0f, 0.0f, iTexture.width, iTexture.height), Vector2.one * 0.5f);

        ImageSizeFitter.Fit(m_ItemImage, m_ItemImage.rectTransform.sizeDelta.x, m_ItemImage.rectTransform.sizeDelta.y);
    }
    //クライアント側でからアイテムアイコンを取りに行く
    IEnumerator createBoostIconSprite(string iSpriteName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Sprite>(
            System.IO.Path.Combine(ResourcePath.shop._shopImagesRoot, iSpriteName)
            );
        yield return request;
        Sprite asset = request.GetAsset<Sprite>();
        // バンドルからの読み込みができないとき、リソースから読み込む
        yield return asset;
        if (asset == null)
        {
            // If the bundle has no such sprite, a fixed booster-pack icon from Resources is used.
            var load = Resources.LoadAsync<Sprite>(System.IO.Path.Combine(ResourcePath.shop._saleImagesRoot, "Shop_IconBoosterPack"));
            yield return load;
            m_ItemImage.sprite = (Sprite)load.asset;
        }
        else
        {
            m_ItemImage.sprite = asset;
        }

        ImageSizeFitter.Fit(m_ItemImage, m_ItemImage.rectTransform.sizeDelta.x, m_ItemImage.rectTransform.sizeDelta.y);
    }
    //背景などのスプライトの読み込み
    IEnumerator createSprite(int iSaleTypeNumber, Image iImageSaleIcon, bool iBgImageFlag = false)
    {
        ResourceRequest request = null;

        // Badge sprites are fitted to the image's current size; the background frame is assigned
        // without fitting.
        if (iBgImageFlag == false)
        {
            //書いているもの
            request = Resources.LoadAsync<Sprite>(System.IO.Path.Combine(ResourcePath.shop._saleImagesRoot, SALETYPE + iSaleTypeNumber.ToString()));
        }
        else
        {
            //背景
            request = Resources.LoadAsync<Sprite>(System.IO.Path.Combine(ResourcePath.shop._saleImagesRoot, BGIMAGETYPE));

        }
        yield return request;
        if (iBgImageFlag == false)
        {
            iImageSaleIcon.sprite = (Sprite)request.asset;
            ImageSizeFitter.Fit(iImageSaleIcon, iImageSaleIcon.rectTransform.sizeDelta.x, iImageSaleIcon.rectTransform.sizeDelta.y);
        }
        else
        {
            iImageSaleIcon.sprite = (Sprite)request.asset;
        }
    }

    void setSaleType(int iSaleTypeNumber)
    {
        // Types 1 to 3 set the badge label. Type 4 hides the tab, campaign box and label and
        // resets the badge rotation to zero. Other values leave everything as it was.
        switch (iSaleTypeNumber)
        {
            case 1:
                m_SaleTypeText.text = "SALE";
                break;
            case 2:
                m_SaleTypeText.text = "増量";
                break;
            case 3:
                m_SaleTypeText.text = "限定";
                break;
            case 4:
                m_TabBox.SetActive(false);
                m_CampaignBox.gameObject.SetActive(false);
                m_SaleTypeText.gameObject.SetActive(false);
                m_SaleTypeImage.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
                break;

        }
    }

}
