/*
 * A record of the stage being played, kept in PlayerPrefs so that a play cut off (the app killed
 * mid-stage) can be reported as failed on the next start: the stage id and each boost used, as the
 * boost entity's JSON. Sc11Stage saves it after each boost; SceneCtrl loads, sends and deletes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageInterruptedData : ScriptableObject
{
	const string KEY = "StageInterruptedData";

	public int _stageId;								// プレイ中のステージID
	public List<string> _usedBoosts = new List<string>();	// 使用したブースト(JSON)

	public void setStageId(int iStageId)
	{
		_stageId = iStageId;
	}

	public void addUsedBoost(TUserItemBoostVEntity iBoost)
	{
		_usedBoosts.Add(JsonUtility.ToJson(iBoost));
	}

	public static bool hasInterrupted()
	{
		return PlayerPrefs.HasKey(KEY);
	}

	public static void save(StageInterruptedData iData)
	{
		PlayerPrefs.SetString(KEY, JsonUtility.ToJson(iData));
		PlayerPrefs.Save();
	}

	/// <summary>The stored record, or null when none is stored.</summary>
	public static StageInterruptedData load()
	{
		if (!hasInterrupted())
		{
			return null;
		}
		StageInterruptedData aData = CreateInstance<StageInterruptedData>();
		JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString(KEY), aData);
		return aData;
	}

	public static void delete()
	{
		PlayerPrefs.DeleteKey(KEY);
		PlayerPrefs.Save();
	}
}
