/*
 * One friend entry: both user ids, comment, avatar code, name, inquiry id, stage number, star
 * total and push life type, saved via the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserFriendListVEntity : BaseVEntity<TUserFriendListVEntity>, ISaveLoad {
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
