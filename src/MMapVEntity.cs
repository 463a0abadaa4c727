/*
 * Holds one map master row: an integer ID, a code, a name, a description and three float angles,
 * dir_x, dir_y and dir_z.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：マップ情報
/// </summary>
public class MMapVEntity : BaseVEntity<MMapVEntity>, ISaveLoad
{
	/// <summary>マップID</summary>
	public int map_id;
	/// <summary>マップコード</summary>
	public string map_cd;
	/// <summary>マップ名</summary>
	public string map_name;
	/// <summary>マップ説明</summary>
	public string map_description;
	/// <summary>周回時の回転角度X</summary>
	public float dir_x;
	/// <summary>周回時の回転角度Y</summary>
	public float dir_y;
	/// <summary>周回時の回転角度Z</summary>
	public float dir_z;

	#region ISaveLoad

	/// <summary>
	/// Explicit ISaveLoad load that forwards to the base class overload taking SaveData.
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
