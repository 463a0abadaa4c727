/*
 * Generic ScriptableObject base that keeps one static list per entity type T and writes it to
 * SaveData under T's name; addData registers with SaveData when it creates the list, and clear
 * unregisters and drops the list.
 */
using System;
using System.Collections.Generic;
using BR.PlayerPrefsManagement;
using UnityEngine;

public partial class EntityBase<T> : ScriptableObject where T : UnityEngine.Object, ISaveLoad{
    public static string s_SaveKey {get {return typeof(T).Name;}}

    /// <summary>
    /// Each closed type EntityBase&lt;T&gt; has its own static list; it is null until the first
    /// addData and again after clear.
    /// </summary>
    public static List<T> s_DataList = null;

    public static void addData(T iData) {
        if (s_DataList == null) {
            // Only play mode registers; in the editor the list is still created.
            if (Application.isPlaying) {
                SaveData.GetInstance().addRegister(s_SaveKey, iData);
            }
            s_DataList = new List<T>();
        }
        s_DataList.Add(iData);
    }
    public static void removeData(T iData) {
        if (s_DataList == null || !s_DataList.Contains(iData)) {
            return;
        }
        s_DataList.Remove(iData);
    }
    public static void save() {
        if (s_DataList == null) {
            return;
        }
        SaveData saveData = SaveData.GetInstance();
        int dataCount = s_DataList.Count;
        // For a type named Foo with two items, this writes ("", "Foo_count", 2), then ("0", "Foo",
        // json0) and ("1", "Foo", json1).
        saveData.set(string.Empty, s_SaveKey + "_count", dataCount);
        for (int i = 0; i < dataCount; ++i) {
            string json = JsonUtility.ToJson(s_DataList[i]);
            Debug.Log(json);
            saveData.set(i.ToString(), s_SaveKey, json);
        }
    }
    public static void clear() {
        SaveData saveData = SaveData.GetInstance();
        saveData.unregister(s_SaveKey);
        s_DataList = null;
    }

    #region implements ISaveLoad
    /// <summary>
    /// Both members ignore the SaveData they are given and call the static members.
    /// </summary>
    public void load(SaveData saveData) {
        load();
    }
    public void save(SaveData saveData) {
        save();
    }
    #endregion
}
