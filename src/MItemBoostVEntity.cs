/*
 * Holds one boost item master row: the common item code, type, name and description, plus a boost
 * type string and a float boost value.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：BOOSTアイテム
/// </summary>
public class MItemBoostVEntity : BaseVEntity<MItemBoostVEntity>, ISaveLoad
{
	/// <summary>アイテムタイプ</summary>
	public string item_type;
	/// <summary>アイテムID</summary>
	public string item_cd;
	/// <summary>アイテム名</summary>
	public string item_name;
	/// <summary>アイテム説明</summary>
	public string item_description;
	/// <summary>BOOSTタイプ</summary>
	public string boost_type;
	/// <summary>BOOST値</summary>
	public float boost_value;

	#region ISaveLoad

	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	/// <summary>
	/// Forwards to the base class save overload for the given SaveData.
	/// </summary>
	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
