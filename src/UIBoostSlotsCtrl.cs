/*
 * The stage's boost slots: one slot for each boost the user selected before the stage. A slot can
 * be used while some are left and the boost works on the stage's limit (no extra time on a life
 * stage, no life on a time stage).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class UIBoostSlotsCtrl : MonoBehaviour
{
	[SerializeField] private UIBoostSlotCtrl[] m_Slots;

	public void initialize(StageData iStageData, UnityAction<UIBoostSlotCtrl> iOnClicked)
	{
		List<TUserItemBoostVEntity> aBoosts = new SelectStageDataCtrl().getSelectedBoostList() ?? new List<TUserItemBoostVEntity>();
		for (int i = 0; i < m_Slots.Length; i++)
		{
			bool aUsed = i < aBoosts.Count;
			m_Slots[i].gameObject.SetActive(aUsed);
			if (!aUsed) continue;
			m_Slots[i].initialize(aBoosts[i], iOnClicked);
			m_Slots[i].setInteractive(isInteractiveBoost(iStageData, m_Slots[i]));
		}
	}

	public bool isInteractiveBoost(StageData iStageData, UIBoostSlotCtrl iSlot)
	{
		if (iSlot._amount <= 0) return false;
		BoostType aType = (BoostType)int.Parse(iSlot._entity.boost_type);
		string aLimitType = iStageData._stageEntity.stage_limit_type;
		return !(aLimitType == "1" && aType == BoostType.RecoverLife) && !(aLimitType == "2" && aType == BoostType.AddTime);
	}
}
