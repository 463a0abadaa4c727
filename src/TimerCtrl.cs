/*
 * The stage's time limit. timerAsysnc counts the rest down by Time.deltaTime each frame of play
 * (not while paused or stopped by the time-stop boost), shows it, and ends when the time is up.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimerCtrl
{
	const float FEW_SECONDS = 10f;	// 残りわずかとする秒数

	private UITimerCtrl m_UITimer;
	private UIFaceCtrl m_Face;
	private int m_LimitNum;
	private Func<PlayState> m_GetState;
	private float m_Rest;
	private bool m_IsStopped;

	/// <summary>Remaining whole seconds.</summary>
	public int _time { get { return Mathf.CeilToInt(Mathf.Max(0f, m_Rest)); } }

	public TimerCtrl(UITimerCtrl iUITimer, UIFaceCtrl iFace, int iLimitNum, Func<PlayState> iGetState)
	{
		m_UITimer = iUITimer;
		m_Face = iFace;
		m_LimitNum = iLimitNum;
		m_GetState = iGetState;
	}

	public IEnumerator timerAsysnc(int iLimitSeconds)
	{
		m_Rest = iLimitSeconds;
		bool aWasFew = false;
		while (m_Rest > 0f)
		{
			if (!m_IsStopped && m_GetState() == PlayState.Play)
			{
				m_Rest -= Time.deltaTime;
			}
			bool aFew = m_Rest <= FEW_SECONDS;
			if (aFew && !aWasFew && m_Face != null)
			{
				m_Face.StartCoroutine(m_Face.playOnFewTimeTextAsync());
			}
			aWasFew = aFew;
			m_UITimer.setTime(_time, m_LimitNum);
			m_UITimer.setLimitState(m_Rest <= 0f ? LimitState.Over : aFew ? LimitState.Few : LimitState.Default);
			yield return null;
		}
	}

	public void addTime(int iSeconds)
	{
		m_Rest += iSeconds;
	}

	public IEnumerator stopTimeAsync(float iSeconds)
	{
		m_IsStopped = true;
		yield return new WaitForSeconds(iSeconds);
		m_IsStopped = false;
	}
}
