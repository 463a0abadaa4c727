/*
 * One user's area row: ids, name, lock image, mark x and y, and lock state.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserAreaVEntity : BaseVEntity<TUserAreaVEntity>, ISaveLoad {
    public int user_id;
    public int area_id;
    public string area_name;
    public string area_lock_img;
    public float area_mark_x;
    public float area_mark_y;
    public string area_lock_state;

    /// <summary>
    /// this.load binds to the inherited load, not to this explicit member, so it does not recurse.
    /// </summary>
    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
