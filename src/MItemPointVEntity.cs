/*
 * Holds one point item master row with the same code, type, name and description fields as
 * MItemVEntity, plus an integer point.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：ポイントアイテム
/// </summary>
public class MItemPointVEntity : BaseVEntity<MItemPointVEntity>, ISaveLoad
{
	/// <summary>アイテムタイプ</summary>
	public string item_type;
	/// <summary>アイテムID</summary>
	public string item_cd;
	/// <summary>アイテム名</summary>
	public string item_name;
	/// <summary>アイテム説明</summary>
	public string item_description;
	/// <summary>ポイント</summary>
	public int point;

	#region ISaveLoad

	/// <summary>
	/// Both interface methods only forward to the base class load and save with the given SaveData.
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
