/*
 * Stored treasure-box record; find_at, open_start_at and receipt_at stay strings exactly as JSON
 * supplied them, and ISaveLoad load and save only forward the SaveData to BaseVEntity.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TUserTreasureBoxList : BaseVEntity<TUserTreasureBoxList>, ISaveLoad {
	public int treasure_box_id;
	public string treasure_cd;
	public string treasure_box_name;
	public string treasure_box_description;
	public int lock_time;
	public int area_id;
	public int stage_id;
	public string find_at;
	public string open_start_at;
	public string receipt_at;
	public string unlock_state_type;

	void ISaveLoad.load (SaveData iSaveData) {
		base.load (iSaveData);
	}

	void ISaveLoad.save (SaveData iSaveData) {
		base.save (iSaveData);
	}
}
