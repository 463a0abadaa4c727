/*
 * One friend search result with the friend list's fields minus user_id and push_life_type;
 * ISaveLoad calls go to the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserFriendSearchVEntity : BaseVEntity<TUserFriendSearchVEntity>, ISaveLoad {
    public int friend_user_id;
    public string comment;
    public string avatar_cd;
    public string friend_user_name;
    public string inquiry_id;
    public string stage_no;
    public int star_total_num;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        save (iSaveData);
    }
}
