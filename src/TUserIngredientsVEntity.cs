/*
 * One ingredient stock row for a user: user id, ingredient code, name, description and count,
 * saved via the inherited load and save.
 */
using UnityEngine;

using BR.PlayerPrefsManagement;

public class TUserIngredientsVEntity : BaseVEntity<TUserIngredientsVEntity>, ISaveLoad {
    public int user_id;
    public string ingredient_cd;
    public string ingredient_name;
    public string ingredient_description;
    public int ingredient_num;

    void ISaveLoad.load (SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save (SaveData iSaveData) {
        this.save(iSaveData);
    }
}
