using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class SSyncVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<SSyncVEntity>.s_DataList = new List<SSyncVEntity>();
		foreach (string jsonString in jsonList) {
			SSyncVEntity vEntity = ScriptableObject.CreateInstance<SSyncVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<SSyncVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<SSyncVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			SSyncVEntity vEntity = ScriptableObject.CreateInstance<SSyncVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<SSyncVEntity>.s_DataList = dataList;
		BaseVEntity<SSyncVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<SSyncVEntity>.load ();
		dataList = BaseVEntity<SSyncVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<SSyncVEntity> dataList) {
		jsonList.Clear ();
		foreach (SSyncVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<SSyncVEntity> dataList = new List<SSyncVEntity>();
}
