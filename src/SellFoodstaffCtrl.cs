/*
 * Content of the sell-ingredient popup. The player picks how many of one ingredient to sell, from
 * 1 up to the number held, and sees the coins they bring (count × the rate ItemListDataCtrl
 * reported). The popup's sell button is enabled only while the count is at least 1.
 * Sc72UserItems reads the count with getFoodstaffNum when it sends the sale through
 * ItemListDataCtrl.saveAsyc.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.IO;

public class SellFoodstaffCtrl : MonoBehaviour
{
	[SerializeField] private Image _imageFoodstaff;
	[SerializeField] private Text _textDescription;
	[SerializeField] private Text _textHaveNum;
	[SerializeField] private Text _textSellNum;
	[SerializeField] private Text _textCoin;
	[SerializeField] private Button _buttonPlus;
	[SerializeField] private Button _buttonMinus;

	private Button m_ButtonOK;
	private int m_SellNum;
	private int m_HaveNum;
	private int m_IngredientsToCoin;

	/// <summary>Shows the ingredient and starts the count at 1 (0 when none is held).</summary>
	public void initializeSetting(Button iButtonOK, DeepCopy.BaseCopy.Items iItem, int iIngredientsToCoin)
	{
		m_ButtonOK = iButtonOK;
		m_HaveNum = iItem.item_num;
		m_IngredientsToCoin = iIngredientsToCoin;

		_textDescription.text = iItem.item_description;
		_textHaveNum.text = "所持数：" + m_HaveNum;
		StartCoroutine(setSprite(iItem.item_cd));

		_buttonPlus.onClick.RemoveAllListeners();
		_buttonPlus.onClick.AddListener(() => setSellNum(m_SellNum + 1));
		_buttonMinus.onClick.RemoveAllListeners();
		_buttonMinus.onClick.AddListener(() => setSellNum(m_SellNum - 1));

		setSellNum(1);
	}

	/// <summary>Number of the ingredient to sell.</summary>
	public int getFoodstaffNum()
	{
		return m_SellNum;
	}

	private void setSellNum(int iNum)
	{
		m_SellNum = Mathf.Clamp(iNum, Mathf.Min(1, m_HaveNum), m_HaveNum);

		_textSellNum.text = m_SellNum.ToString();
		_textCoin.text = (m_SellNum * m_IngredientsToCoin).ToString();
		_buttonPlus.interactable = m_SellNum < m_HaveNum;
		_buttonMinus.interactable = m_SellNum > 1;
		m_ButtonOK.interactable = m_SellNum > 0;
	}

	private IEnumerator setSprite(string iItemCd)
	{
		var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.commonTexture._ingredientsRoot, iItemCd));
		yield return request;
		_imageFoodstaff.sprite = request.GetAsset<Sprite>();
	}
}
