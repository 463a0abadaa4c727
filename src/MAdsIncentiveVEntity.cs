/*
 * A BaseVEntity record whose public fields hold ads incentive data, together with an editor
 * component. The component's context-menu commands move entities between the inspector's JSON
 * strings, its own dataList, the shared static BaseVEntity list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MAdsIncentiveVEntity : BaseVEntity<MAdsIncentiveVEntity>, ISaveLoad {
    public string ads_key;
    public string incentive_type;
    public string incentive_cd;
    public string incentive_name;
    public string incentive_description;
    public int incentive_num;

    #region implements ISaveLoad

    /// <summary>
    /// An explicit interface member cannot be reached by its simple name, so this.load and
    /// this.save go to other overloads, not back to these methods.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}




public class MAdsIncentiveVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MAdsIncentiveVEntity> dataList = new List<MAdsIncentiveVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// Replaces the shared static list with entities parsed from jsonList, then persists it;
		// dataList is left as it was.
		BaseVEntity<MAdsIncentiveVEntity>.s_DataList = new List<MAdsIncentiveVEntity>();
		foreach (string json in jsonList) {
			MAdsIncentiveVEntity entity = ScriptableObject.CreateInstance<MAdsIncentiveVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MAdsIncentiveVEntity>.s_DataList.Add(entity);
		}
		MAdsIncentiveVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Rebuilds only the inspector list from the JSON strings; nothing is read from or written
		// to saved data.
		dataList.Clear();
		foreach (string json in jsonList) {
			MAdsIncentiveVEntity entity = ScriptableObject.CreateInstance<MAdsIncentiveVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// The static field gets the same List reference, so later edits to dataList also change
		// the shared list.
		BaseVEntity<MAdsIncentiveVEntity>.s_DataList = dataList;
		MAdsIncentiveVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<MAdsIncentiveVEntity>.load();
		// dataList takes whatever list load left in the static field, and setJsonsDebug needs that
		// list to be non-null.
		dataList = BaseVEntity<MAdsIncentiveVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MAdsIncentiveVEntity> dataList) {
		jsonList.Clear();

		foreach (MAdsIncentiveVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
