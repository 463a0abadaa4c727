/*
 * A BaseVEntity record of ad settings, together with an editor component whose context-menu
 * commands move MAdsVEntity objects between JSON strings in the inspector, the component's hidden
 * dataList, the shared static list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MAdsVEntity : BaseVEntity<MAdsVEntity>, ISaveLoad {
	public string ads_key;
	public string rate;
	public string condition1;
	public string condition2;
	public int memory_mb;
	public int timeout_sec;

	#region implements ISaveLoad

	/// <summary>
	/// These explicit ISaveLoad members cannot be called by simple name, so the calls inside them
	/// reach other load and save overloads.
	/// </summary>
	void ISaveLoad.load(SaveData iSaveData) {
		this.load(iSaveData);
	}
	void ISaveLoad.save(SaveData iSaveData) {
		this.save(iSaveData);
	}

	#endregion
}




public class MAdsVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MAdsVEntity> dataList = new List<MAdsVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// A fresh static list is built from jsonList and then saved; the component's dataList does
		// not change.
		BaseVEntity<MAdsVEntity>.s_DataList = new List<MAdsVEntity>();
		foreach (string json in jsonList) {
			MAdsVEntity entity = ScriptableObject.CreateInstance<MAdsVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MAdsVEntity>.s_DataList.Add(entity);
		}
		MAdsVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		dataList.Clear();
		foreach (string json in jsonList) {
			MAdsVEntity entity = ScriptableObject.CreateInstance<MAdsVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// The component and the shared static field now point to one list, not to copies.
		BaseVEntity<MAdsVEntity>.s_DataList = dataList;
		MAdsVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// After load, the component adopts the static list; setJsonsDebug iterates over it, so
		// that list must not be null.
		BaseVEntity<MAdsVEntity>.load();
		dataList = BaseVEntity<MAdsVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MAdsVEntity> dataList) {
		// Clears and refills jsonList so the text shown matches the entities.
		jsonList.Clear();

		foreach (MAdsVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
