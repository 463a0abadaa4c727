using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class TUserItemVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<TUserItemVEntity>.s_DataList = new List<TUserItemVEntity>();
		foreach (string jsonString in jsonList) {
			TUserItemVEntity vEntity = ScriptableObject.CreateInstance<TUserItemVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<TUserItemVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<TUserItemVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			TUserItemVEntity vEntity = ScriptableObject.CreateInstance<TUserItemVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<TUserItemVEntity>.s_DataList = dataList;
		BaseVEntity<TUserItemVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<TUserItemVEntity>.load ();
		dataList = BaseVEntity<TUserItemVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<TUserItemVEntity> dataList) {
		jsonList.Clear ();
		foreach (TUserItemVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserItemVEntity> dataList = new List<TUserItemVEntity>();
}
