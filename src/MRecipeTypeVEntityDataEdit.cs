/*
 * Gives MRecipeTypeVEntity records four Inspector context-menu actions. They copy between
 * jsonList, dataList and the static BaseVEntity<MRecipeTypeVEntity>.s_DataList, and the save
 * actions then call the base class save.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MRecipeTypeVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MRecipeTypeVEntity> dataList = new List<MRecipeTypeVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		// Builds a separate list, so dataList and jsonList are left as they are. Only the static
		// list is replaced and saved.
		BaseVEntity<MRecipeTypeVEntity>.s_DataList = new List<MRecipeTypeVEntity>();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MRecipeTypeVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MRecipeTypeVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MRecipeTypeVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		// Fills dataList only; nothing is saved until saveDebug runs.
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MRecipeTypeVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		// Shares the list by reference, so later edits to dataList change the static data too.
		BaseVEntity<MRecipeTypeVEntity>.s_DataList = dataList;
		BaseVEntity<MRecipeTypeVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<MRecipeTypeVEntity>.load();
		dataList = BaseVEntity<MRecipeTypeVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MRecipeTypeVEntity> dataList)
	{
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
