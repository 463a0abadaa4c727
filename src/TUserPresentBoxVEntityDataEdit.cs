using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class TUserPresentBoxVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<TUserPresentBoxVEntity>.s_DataList = new List<TUserPresentBoxVEntity>();
		foreach (string jsonString in jsonList) {
			TUserPresentBoxVEntity vEntity = ScriptableObject.CreateInstance<TUserPresentBoxVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<TUserPresentBoxVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<TUserPresentBoxVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			TUserPresentBoxVEntity vEntity = ScriptableObject.CreateInstance<TUserPresentBoxVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<TUserPresentBoxVEntity>.s_DataList = dataList;
		BaseVEntity<TUserPresentBoxVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<TUserPresentBoxVEntity>.load ();
		dataList = BaseVEntity<TUserPresentBoxVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<TUserPresentBoxVEntity> dataList) {
		jsonList.Clear ();
		foreach (TUserPresentBoxVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserPresentBoxVEntity> dataList = new List<TUserPresentBoxVEntity>();
}
