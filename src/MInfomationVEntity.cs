/*
 * A BaseVEntity record of nine public fields, including start and end times kept as strings; its
 * explicit ISaveLoad methods forward the given SaveData to the other load and save overloads.
 */
using BR.PlayerPrefsManagement;
using UnityEngine;

public class MInfomationVEntity : BaseVEntity<MInfomationVEntity>, ISaveLoad {
    public int info_id;
    public string info_start_at;
    public string info_end_at;
    public string info_type;
    public string info_view_type;
    public string info_title;
    public string info_text;
    public string info_url;
    public string read_flg;

    #region implements ISaveLoad

    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}
