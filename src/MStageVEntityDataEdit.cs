/*
 * Debug component for stage master data that turns Inspector JSON strings into MStageVEntity
 * records and back. It saves or loads them through the static
 * BaseVEntity<MStageVEntity>.s_DataList.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MStageVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MStageVEntity> dataList = new List<MStageVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<MStageVEntity>.s_DataList = new List<MStageVEntity>();

		foreach (var json in jsonList)
		{
			// stage_data is a string field, so its content must appear in the JSON as a string
			// value.
			var v = ScriptableObject.CreateInstance<MStageVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MStageVEntity>.s_DataList.Add(v);
		}

		// Runs once after every string is parsed, so the saved list holds all jsonList entries in
		// order.
		BaseVEntity<MStageVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MStageVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<MStageVEntity>.s_DataList = dataList;
		BaseVEntity<MStageVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<MStageVEntity>.load();
		// Shares the static list rather than copying it.
		dataList = BaseVEntity<MStageVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MStageVEntity> dataList)
	{
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
