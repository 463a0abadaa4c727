/*
 * A BaseVEntity record of seven public fields; the unqualified load and save calls in its explicit
 * ISaveLoad methods reach other overloads, not themselves.
 */
using BR.PlayerPrefsManagement;
using UnityEngine;

public class MEnemyVEntity : BaseVEntity<MEnemyVEntity>, ISaveLoad {
	public int enemy_id;
	public string enemy_cd;
	public string enemy_name;
	public string enemy_description;
	public int damage_num;
	public string move_type;
	public float move_speed;

	#region implements ISaveLoad

	void ISaveLoad.load(SaveData iSaveData) {
		load(iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData) {
		save(iSaveData);
	}

	#endregion
}
