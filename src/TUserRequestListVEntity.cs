/*
 * Stored friend-request record; the unqualified save call resolves to the inherited BaseVEntity
 * method, because an explicit interface member cannot be called by its simple name.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TUserRequestListVEntity : BaseVEntity<TUserRequestListVEntity>, ISaveLoad {
	public int user_id;
	public int friend_user_id;
	public string comment;
	public string avatar_cd;
	public string friend_user_name;
	public string inquiry_id;
	public string stage_no;
	public int star_total_num;
	public string push_life_type;

	void ISaveLoad.load(SaveData iSaveData) {
		base.load(iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData) {
		save(iSaveData);
	}
}
