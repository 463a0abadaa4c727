/*
 * One incentive item for an area and treasure code, carrying its type, item code, name,
 * description and count; ISaveLoad passes to the base.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TIncentiveItemVEntity : BaseVEntity<TIncentiveItemVEntity>, ISaveLoad {
    public int area_id;
    public string treasure_cd;
    public string incentive_type;
    public string incentive_item_cd;
    public string incentive_item_name;
    public string incentive_item_description;
    public int incentive_num;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }
}
