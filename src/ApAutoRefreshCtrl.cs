/*
 * Calls the shared static onRecovery callback when the app resumes from pause. It also calls it on
 * each OnEnable while m_firstFlag is false.
 */
using UnityEngine;
using UnityEngine.Events;

public class ApAutoRefreshCtrl : MonoBehaviour
{
	public static UnityAction onRecovery;

	[HideInInspector]
	public bool m_firstFlag = true;


	void OnEnable()
	{
		if( m_firstFlag ) { }
		else
		{
			if( onRecovery != null ) onRecovery();
		}
	}

	void OnApplicationPause( bool iPauseStatus )
	{
		if( iPauseStatus ) { }
		else
		{
			if( onRecovery != null ) onRecovery();
		}
	}
}
