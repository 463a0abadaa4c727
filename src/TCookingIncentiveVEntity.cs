/*
 * One cooking incentive with its code, name, description and avatar skill name, with ISaveLoad
 * calls handed to the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TCookingIncentiveVEntity : BaseVEntity<TCookingIncentiveVEntity>, ISaveLoad {
    public string incentive_cd;
    public string incentive_name;
    public string incentive_description;
    public string avatar_skill_name;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
