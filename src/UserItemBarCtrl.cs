/*
 * One bar of the user items scene: createContentDetails writes the item's name, description and
 * count and loads its picture from the folder of its tab (boosts, ingredients, tickets). Only the
 * ingredients tab shows the sell button, which the scene wires.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DeepCopy;

public class UserItemBarCtrl : MonoBehaviour
{
	/// <summary>Tabs of Sc72UserItems, in its order.</summary>
	private const int TAB_BOOST = 0;
	private const int TAB_INGREDIENT = 1;
	private const int TAB_TICKET = 2;

	public Button _buttonSell;

	[SerializeField]
	private Text m_TextName;
	[SerializeField]
	private Text m_TextDescription;
	[SerializeField]
	private Text m_TextNum;
	[SerializeField]
	private Image m_ItemImage;

	public void createContentDetails(GameObject iBarObject, BaseCopy.Items iItem, int iTabType)
	{
		iBarObject.name = string.Format("UserItemBar_{0}", iItem.item_cd);
		m_TextName.text = iItem.item_name;
		m_TextDescription.text = iItem.item_description;
		m_TextNum.text = string.Format("×{0}", iItem.item_num);
		_buttonSell.gameObject.SetActive(iTabType == TAB_INGREDIENT);

		string root = null;
		switch (iTabType) {
			case TAB_BOOST:		 root = ResourcePath.commonTexture._boostsRoot; break;
			case TAB_INGREDIENT: root = ResourcePath.commonTexture._ingredientsRoot; break;
			case TAB_TICKET:	 root = ResourcePath.commonTexture._ticketsRoot; break;
		}
		if (root != null && !string.IsNullOrEmpty(iItem.item_cd)) {
			m_ItemImage.gameObject.AddComponent<LoadImageAsyncCtrl>().startLoad(Path.Combine(root, iItem.item_cd), true);
		}
	}
}
