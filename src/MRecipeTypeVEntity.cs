/*
 * Holds one recipe type master row: a type code and its display name, both strings.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：レシピ種々
/// </summary>
public class MRecipeTypeVEntity : BaseVEntity<MRecipeTypeVEntity>, ISaveLoad
{
	/// <summary>レシピタイプ</summary>
	public string recipe_type;       // レシピタイプ
	/// <summary>レシピ名</summary>
	public string recipe_name;       //! レシピ名

	#region ISaveLoad

	/// <summary>
	/// Forwards unchanged to the base class load.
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
