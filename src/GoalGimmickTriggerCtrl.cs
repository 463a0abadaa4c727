/*
 * A switch that counts toward the gimmick clear condition: it turns on once the player touches it
 * and then tells its listener (itself, true).
 */
using UnityEngine;
using UnityEngine.Events;

public class GoalGimmickTriggerCtrl : MonoBehaviour
{
	public bool _isOn { get; private set; }
	private UnityAction<GoalGimmickTriggerCtrl, bool> m_OnEnabled;

	public void setOnEnabledEvent(UnityAction<GoalGimmickTriggerCtrl, bool> iAction)
	{
		m_OnEnabled = iAction;
	}

	public void turnOn()
	{
		if (_isOn)
		{
			return;
		}
		_isOn = true;
		if (m_OnEnabled != null) m_OnEnabled(this, _isOn);
	}
}
