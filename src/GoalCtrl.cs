/*
 * A goal on a dial. Each frame of play it checks the clear condition; the goal opens while the
 * condition holds and reports each change of state. The player clears the stage by touching an
 * open goal.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class GoalCtrl : MonoBehaviour
{
	public bool _isOpen { get; private set; }
	private Func<PlayState> m_GetState;
	private ActiveCondition m_Condition;
	private UnityAction<bool> m_OnChangeState;

	public void setPlayState(Func<PlayState> iGetState)
	{
		m_GetState = iGetState;
	}

	public void setGoalCondition(ActiveCondition iCondition)
	{
		m_Condition = iCondition;
	}

	public void setOnChangeStateEvent(UnityAction<bool> iAction)
	{
		m_OnChangeState = iAction;
	}

	private void Update()
	{
		if (m_GetState == null || m_Condition == null || m_GetState() != PlayState.Play)
		{
			return;
		}
		bool aOpen = m_Condition();
		if (aOpen != _isOpen)
		{
			_isOpen = aOpen;
			if (m_OnChangeState != null) m_OnChangeState(_isOpen);
		}
	}
}
