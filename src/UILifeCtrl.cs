/*
 * The life limit display: the remaining lives as a number and as icons, coloured by the limit
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILifeCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtLife;
	[SerializeField] private Image[] m_LifeIcons;
	[SerializeField] private Color m_FewColor = Color.red;

	public void setLife(int iLife)
	{
		m_TxtLife.text = Mathf.Max(0, iLife).ToString();
		if (m_LifeIcons == null) return;
		for (int i = 0; i < m_LifeIcons.Length; i++)
		{
			m_LifeIcons[i].gameObject.SetActive(i < iLife);
		}
	}

	public void setLimitState(LimitState iState)
	{
		m_TxtLife.color = iState == LimitState.Default ? Color.white : m_FewColor;
	}
}
