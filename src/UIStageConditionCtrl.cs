/*
 * The clear condition display: the score to reach, the special items still to take (code: count
 * left), or the goal triggers turned on out of all.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIStageConditionCtrl : MonoBehaviour
{
	[SerializeField] private Text m_TxtCondition;

	public void setScoreCondition(int iScore)
	{
		m_TxtCondition.text = string.Format("{0}点以上でゴール", iScore);
	}

	public void setClearKeyCondition(Dictionary<string, int> iClearKeys)
	{
		updateClearKeyCondition(iClearKeys);
	}

	public void updateClearKeyCondition(Dictionary<string, int> iClearKeys)
	{
		m_TxtCondition.text = string.Join("\n", iClearKeys.Select(arg => string.Format("{0} ×{1}", getItemName(arg.Key), Mathf.Max(0, arg.Value))).ToArray());
	}

	public void setGimmickTriggerCondition(GoalGimmickTriggerCtrl[] iTriggers)
	{
		updateGimmickTriggerCondition(iTriggers);
	}

	public void updateGimmickTriggerCondition(GoalGimmickTriggerCtrl[] iTriggers)
	{
		m_TxtCondition.text = string.Format("スイッチ {0}/{1}", iTriggers.Count(arg => arg._isOn), iTriggers.Length);
	}

	static string getItemName(string iItemCd)
	{
		MItemPointVEntity.load();
		MItemPointVEntity aItem = MItemPointVEntity.s_DataList == null ? null : MItemPointVEntity.s_DataList.FirstOrDefault(arg => arg.item_cd == iItemCd);
		return aItem == null ? iItemCd : aItem.item_name;
	}
}
