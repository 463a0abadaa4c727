/*
 * Stored record linking a recipe_cd to one ingredient with its required and possessed counts; the
 * explicit ISaveLoad methods pass the SaveData straight to BaseVEntity's load and save.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TUserRecipeIngredientsVEntity : BaseVEntity<TUserRecipeIngredientsVEntity>, ISaveLoad {
	public string recipe_cd;
	public string ingredient_cd;
	public string ingredient_name;
	public string ingredient_description;
	public int ingredient_num;
	public int possess_num;
	public string lack_flg;

	void ISaveLoad.load(SaveData iSaveData) {
		base.load (iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData) {
		base.save (iSaveData);
	}
}
