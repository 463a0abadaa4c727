/*
 * The body of the treasure chest "time saving" popup: the chest's name, the remaining time and the
 * gold needed to open it now. TreasureChestCtrl updates the two texts every minute.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSavingDetailCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TextName;			// お宝名
	[SerializeField] private GameObject m_Shortage;		// 所持金不足の表示
	public Text _textTimer;								// 残り時間
	public Text _textNecessaryGold;						// 必要ゴールド

	const int ONEHOUR = 60;

	/// <summary>
	/// Shows the chest, the remaining minutes (as hours and minutes) and the price.
	/// </summary>
	public void onInitialize(TUserTreasureBoxList iData, int iTotalTime, string iNecessaryGold, bool iMoneyShortage)
	{
		if (m_TextName != null && iData != null)
		{
			m_TextName.text = iData.treasure_box_name;
		}
		if (iTotalTime % ONEHOUR == 0)
		{
			_textTimer.text = iTotalTime / ONEHOUR + "時間";
		}
		else if (iTotalTime >= ONEHOUR)
		{
			_textTimer.text = iTotalTime / ONEHOUR + "時間" + iTotalTime % ONEHOUR + "分";
		}
		else
		{
			_textTimer.text = iTotalTime % ONEHOUR + "分";
		}
		_textNecessaryGold.text = iNecessaryGold;
		if (m_Shortage != null)
		{
			m_Shortage.SetActive(iMoneyShortage);
		}
	}
}
