/*
 * A stage button on the stage-select map: the stage number, stars won, and a look for its state
 * (cleared, current, not reached). A tap reports through the clicked event when selectable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StageButtonCtrl : MonoBehaviour
{
	[SerializeField] private Button m_Button;
	[SerializeField] private Text m_TxtStageNo;
	[SerializeField] private GameObject[] m_Stars;
	[SerializeField] private GameObject m_CurrentMark;	// 挑戦中の表示
	[SerializeField] private GameObject m_LockMark;		// 未到達の表示

	public MStageVEntity _entity { get; private set; }
	public StageButtonType _type { get; private set; }
	public int _starCount { get; private set; }
	public int _clearCount { get; private set; }

	public void setClickedEvent(UnityAction iAction)
	{
		m_Button.onClick.RemoveAllListeners();
		m_Button.onClick.AddListener(iAction);
	}

	public void setData(MStageVEntity iEntity, StageButtonType iType, int iStarCount, int iClearCount, bool iIsSelectable)
	{
		_entity = iEntity;
		_type = iType;
		_starCount = iStarCount;
		_clearCount = iClearCount;
		m_TxtStageNo.text = iEntity.stage_no.ToString();
		for (int i = 0; i < m_Stars.Length; i++)
		{
			m_Stars[i].SetActive(i < iStarCount);
		}
		m_CurrentMark.SetActive(iType == StageButtonType.Current);
		m_LockMark.SetActive(iType == StageButtonType.Forwards);
		m_Button.interactable = iIsSelectable;
	}
}
