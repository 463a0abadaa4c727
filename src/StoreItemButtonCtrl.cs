/*
 * One product button of the gold store: setData writes the product's name, description, count
 * and price label, loads its icon from the shop pictures, and shows the sale label when the product is on sale.
 * setOnClickedEvent adds the buy action to the button.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoreItemButtonCtrl : MonoBehaviour
{
	[SerializeField]
	private Button m_Button;
	[SerializeField]
	private Text m_NameText;
	[SerializeField]
	private Text m_DescriptionText;
	[SerializeField]
	private Text m_NumText;
	[SerializeField]
	private Text m_PriceText;
	[SerializeField]
	private Image m_IconImage;
	[SerializeField]
	private GameObject m_SaleBox;
	[SerializeField]
	private Text m_SaleText;

	/// <summary>Fills the button from iEntity, the iIndex-th product of the list (named after it).</summary>
	public void setData(MStoreItemVEntity iEntity, int iIndex)
	{
		name = string.Format("StoreItem_{0}", iIndex);
		m_NameText.text = iEntity.product_name;
		m_DescriptionText.text = iEntity.product_description;
		m_NumText.text = string.Format("×{0}", iEntity.product_num);
		m_PriceText.text = iEntity.price_label;

		// sale_type 0 is no sale.
		m_SaleBox.SetActive(iEntity.sale_type != 0);
		m_SaleText.text = iEntity.sale_type != 0 ? iEntity.sale_label : string.Empty;

		if (!string.IsNullOrEmpty(iEntity.product_icon)) {
			m_IconImage.gameObject.AddComponent<LoadImageAsyncCtrl>()
				.startLoad(Path.Combine(ResourcePath.shop._shopImagesRoot, iEntity.product_icon), true);
		}
	}

	public void setOnClickedEvent(UnityAction iCallback)
	{
		m_Button.onClick.AddListener(iCallback);
	}
}
