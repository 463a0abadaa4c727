/*
 * Debug component that round-trips MMapVEntity records between Inspector JSON text and
 * BaseVEntity<MMapVEntity>.s_DataList, the static list that the base class save and load persist.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MMapVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MMapVEntity> dataList = new List<MMapVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<MMapVEntity>.s_DataList = new List<MMapVEntity>();

		foreach (var json in jsonList)
		{
			// Creates a new record for each string. The float angles and any other fields absent
			// from that string stay at their defaults.
			var v = ScriptableObject.CreateInstance<MMapVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MMapVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MMapVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		// After saveDebug or loadDebug, dataList may be the same object as s_DataList. In that
		// case this Clear empties that shared list as well.
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MMapVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<MMapVEntity>.s_DataList = dataList;
		BaseVEntity<MMapVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<MMapVEntity>.load();
		dataList = BaseVEntity<MMapVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MMapVEntity> dataList)
	{
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
