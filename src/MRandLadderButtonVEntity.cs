/*
 * Holds one random ladder button master row that pairs a trigger code with a ladder code.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：ランダム出現はしごボタン
/// </summary>
public class MRandLadderButtonVEntity : BaseVEntity<MRandLadderButtonVEntity>, ISaveLoad
{
	/// <summary>トリガーコード</summary>
	public string trigger_cd;
	/// <summary>出現するはしごコード</summary>
	public string ladder_cd;

	#region ISaveLoad

	/// <summary>
	/// Forwards to the base class load with the given SaveData.
	/// </summary>
	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
