/*
 * A BaseVEntity record of three code strings whose explicit ISaveLoad methods pass the SaveData on
 * to the other load and save overloads.
 */
using BR.PlayerPrefsManagement;
using UnityEngine;

public class MEnemySwitchVEntity : BaseVEntity<MEnemySwitchVEntity>, ISaveLoad {
    public string trigger_cd;
    public string spawn_cd;
    public string enemy_cd;

    #region implements ISaveLoad

    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}
