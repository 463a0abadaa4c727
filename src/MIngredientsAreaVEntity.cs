/*
 * Holds one ingredient-area master row that links a recipe code and an ingredient code to an area
 * and a stage, each given by ID and by name.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：素材エリア
/// </summary>
public class MIngredientsAreaVEntity : BaseVEntity<MIngredientsAreaVEntity>, ISaveLoad
{
	/// <summary> レシピコード </summary>
	public string recipe_cd;
	/// <summary> 素材コード </summary>
	public string ingredient_cd;
	/// <summary> エリアID </summary>
	public int area_id;
	/// <summary> エリア名 </summary>
	public string area_name;
	/// <summary> ステージID </summary>
	public int stage_id;
    /// <summary> ステージ名 </summary>
    public string stage_name;

    #region ISaveLoad

    /// <summary>
    /// Explicit ISaveLoad methods forward to the base class overloads taking SaveData, so this type
    /// adds no storage logic of its own.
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
