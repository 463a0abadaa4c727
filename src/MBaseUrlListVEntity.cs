/*
 * A BaseVEntity record of four path strings; its explicit ISaveLoad members forward to the other
 * load and save overloads.
 */
using BR.PlayerPrefsManagement;
using UnityEngine;

public class MBaseUrlListVEntity : BaseVEntity<MBaseUrlListVEntity>, ISaveLoad {
    public string api_path;
    public string asset_path;
    public string web_path;
	public string event_banner_path;

    #region implements ISaveLoad

    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        save(iSaveData);
    }

	#endregion
}
