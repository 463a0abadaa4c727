/*
 * Lets MIngredientsAreaVEntity master rows be edited as JSON text in the Inspector. The rows are
 * written to or read from the static list kept by BaseVEntity<MIngredientsAreaVEntity>, whose save
 * and load persist it.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MIngredientsAreaVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MIngredientsAreaVEntity> dataList = new List<MIngredientsAreaVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		// A fresh list replaces whatever was loaded before. With an empty jsonList, an empty list
		// is saved.
		BaseVEntity<MIngredientsAreaVEntity>.s_DataList = new List<MIngredientsAreaVEntity>();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MIngredientsAreaVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MIngredientsAreaVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MIngredientsAreaVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MIngredientsAreaVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		// Assigns the reference, not a copy, so dataList and s_DataList become one list and later
		// edits to either show in both.
		BaseVEntity<MIngredientsAreaVEntity>.s_DataList = dataList;
		BaseVEntity<MIngredientsAreaVEntity>.save();
		// Rewrites jsonList from what was just saved, so three records give three JSON strings in
		// the same order.
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<MIngredientsAreaVEntity>.load();
		dataList = BaseVEntity<MIngredientsAreaVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MIngredientsAreaVEntity> dataList)
	{
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
