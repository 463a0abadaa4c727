using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class TUserItemBoostVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<TUserItemBoostVEntity>.s_DataList = new List<TUserItemBoostVEntity>();
		foreach (string jsonString in jsonList) {
			TUserItemBoostVEntity vEntity = ScriptableObject.CreateInstance<TUserItemBoostVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<TUserItemBoostVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<TUserItemBoostVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			TUserItemBoostVEntity vEntity = ScriptableObject.CreateInstance<TUserItemBoostVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<TUserItemBoostVEntity>.s_DataList = dataList;
		BaseVEntity<TUserItemBoostVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<TUserItemBoostVEntity>.load ();
		dataList = BaseVEntity<TUserItemBoostVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<TUserItemBoostVEntity> dataList) {
		jsonList.Clear ();
		foreach (TUserItemBoostVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserItemBoostVEntity> dataList = new List<TUserItemBoostVEntity>();
}
