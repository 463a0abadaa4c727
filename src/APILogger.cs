/*
 * Log of the app's server calls and errors, written to the debug log.
 */
using UnityEngine;

public class APILogger
{
	public void Log(string iMessage)
	{
		Debug.Log(iMessage);
	}

	public void Log(LogType iType, string iMessage)
	{
		Debug.Log(iType + ": " + iMessage);
	}

	public void LogFormat(LogType iType, string iFormat, params object[] iArgs)
	{
		Debug.Log(iType + ": " + string.Format(iFormat, iArgs));
	}

	public void LogError(string iMessage)
	{
		Debug.LogError(iMessage);
	}
}
