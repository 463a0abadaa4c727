/*
 * Fills a purchase popup from a boost shop entry. Price, description, warning and currency icon
 * are set at once, while the sale badge and item images load in coroutines and appear later. Each
 * image is fitted using its current rectangle size after loading.
 */
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class ShopBuyPopupCtrl : PopupBase
{
	private const string SALETYPE = "ST00";

	[Header("UI")]
	[SerializeField] private GameObject _campaignObject;
	[SerializeField] private GameObject _saleObject;
	[SerializeField] private Text _campaignText;
	[SerializeField] private Text _saleText;
	[SerializeField] private Text _priceText;
	[SerializeField] private Text _descriptionText;

	[SerializeField] private Text _warnimgText;
	[SerializeField] private Image _itemImage;
	[SerializeField] private Image _saleImage;
	public Button _btnItemDescription;

	[SerializeField] private List<GameObject> _currencyImage;

	public void setBoostData(MShopBoostItemVEntity iEntity,string iWarningText)
	{
		// Price type 2 switches from the first currency image to the second; other types leave
		// both as they were.
		if(iEntity.price_type ==2){
			_currencyImage[0].SetActive(false);
			_currencyImage[1].SetActive(true);
		}
		//SALEが存在する場合、下記を行う
		if (iEntity.sale_type != 0)
		{
			_campaignObject.gameObject.SetActive(true);
			_saleObject.gameObject.SetActive(true);
			_campaignText.text = iEntity.sale_label;

			// The badge sprite is named from the sale type: sale_type 3 loads ST003 from the sale
			// images folder.
			StartCoroutine(createSprite(iEntity.sale_type,_saleImage));
			setSaleType(iEntity.sale_type);
		}
		_priceText.text = iEntity.price_num.ToString();
		_descriptionText.text = iEntity.description;
		_warnimgText.text = iWarningText;

		// Icons whose names contain BST load as textures from the boosts bundle folder; others
		// load as sprites from shop images.
		if (iEntity.product_icon.Contains("BST")){
			StartCoroutine(GetSpriteAssetBundle(iEntity.product_icon));
		}else{
			StartCoroutine(createBoostIconSprite(iEntity.product_icon));
		}
	}

	private void setSaleType(int iSaleTypeNumber)
	{
		// Types 1 to 3 set the badge text. Type 4 hides the campaign object and text and clears
		// the icon's rotation. Other values leave the label unchanged.
		switch (iSaleTypeNumber)
		{
			case 1:
			    _saleText.text = "SALE";
				break;
			case 2:
			    _saleText.text = "増量";
				break;
			case 3:
			    _saleText.text = "限定";
				break;
			case 4:
				_campaignObject.gameObject.SetActive(false);
				_saleText.gameObject.SetActive(false);
				_saleImage.gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
				break; 
			default:
				break;
		}
	}

	private IEnumerator GetSpriteAssetBundle(string iSpriteName)
	{
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.commonTexture._boostsRoot,iSpriteName));
		yield return request;
		Texture2D tTexture = request.GetAsset<Texture2D>();
		if (tTexture == null)
		{
			yield break;
		}

		// Wraps the whole texture in a sprite with a centred pivot.
		_itemImage.sprite = Sprite.Create(tTexture,new Rect(0,0,tTexture.width, tTexture.height),Vector2.one * 0.5f);
		ImageSizeFitter.Fit(_itemImage, _itemImage.rectTransform.sizeDelta.x, _itemImage.rectTransform.sizeDelta.y);
	}

	private IEnumerator createBoostIconSprite(string iSpriteName)
	{
		// ブースト自体
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.shop._shopImagesRoot, iSpriteName));
		yield return request;

		Sprite tImage = request.GetAsset<Sprite>();
		// Yielding the sprite object only waits one frame.
		yield return tImage;
		// Falls back to the sale images folder in Resources when the bundle has no such sprite.
		if (tImage == null)
		{
			// ブーストのセール表示
			ResourceRequest request2 = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot, iSpriteName));
			yield return request2;
			_itemImage.sprite = request2.asset as Sprite;
		}
		else
		{
			_itemImage.sprite = tImage;
		}

		ImageSizeFitter.Fit(_itemImage, _itemImage.rectTransform.sizeDelta.x, _itemImage.rectTransform.sizeDelta.y);
	}

	private IEnumerator createSprite(int iSaleTypeNumber, Image iImageSaleIcon)
	{
		ResourceRequest request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.shop._saleImagesRoot,SALETYPE + iSaleTypeNumber.ToString()));
		yield return request;
		iImageSaleIcon.sprite = request.asset as Sprite;

		ImageSizeFitter.Fit(iImageSaleIcon, iImageSaleIcon.rectTransform.sizeDelta.x, iImageSaleIcon.rectTransform.sizeDelta.y);
	}
}
