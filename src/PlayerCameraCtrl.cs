/*
 * The stage camera: during play it follows the player from outside its tower at a fixed distance,
 * never higher than the depth set for the tower (the top dial). A jump makes it follow more
 * softly for a moment.
 */
using System;
using UnityEngine;

public class PlayerCameraCtrl : MonoBehaviour
{
	const float FOLLOW_SPEED = 5f;	// 追従の速さ
	const float JUMP_TIME = 0.6f;	// ジャンプ時のゆっくり追従する時間

	public float _depth { get; private set; }	// カメラの上限高さ
	private PlayerCtrl m_Player;
	private float m_Distance;
	private Func<PlayState> m_GetState;
	private float m_JumpTime;

	public void initialize(PlayerCtrl iPlayer, float iDistance, Func<PlayState> iGetState)
	{
		m_Player = iPlayer;
		m_Distance = iDistance;
		m_GetState = iGetState;
	}

	public void setDepth(float iDepth)
	{
		_depth = iDepth;
	}

	public void startJumpMove()
	{
		m_JumpTime = JUMP_TIME;
	}

	/// <summary>Where the camera stands to see the player.</summary>
	public Vector3 getTargetPosition()
	{
		Vector3 aTower = m_Player._dial == null ? Vector3.zero : m_Player._dial._tower.position;
		Vector3 aOut = m_Player.transform.position - new Vector3(aTower.x, m_Player.transform.position.y, aTower.z);
		Vector3 aPosition = m_Player.transform.position + (aOut.magnitude > 0f ? aOut / aOut.magnitude : Vector3.forward) * m_Distance;
		aPosition.y = Mathf.Min(aPosition.y, _depth);
		return aPosition;
	}

	private void LateUpdate()
	{
		if (m_Player == null || m_GetState() != PlayState.Play)
		{
			return;
		}
		m_JumpTime -= Time.deltaTime;
		float aRate = m_JumpTime > 0f ? FOLLOW_SPEED * 0.3f : FOLLOW_SPEED;
		transform.position = Vector3.Lerp(transform.position, getTargetPosition(), aRate * Time.deltaTime);
		transform.LookAt(m_Player.transform);
	}
}
