/*
 * Stored per-stage record of stars, clear count and score; ISaveLoad calls simply forward to
 * BaseVEntity.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TUserStageVEntity : BaseVEntity<TUserStageVEntity>, ISaveLoad {
	public int stage_id;
	public int clear_star_num;
	public int clear_num;
	public int clear_score;

	void ISaveLoad.load(SaveData iSaveData) {
		base.load (iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData) {
		base.save (iSaveData);
	}
}
