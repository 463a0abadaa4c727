/*
 * Editor component for MItemBoostVEntity lists. Its context-menu commands move entities between
 * inspector JSON strings, the hidden dataList, the shared BaseVEntity<MItemBoostVEntity> static
 * list and saved data.
 */
using BR.PlayerPrefsManagement;
using System.Collections.Generic;
using UnityEngine;

public class MBoostVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string>();

	[HideInInspector] public string elementName = "id";

	[HideInInspector] public List<MItemBoostVEntity> dataList = new List<MItemBoostVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// Parses each JSON string into a new entity for a fresh shared list, then saves it;
		// dataList is not touched.
		BaseVEntity<MItemBoostVEntity>.s_DataList = new List<MItemBoostVEntity>();
		foreach (string json in jsonList) {
			MItemBoostVEntity entity = ScriptableObject.CreateInstance<MItemBoostVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			BaseVEntity<MItemBoostVEntity>.s_DataList.Add(entity);
		}
		MItemBoostVEntity.save();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Rebuilds dataList from jsonList alone, without reading saved data.
		dataList.Clear();
		foreach (string json in jsonList) {
			MItemBoostVEntity entity = ScriptableObject.CreateInstance<MItemBoostVEntity>();
			JsonUtility.FromJsonOverwrite(json, entity);
			dataList.Add(entity);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// The shared static field takes the same list reference, so later edits to dataList change
		// it too.
		BaseVEntity<MItemBoostVEntity>.s_DataList = dataList;
		MItemBoostVEntity.save();

		setJsonsDebug(dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		// dataList becomes the list load left in the static field; setJsonsDebug needs that list
		// to be non-null.
		BaseVEntity<MItemBoostVEntity>.load();
		dataList = BaseVEntity<MItemBoostVEntity>.s_DataList;

		setJsonsDebug(dataList);
	}

	void setJsonsDebug(List<MItemBoostVEntity> dataList) {
		jsonList.Clear();

		foreach (MItemBoostVEntity data in dataList) {
			jsonList.Add(JsonUtility.ToJson(data));
		}
	}
}
