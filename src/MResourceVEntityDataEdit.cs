/*
 * Debug editor for MResourceVEntity. JSON strings in the Inspector are turned into records or
 * rebuilt from them, and the static BaseVEntity<MResourceVEntity>.s_DataList is saved or loaded
 * through the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MResourceVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MResourceVEntity> dataList = new List<MResourceVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<MResourceVEntity>.s_DataList = new List<MResourceVEntity>();

		foreach (var json in jsonList)
		{
			// created_at and updated_at are plain strings, so the JSON text sets them exactly as
			// written, with no date parsing.
			var v = ScriptableObject.CreateInstance<MResourceVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MResourceVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MResourceVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MResourceVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		// dataList becomes the static list itself; save then persists it and jsonList is rebuilt
		// to match.
		BaseVEntity<MResourceVEntity>.s_DataList = dataList;
		BaseVEntity<MResourceVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<MResourceVEntity>.load();
		dataList = BaseVEntity<MResourceVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MResourceVEntity> dataList)
	{
		// Cleared first, so the output has exactly one string per record, in list order.
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
