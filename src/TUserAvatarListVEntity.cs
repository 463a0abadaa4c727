/*
 * One avatar entry: codes and text, move and jump tuning, collection scale, angle and offset,
 * rarity, category, event type, count and string flags, saved via the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserAvatarListVEntity : BaseVEntity<TUserAvatarListVEntity>, ISaveLoad {
    /// <summary>
    /// Field names are the JsonUtility keys, so renaming one leaves that value at its default when
    /// older JSON text is read.
    /// </summary>
    public string avatar_cd;
    /// <summary>Position in the shown list, set on the client.</summary>
    public int id;
    public string avatar_no;
    public string avatar_name;
    public string vehicle_cd;
    public string description;
    public string skill_type;
    public float move_speed;
    public float jump_power;
    public float jump_time;
    public float collection_scale;
    public float collection_angle;
    public float collection_relative_x;
    public float collection_relative_y;
    public int rarity;
    public string avatar_category_type;
    public string recipe_cd;
    public string avatar_event_type;
    public string read_flg;
    public int avatar_num;
    public string favorite_flg;
    public string my_avater_flg;
    public string lock_state_flg;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
