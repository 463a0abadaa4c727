/*
 * Holds one obstacle button master row that maps a trigger code to a spawn code and an obstacle
 * code, all strings.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：障害物ボタン
/// </summary>
public class MObstacleButtonVEntity : BaseVEntity<MObstacleButtonVEntity>, ISaveLoad
{
	/// <summary>トリガーコード</summary>
	public string trigger_cd;
	/// <summary>出現物コード</summary>
	public string spawn_cd;
	/// <summary>出現障害物コード</summary>
	public string obstacle_cd;

	#region ISaveLoad

	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	/// <summary>
	/// Forwards to the base class save.
	/// </summary>
	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
