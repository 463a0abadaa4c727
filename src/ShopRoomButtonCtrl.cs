/*
 * Fills a room-shop button with the product name and the preformatted price text, and lets the
 * caller attach its click action.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopRoomButtonCtrl : MonoBehaviour
{
    [SerializeField]
    Text m_ItemNameText;

    [SerializeField]
    Text m_PriceText;

    public void setData(MShopRoomItemVEntity iEntity)
    {
        m_ItemNameText.text = iEntity.product_name;
        m_PriceText.text = iEntity.price_text;

    }

    public void setOnClickedEvent(UnityEngine.Events.UnityAction iCallback)
    {
        GetComponent<Button>().onClick.AddListener(iCallback);
    }
}
