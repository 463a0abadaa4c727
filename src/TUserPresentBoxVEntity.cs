/*
 * One gift box entry with ids, title, description, dates, present details and a receipt flag,
 * saved via the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserPresentBoxVEntity : BaseVEntity<TUserPresentBoxVEntity>, ISaveLoad {
    public int present_box_id;
    public int user_id;
    public string title;
    public string description;
    public string present_date;
    public string expire_date;
    public string present_type;
    public string present_cd;
    public string present_name;
    /// <summary>
    /// present_num is text, unlike the int counts in other records, so arithmetic on it needs a
    /// parse.
    /// </summary>
    public string present_num;
    public string presenter_id;
    public string receipt_flg;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
