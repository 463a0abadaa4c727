/*
 * A BaseVEntity record with category type and name strings, plus an editor component. Its
 * context-menu commands parse inspector JSON into entities, save the shared static list, and load
 * it back into the hidden dataList and JSON view.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MAvatarCategoryTypeVEntity : BaseVEntity<MAvatarCategoryTypeVEntity>, ISaveLoad {
    public string avatar_category_type;
    public string avatar_category_name;

    #region implements ISaveLoad

    /// <summary>
    /// Because explicit interface members are not reachable by simple name, the inner load and save
    /// calls go to other overloads, not to these methods.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}




public class MAvatarCategoryTypeVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MAvatarCategoryTypeVEntity> dataList = new List<MAvatarCategoryTypeVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// A new shared list is filled from jsonList and then saved; dataList keeps its old
		// contents.
		BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList = new List<MAvatarCategoryTypeVEntity>();
		foreach (string json in jsonList) {
			MAvatarCategoryTypeVEntity entity = ScriptableObject.CreateInstance<MAvatarCategoryTypeVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList.Add(entity);
		}
		MAvatarCategoryTypeVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// The hidden list is rebuilt from the text entries alone, without reading saved data.
		dataList.Clear();
		foreach (string json in jsonList) {
			MAvatarCategoryTypeVEntity entity = ScriptableObject.CreateInstance<MAvatarCategoryTypeVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// Sharing the reference means dataList and the static list stay one object after saving.
		BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList = dataList;
		MAvatarCategoryTypeVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// dataList adopts the list load placed in the static field; setJsonsDebug needs it to be
		// non-null.
		BaseVEntity<MAvatarCategoryTypeVEntity>.load();
		dataList = BaseVEntity<MAvatarCategoryTypeVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MAvatarCategoryTypeVEntity> dataList) {
		// Clearing first keeps jsonList the same length as dataList.
		jsonList.Clear();

		foreach (MAvatarCategoryTypeVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
