/*
 * A BaseVEntity record with skill type and name strings, with an editor component whose
 * context-menu commands move entities between inspector JSON, the hidden dataList, the shared
 * static list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MAvatarSkillTypeVEntity : BaseVEntity<MAvatarSkillTypeVEntity>, ISaveLoad {
    public string skill_type;
    public string skill_name;

    #region implements ISaveLoad

    /// <summary>
    /// An explicit interface member is not reachable as this.load or this.save, so these calls go
    /// to other overloads.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}




public class MAvatarSkillTypeVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MAvatarSkillTypeVEntity> dataList = new List<MAvatarSkillTypeVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// The shared list is rebuilt from jsonList and then persisted; dataList is not changed.
		BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList = new List<MAvatarSkillTypeVEntity>();
		foreach (string json in jsonList) {
			MAvatarSkillTypeVEntity entity = ScriptableObject.CreateInstance<MAvatarSkillTypeVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList.Add(entity);
		}
		MAvatarSkillTypeVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Only the in-component list is refreshed from the text; nothing is loaded from storage.
		dataList.Clear();
		foreach (string json in jsonList) {
			MAvatarSkillTypeVEntity entity = ScriptableObject.CreateInstance<MAvatarSkillTypeVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// After this assignment there is one list object shared by the component and the static
		// field.
		BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList = dataList;
		MAvatarSkillTypeVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// The static list set by load becomes dataList; a null list would fail in setJsonsDebug.
		BaseVEntity<MAvatarSkillTypeVEntity>.load();
		dataList = BaseVEntity<MAvatarSkillTypeVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MAvatarSkillTypeVEntity> dataList) {
		// Starts from an empty list so stale strings don't remain.
		jsonList.Clear();

		foreach (MAvatarSkillTypeVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
