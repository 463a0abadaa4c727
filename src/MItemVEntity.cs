/*
 * Holds one item master row with code, type, name and description, all as strings. The boost and
 * point item records repeat these fields.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：アイテム
/// </summary>
public class MItemVEntity : BaseVEntity<MItemVEntity>, ISaveLoad
{
	/// <summary>アイテムタイプ</summary>
	public string item_type;
	/// <summary>アイテムID</summary>
	public string item_cd;
	/// <summary>アイテム名</summary>
	public string item_name;
	/// <summary>アイテム説明</summary>
	public string item_description;

	#region ISaveLoad

	/// <summary>
	/// Forwards to the base class load for SaveData.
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
