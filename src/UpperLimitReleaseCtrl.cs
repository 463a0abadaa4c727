/*
 * The body of the ingredient storage expansion popup. The call type picks the text: 0 asks to
 * expand, 1 reports the expansion done, 2 says the gold is short. The amount added and the price
 * are shown in the texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpperLimitReleaseCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TextMessage;	// 説明
	[SerializeField] private Text m_TextAmount;		// 拡張数
	[SerializeField] private Text m_TextMoney;		// 必要ゴールド

	public void initializeSetting(int iCallType, int iExpandAmount, int iMoney)
	{
		switch (iCallType)
		{
			case 0:
				m_TextMessage.text = string.Format("{0}ゴールドで食材庫を{1}個拡張しますか？", iMoney, iExpandAmount);
				break;
			case 1:
				m_TextMessage.text = string.Format("食材庫を{0}個拡張しました。", iExpandAmount);
				break;
			case 2:
				m_TextMessage.text = "ゴールドが不足しています。";
				break;
		}
		if (m_TextAmount != null)
		{
			m_TextAmount.text = "+" + iExpandAmount;
		}
		if (m_TextMoney != null)
		{
			m_TextMoney.text = iMoney.ToString();
		}
	}
}
