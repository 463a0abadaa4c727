/*
 * An enemy walking around its dial at its move speed (degrees a second; move_type "0" stands
 * still). Touching it damages the player by damage_num. The time-stop boost halts it.
 */
using System;
using UnityEngine;

public class EnemyCtrl : MonoBehaviour
{
	public MEnemyVEntity _entity { get; private set; }
	public bool _isStopped;	// 時間停止中
	private Func<PlayState> m_GetState;

	public void setup(MEnemyVEntity iEntity, Func<PlayState> iGetState)
	{
		_entity = iEntity;
		m_GetState = iGetState;
	}

	private void Update()
	{
		if (_entity == null || _isStopped || m_GetState == null || m_GetState() != PlayState.Play || _entity.move_type == "0")
		{
			return;
		}
		Vector3 aAngles = transform.localEulerAngles;
		aAngles.y = Mathf.Repeat(aAngles.y + _entity.move_speed * Time.deltaTime, 360f);
		transform.localEulerAngles = aAngles;
		DialCtrl.place(transform, aAngles.y);
	}
}
