/*
 * Holds one sync record as four text fields and passes the save system's ISaveLoad calls to the
 * inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class SSyncVEntity : BaseVEntity<SSyncVEntity>, ISaveLoad {
    public string sync_type;
    public string tbl_idx;
    public string tbl_name;
    public string sync_datetime;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
