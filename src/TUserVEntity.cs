/*
 * Stored player profile record holding currencies, limits, options and account-switch fields. The
 * explicit ISaveLoad methods forward the SaveData to BaseVEntity's load and save.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

public class TUserVEntity : BaseVEntity<TUserVEntity>, ISaveLoad {
	/// <summary>
	/// Field names must match the JSON keys exactly, since JsonUtility maps keys to public fields
	/// by name; a renamed field silently keeps its default.
	/// </summary>
	public int user_id;
	public string user_name;
	public string comment;
	public string inquiry_id;
	public string avatar_cd;
	public string avatar_name;
	public string avatar_description;
	public int setout_id;
	public int ap;
	public int coin;
	public int money_free;
	public int money;
	public int avatar_box_limit_num;
	public int item_box_limit_num;
	public int ingredient_num;
	public int album_limit_num;
	public int stage_id;
	public int star_total_num;
	public int friend_stamp_num;
	public string option_bgm;
	public string option_se;
	public string option_push;
	public string ap_auto_return;
	public int age_year;
	public int age_month;
	public string age_type;
	public string debug_user_mark;
	public string mobile_switch_id;
	public string mobile_switch_pass;
	public string mobile_switch_at;
	public int ads_home_cnt;
	public string tutorial_type;

	void ISaveLoad.load(SaveData iSaveData) {
		base.load (iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData) {
		base.save (iSaveData);
	}
}
