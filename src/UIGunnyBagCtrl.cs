/*
 * The gunny bags taken in the stage, counted per grade (index grade - 1) and shown per grade.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGunnyBagCtrl : MonoBehaviour
{
	[SerializeField] private Text[] m_TxtCounts = new Text[3];
	private int[] m_Counts = new int[3];

	public int this[int iIndex]
	{
		get { return m_Counts[iIndex]; }
		set
		{
			m_Counts[iIndex] = value;
			if (m_TxtCounts[iIndex] != null) m_TxtCounts[iIndex].text = value.ToString();
		}
	}
}
