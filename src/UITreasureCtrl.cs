/*
 * The treasure box icon: showPop shows the box of the grade found and pops it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITreasureCtrl : MonoBehaviour
{
	[SerializeField] private Image m_Icon;
	[SerializeField] private Sprite[] m_GradeSprites;	// グレード別の画像
	[SerializeField] private Animator m_Animator;

	public void showPop(int iGrade)
	{
		gameObject.SetActive(true);
		if (m_GradeSprites != null && m_GradeSprites.Length > 0)
		{
			m_Icon.sprite = m_GradeSprites[Mathf.Clamp(iGrade - 1, 0, m_GradeSprites.Length - 1)];
		}
		if (m_Animator != null) m_Animator.Play("Pop");
	}
}
