/*
 * One user boost item: count, selection and boost types, activation time and value, and product
 * id, count and price, saved via the inherited load and save.
 */
using UnityEngine;
using System;

using BR.PlayerPrefsManagement;

public class TUserItemBoostVEntity : BaseVEntity<TUserItemBoostVEntity>, ISaveLoad {
    public int user_id;
    public string item_cd;
    public string item_name;
    public string item_description;
    public int item_num;
    public string boost_selected_type;
    public string boost_type;
    public float boost_activate_time;
    public float boost_activate_value;
    /// <summary>
    /// Marked obsolete, so any code that reads or writes boost_value gets a compiler warning.
    /// </summary>
    [System.ObsoleteAttribute]
    public float boost_value;
    public int product_id;
    public int product_num;
    public int price_num;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }

}
