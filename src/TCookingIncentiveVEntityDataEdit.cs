using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class TCookingIncentiveVEntityDataEdit : MonoBehaviour {

	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug () {
		BaseVEntity<TCookingIncentiveVEntity>.s_DataList = new List<TCookingIncentiveVEntity>();
		foreach (string jsonString in jsonList) {
			TCookingIncentiveVEntity vEntity = ScriptableObject.CreateInstance<TCookingIncentiveVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			BaseVEntity<TCookingIncentiveVEntity>.s_DataList.Add (vEntity);
		}
		BaseVEntity<TCookingIncentiveVEntity>.save ();
	}
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug () {
		dataList.Clear ();
		foreach (string jsonString in jsonList) {
			TCookingIncentiveVEntity vEntity = ScriptableObject.CreateInstance<TCookingIncentiveVEntity> ();
			JsonUtility.FromJsonOverwrite(jsonString, vEntity);
			dataList.Add (vEntity);
		}
	}
	[ContextMenu("Save (Debug)")]
	public void saveDebug () {
		BaseVEntity<TCookingIncentiveVEntity>.s_DataList = dataList;
		BaseVEntity<TCookingIncentiveVEntity>.save ();
		setJsonsDebug (dataList);
	}
	[ContextMenu("Load (Debug)")]
	public void loadDebug () {
		BaseVEntity<TCookingIncentiveVEntity>.load ();
		dataList = BaseVEntity<TCookingIncentiveVEntity>.s_DataList;
		setJsonsDebug (dataList);
	}
	private void setJsonsDebug (List<TCookingIncentiveVEntity> dataList) {
		jsonList.Clear ();
		foreach (TCookingIncentiveVEntity vEntity in dataList) {
			jsonList.Add (JsonUtility.ToJson (vEntity));
		}
	}
	public List<string> jsonList = new List<string>();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TCookingIncentiveVEntity> dataList = new List<TCookingIncentiveVEntity>();
}
