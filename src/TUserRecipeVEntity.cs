/*
 * Stored recipe record, filled field by field from JSON by JsonUtility; its explicit ISaveLoad
 * methods only forward the SaveData to the inherited BaseVEntity load and save.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TUserRecipeVEntity : BaseVEntity<TUserRecipeVEntity>, ISaveLoad {
	public string recipe_cd;
	public string recipe_no;
	public string recipe_name;
	public string recipe_description;
	public string recipe_type;
	public string avatar_cd;
	public int area_id;
	public string area_name;
	public string possess_flg;
	public int coock_num;

	void ISaveLoad.load(SaveData iSaveData) {
		base.load (iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData) {
		base.save (iSaveData);
	}
}
