/*
 * Inspector tool for MShopBoostItemVEntity that parses jsonList into records and saves them
 * through BaseVEntity<MShopBoostItemVEntity>.s_DataList. It also reloads that list and serializes
 * it back into jsonList.
 */
using UnityEngine;
using System.Collections.Generic;
using BR;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MShopBoostItemVEntityDataEdit : MonoBehaviour
{
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MShopBoostItemVEntity> dataList = new List<MShopBoostItemVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<MShopBoostItemVEntity>.s_DataList = new List<MShopBoostItemVEntity>();

		foreach (var json in jsonList)
		{
			// JsonUtility cannot construct a ScriptableObject, so an instance is created first and
			// the JSON overwrites its fields. Invalid JSON makes FromJsonOverwrite throw, so the
			// save below never runs.
			var v = ScriptableObject.CreateInstance<MShopBoostItemVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MShopBoostItemVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MShopBoostItemVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MShopBoostItemVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		// The static list is replaced by dataList itself, not a copy, before saving.
		BaseVEntity<MShopBoostItemVEntity>.s_DataList = dataList;
		BaseVEntity<MShopBoostItemVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		// After load, dataList is pointed at the static list and jsonList is regenerated from it.
		BaseVEntity<MShopBoostItemVEntity>.load();
		dataList = BaseVEntity<MShopBoostItemVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MShopBoostItemVEntity> dataList)
	{
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
