using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class MTutorialVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<MTutorialVEntity>.s_DataList = new List<MTutorialVEntity>();
		foreach (string jsonString in jsonList) {
			MTutorialVEntity vEntity = ScriptableObject.CreateInstance<MTutorialVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<MTutorialVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<MTutorialVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			MTutorialVEntity vEntity = ScriptableObject.CreateInstance<MTutorialVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<MTutorialVEntity>.s_DataList = dataList;
		BaseVEntity<MTutorialVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<MTutorialVEntity>.load ();
		dataList = BaseVEntity<MTutorialVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<MTutorialVEntity> dataList) {
		jsonList.Clear ();
		foreach (MTutorialVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<MTutorialVEntity> dataList = new List<MTutorialVEntity>();
}
