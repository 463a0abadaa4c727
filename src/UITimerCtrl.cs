/*
 * The time limit display: the remaining seconds, a gauge of the rest over the limit, and a colour
 * for the limit state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITimerCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtTime;
	[SerializeField] private Image m_Gauge;
	[SerializeField] private Color m_FewColor = Color.red;

	public void setTime(int iRest, int iLimit)
	{
		m_TxtTime.text = iRest.ToString();
		if (m_Gauge != null) m_Gauge.fillAmount = iLimit > 0 ? (float)iRest / iLimit : 0f;
	}

	public void setLimitState(LimitState iState)
	{
		m_TxtTime.color = iState == LimitState.Default ? Color.white : m_FewColor;
	}
}
