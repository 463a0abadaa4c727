/*
 * One item the user owns: code, name, description, count, id, type number, image and acquired
 * count, saved through the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserItemVEntity : BaseVEntity<TUserItemVEntity>, ISaveLoad {
    public int user_id;
    public string item_cd;
    public string item_name;
    public string item_description;
    public int item_num;
    public int item_id;
    public int item_type;
    public string item_img;
    public int acquired_num;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
