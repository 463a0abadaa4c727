/*
 * A BaseVEntity record pairing an area id with a name, together with an editor component whose
 * context-menu commands convert between inspector JSON strings, a hidden entity list, the shared
 * static BaseVEntity list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MAreaIdNameVEntity : BaseVEntity<MAreaIdNameVEntity>, ISaveLoad {
    public int area_id;
    public string area_name;

    #region implements ISaveLoad

    /// <summary>
    /// Explicit implementations are not visible by simple name, so this.load and this.save resolve
    /// to other overloads and do not call themselves.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}




public class MAreaIdNameVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MAreaIdNameVEntity> dataList = new List<MAreaIdNameVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// Discards the shared list, fills a new one from the JSON strings, then saves it without
		// touching dataList.
		BaseVEntity<MAreaIdNameVEntity>.s_DataList = new List<MAreaIdNameVEntity>();
		foreach (string json in jsonList) {
			MAreaIdNameVEntity entity = ScriptableObject.CreateInstance<MAreaIdNameVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MAreaIdNameVEntity>.s_DataList.Add(entity);
		}
		MAreaIdNameVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Only dataList is rebuilt; saved data is not involved.
		dataList.Clear();
		foreach (string json in jsonList) {
			MAreaIdNameVEntity entity = ScriptableObject.CreateInstance<MAreaIdNameVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// dataList and the shared static list become the same object, so any change to one shows
		// in the other.
		BaseVEntity<MAreaIdNameVEntity>.s_DataList = dataList;
		MAreaIdNameVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// The list left by load becomes dataList; it must be non-null before setJsonsDebug
		// enumerates it.
		BaseVEntity<MAreaIdNameVEntity>.load();
		dataList = BaseVEntity<MAreaIdNameVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MAreaIdNameVEntity> dataList) {
		jsonList.Clear();

		foreach (MAreaIdNameVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
