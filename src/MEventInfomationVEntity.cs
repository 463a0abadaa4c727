/*
 * A BaseVEntity record of an area id, area name and URL string, plus an editor component whose
 * context-menu commands move entities between JSON text, the hidden dataList, the shared static
 * list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MEventInfomationVEntity : BaseVEntity<MEventInfomationVEntity>, ISaveLoad {
    public int area_id;
    public string area_name;
    public string area_infomation_url;

    #region implements ISaveLoad

    /// <summary>
    /// These explicit members cannot be called by simple name, so the inner this.load and this.save
    /// calls go to other overloads and do not recurse.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}




public class MEventInfomationVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MEventInfomationVEntity> dataList = new List<MEventInfomationVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// A fresh shared list is filled from jsonList and then saved; dataList keeps its contents.
		BaseVEntity<MEventInfomationVEntity>.s_DataList = new List<MEventInfomationVEntity>();
		foreach (string json in jsonList) {
			MEventInfomationVEntity entity = ScriptableObject.CreateInstance<MEventInfomationVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MEventInfomationVEntity>.s_DataList.Add(entity);
		}
		MEventInfomationVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Only dataList changes here; neither storage nor the static list is read.
		dataList.Clear();
		foreach (string json in jsonList) {
			MEventInfomationVEntity entity = ScriptableObject.CreateInstance<MEventInfomationVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// One list object is now shared between the component and the static field, not copied.
		BaseVEntity<MEventInfomationVEntity>.s_DataList = dataList;
		MEventInfomationVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// The list that load leaves in the static field becomes dataList, and setJsonsDebug
		// requires it to be non-null.
		BaseVEntity<MEventInfomationVEntity>.load();
		dataList = BaseVEntity<MEventInfomationVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MEventInfomationVEntity> dataList) {
		// The JSON view is cleared so it ends up holding exactly one string per entity.
		jsonList.Clear();

		foreach (MEventInfomationVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
