/*
 * Inspector debug tool that moves MInfomationVEntity records between a list of JSON strings, the
 * editable dataList, and the static BaseVEntity<MInfomationVEntity>.s_DataList that save() and
 * load() persist. Each context-menu action reads one of these and overwrites another.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// データベースのデータ編集
/// </summary>
public class MInfomationVEntityDataEdit : MonoBehaviour
{
	/// <summary>
	/// One JSON object per record. The two "from Jsons" actions read this list, and saveDebug and
	/// loadDebug rewrite it.
	/// </summary>
	public List<string> jsonList = new List<string>();

	/// <summary>The element name for debug</summary>
	[HideInInspector]
	public string elementName = "id";
	/// <summary>The data list for debug</summary>
	[HideInInspector]
	public List<MInfomationVEntity> dataList = new List<MInfomationVEntity>();

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug()
	{
		BaseVEntity<MInfomationVEntity>.s_DataList = new List<MInfomationVEntity>();

		foreach (var json in jsonList)
		{
			// CreateInstance is needed because the record type is a ScriptableObject, and
			// JsonUtility can fill such objects only by overwriting an existing instance.
			var v = ScriptableObject.CreateInstance<MInfomationVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			BaseVEntity<MInfomationVEntity>.s_DataList.Add(v);
		}

		BaseVEntity<MInfomationVEntity>.save();
	}

	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug()
	{
		dataList.Clear();

		foreach (var json in jsonList)
		{
			var v = ScriptableObject.CreateInstance<MInfomationVEntity>();
			JsonUtility.FromJsonOverwrite(json, v);
			dataList.Add(v);
		}
	}

	[ContextMenu("Save (Debug)")]
	public void saveDebug()
	{
		BaseVEntity<MInfomationVEntity>.s_DataList = dataList;
		BaseVEntity<MInfomationVEntity>.save();
		setJsonsDebug(dataList);
	}

	[ContextMenu("Load (Debug)")]
	public void loadDebug()
	{
		BaseVEntity<MInfomationVEntity>.load();
		dataList = BaseVEntity<MInfomationVEntity>.s_DataList;
		setJsonsDebug(dataList);
	}

	private void setJsonsDebug(List<MInfomationVEntity> dataList)
	{
		jsonList.Clear();
		foreach (var v in dataList)
		{
			jsonList.Add(JsonUtility.ToJson(v));
		}
	}
}
