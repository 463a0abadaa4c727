/*
 * The score display: the score, a gauge toward the top norma and a star lit for each of the three
 * normas reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtScore;
	[SerializeField] private Image m_Gauge;
	[SerializeField] private GameObject[] m_Stars;
	private int[] m_Normas = new int[0];

	public void setScoreNormas(int[] iNormas)
	{
		m_Normas = iNormas;
	}

	public void setScore(int iScore)
	{
		m_TxtScore.text = iScore.ToString();
		int aTop = m_Normas.Length > 0 ? m_Normas[m_Normas.Length - 1] : 0;
		if (m_Gauge != null) m_Gauge.fillAmount = aTop > 0 ? Mathf.Clamp01((float)iScore / aTop) : 0f;
		if (m_Stars == null) return;
		for (int i = 0; i < m_Stars.Length && i < m_Normas.Length; i++)
		{
			m_Stars[i].SetActive(iScore >= m_Normas[i]);
		}
	}
}
