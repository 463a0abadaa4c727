/*
 * Pairs a recipe code with its name and passes ISaveLoad calls to the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserRecipeCdNameVEntity : BaseVEntity<TUserRecipeCdNameVEntity>, ISaveLoad {
    public string recipe_cd;
    public string recipe_name;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
