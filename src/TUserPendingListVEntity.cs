/*
 * One pending friend entry with the friend list's fields; as its own BaseVEntity type argument it
 * gets a separate static s_DataList.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserPendingListVEntity : BaseVEntity<TUserPendingListVEntity>, ISaveLoad {
    public int user_id;
    public int friend_user_id;
    public string comment;
    public string avatar_cd;
    public string friend_user_name;
    public string inquiry_id;
    public string stage_no;
    public int star_total_num;
    public string push_life_type;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        save(iSaveData);
    }
}
