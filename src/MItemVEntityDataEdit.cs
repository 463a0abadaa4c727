/*
 * Inspector menu actions that convert MItemVEntity records between JSON strings and the static
 * list BaseVEntity<MItemVEntity>.s_DataList. The list is then persisted or reloaded through the
 * base class save and load.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MItemVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MItemVEntity> dataList = new List<MItemVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<MItemVEntity>.s_DataList = new List<MItemVEntity>();

		foreach (var json in jsonList)
		{
			// Any field missing from the JSON keeps its initial value, since FromJsonOverwrite
			// sets only the keys present.
			var v = ScriptableObject.CreateInstance<MItemVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MItemVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MItemVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MItemVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<MItemVEntity>.s_DataList = dataList;
		BaseVEntity<MItemVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		// dataList then refers to that same list, not a copy, so changing it changes the static
		// data too.
		BaseVEntity<MItemVEntity>.load();
		dataList = BaseVEntity<MItemVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MItemVEntity> dataList)
	{
		// Cleared first so the text mirrors the list exactly.
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
