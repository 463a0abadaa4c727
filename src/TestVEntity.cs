/*
 * Minimal test record with two string fields; ISaveLoad calls forward to BaseVEntity.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TestVEntity : BaseVEntity<TestVEntity>, ISaveLoad {
	public string user_id;
	public string user_name;

	void ISaveLoad.load(SaveData iSaveData) {
		base.load (iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData) {
		base.save (iSaveData);
	}
}
