/*
 * A BaseVEntity record linking avatar and recipe codes to a recipe name, with an editor component
 * whose context-menu commands convert between JSON text, a hidden entity list, the shared static
 * list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MAvatarRecipeListVEntity : BaseVEntity<MAvatarRecipeListVEntity>, ISaveLoad {
    public string avatar_cd;
    public string recipe_cd;
    public string recipe_name;

    #region implements ISaveLoad

    /// <summary>
    /// The explicit members forward to the load and save overloads that are visible by simple name,
    /// so these methods do not recurse.
    /// </summary>
    void ISaveLoad.load(SaveData iSaveData) {
        this.load(iSaveData);
    }
    void ISaveLoad.save(SaveData iSaveData) {
        this.save(iSaveData);
    }

    #endregion
}




public class MAvatarRecipeListVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MAvatarRecipeListVEntity> dataList = new List<MAvatarRecipeListVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// Builds a new shared list from the JSON strings and persists it; the component's own list
		// is not changed.
		BaseVEntity<MAvatarRecipeListVEntity>.s_DataList = new List<MAvatarRecipeListVEntity>();
		foreach (string json in jsonList) {
			MAvatarRecipeListVEntity entity = ScriptableObject.CreateInstance<MAvatarRecipeListVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MAvatarRecipeListVEntity>.s_DataList.Add(entity);
		}
		MAvatarRecipeListVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Parses jsonList into dataList only, leaving saved data and the static list alone.
		dataList.Clear();
		foreach (string json in jsonList) {
			MAvatarRecipeListVEntity entity = ScriptableObject.CreateInstance<MAvatarRecipeListVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// No copy is made here: the static field and dataList refer to the same list after this
		// line.
		BaseVEntity<MAvatarRecipeListVEntity>.s_DataList = dataList;
		MAvatarRecipeListVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// Whatever list load leaves in the static field becomes dataList, and it must be non-null
		// for the foreach in setJsonsDebug.
		BaseVEntity<MAvatarRecipeListVEntity>.load();
		dataList = BaseVEntity<MAvatarRecipeListVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MAvatarRecipeListVEntity> dataList) {
		// The JSON view is rebuilt from scratch, one string per entity.
		jsonList.Clear();

		foreach (MAvatarRecipeListVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
