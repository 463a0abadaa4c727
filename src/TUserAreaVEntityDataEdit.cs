using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class TUserAreaVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<TUserAreaVEntity>.s_DataList = new List<TUserAreaVEntity>();
		foreach (string jsonString in jsonList) {
			TUserAreaVEntity vEntity = ScriptableObject.CreateInstance<TUserAreaVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<TUserAreaVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<TUserAreaVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			TUserAreaVEntity vEntity = ScriptableObject.CreateInstance<TUserAreaVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<TUserAreaVEntity>.s_DataList = dataList;
		BaseVEntity<TUserAreaVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<TUserAreaVEntity>.load ();
		dataList = BaseVEntity<TUserAreaVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<TUserAreaVEntity> dataList) {
		jsonList.Clear ();
		foreach (TUserAreaVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserAreaVEntity> dataList = new List<TUserAreaVEntity>();
}
