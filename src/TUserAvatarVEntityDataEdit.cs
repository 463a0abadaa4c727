using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class TUserAvatarVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<TUserAvatarListVEntity>.s_DataList = new List<TUserAvatarListVEntity>();
		foreach (string jsonString in jsonList) {
			TUserAvatarListVEntity vEntity = ScriptableObject.CreateInstance<TUserAvatarListVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<TUserAvatarListVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<TUserAvatarListVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			TUserAvatarListVEntity vEntity = ScriptableObject.CreateInstance<TUserAvatarListVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<TUserAvatarListVEntity>.s_DataList = dataList;
		BaseVEntity<TUserAvatarListVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<TUserAvatarListVEntity>.load ();
		dataList = BaseVEntity<TUserAvatarListVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<TUserAvatarListVEntity> dataList) {
		jsonList.Clear ();
		foreach (TUserAvatarListVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserAvatarListVEntity> dataList = new List<TUserAvatarListVEntity>();
}
