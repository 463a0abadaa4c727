/*
 * Context-menu tool for viewing and rewriting the stored TUserVEntity records as JSON. Strings in
 * jsonList are parsed into fresh ScriptableObject instances, and the save and load commands go
 * through the static BaseVEntity<TUserVEntity> list and its save and load.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string> ();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserVEntity> dataList = new List<TUserVEntity>();
	
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<TUserVEntity>.s_DataList = new List<TUserVEntity>();
		foreach (string aJson in this.jsonList) {
			TUserVEntity aEntity = ScriptableObject.CreateInstance<TUserVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			BaseVEntity<TUserVEntity>.s_DataList.Add (aEntity);
		}
		BaseVEntity<TUserVEntity>.save ();
	}
	
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Builds a separate preview list; nothing is saved, and s_DataList is left as it was.
		this.dataList.Clear ();
		foreach (string aJson in this.jsonList) {
			TUserVEntity aEntity = ScriptableObject.CreateInstance<TUserVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			this.dataList.Add (aEntity);
		}
	}
	
	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<TUserVEntity>.s_DataList = dataList;
		BaseVEntity<TUserVEntity>.save();
		setJsonsDebug (this.dataList);
	}
		
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<TUserVEntity>.load ();
		// dataList now refers to the loaded static list itself, so edits reach the store without a
		// copy step.
		this.dataList = BaseVEntity<TUserVEntity>.s_DataList;
		setJsonsDebug (this.dataList);
	}
	
	private void setJsonsDebug(List<TUserVEntity> dataList) {
		this.jsonList.Clear ();
		foreach (TUserVEntity aEntity in dataList) {
			this.jsonList.Add (JsonUtility.ToJson (aEntity));
		}
	}
}
