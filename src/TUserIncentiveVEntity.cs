/*
 * One incentive the user holds, with code, name, count and description; ISaveLoad calls hand the
 * save data to the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserIncentiveVEntity : BaseVEntity<TUserIncentiveVEntity>, ISaveLoad {
    public string incentive_cd;
    public string incentive_name;
    public int incentive_num;
    public string incentive_description; 

    void ISaveLoad.load (BR.PlayerPrefsManagement.SaveData iSaveData) {
        load(iSaveData);
    }
    void ISaveLoad.save (BR.PlayerPrefsManagement.SaveData iSaveData) {
        save(iSaveData);
    }
}
