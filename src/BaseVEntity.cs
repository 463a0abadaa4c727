/*
 * Base of the M* (master) and T* (user) entities: a list per entity type, s_DataList, kept in
 * SaveData under the type's name. save() writes the list (in EntityBase); load() reads it back.
 */
using BR.PlayerPrefsManagement;
using UnityEngine;

public class BaseVEntity<T> : EntityBase<T> where T : BaseVEntity<T>, ISaveLoad {
}

public partial class EntityBase<T> {
    /// <summary>Reads back the list that save() wrote; nothing saved leaves s_DataList as it is.</summary>
    public static void load() {
        SaveData saveData = SaveData.GetInstance();
        if (!saveData.has(string.Empty, s_SaveKey + "_count")) {
            return;
        }
        int dataCount = saveData.get(string.Empty, s_SaveKey + "_count", 0);
        s_DataList = new System.Collections.Generic.List<T>();
        for (int i = 0; i < dataCount; ++i) {
            T entity = (T)(Object)ScriptableObject.CreateInstance(typeof(T));
            JsonUtility.FromJsonOverwrite(saveData.get(i.ToString(), s_SaveKey, "{}"), entity);
            s_DataList.Add(entity);
        }
    }
}
