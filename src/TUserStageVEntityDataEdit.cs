/*
 * Editor-only bridge between JSON strings in the Inspector and the stored TUserStageVEntity list.
 * Each context-menu command parses or serializes with JsonUtility and reads or writes
 * BaseVEntity<TUserStageVEntity>.s_DataList before calling its static save or after calling load.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserStageVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string> ();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserStageVEntity> dataList = new List<TUserStageVEntity>();
	
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// Parsing goes straight into a new static list; an invalid string throws partway through,
		// so save never runs and s_DataList keeps only the entries before it.
		BaseVEntity<TUserStageVEntity>.s_DataList = new List<TUserStageVEntity>();
		foreach (string aJson in this.jsonList) {
			TUserStageVEntity aEntity = ScriptableObject.CreateInstance<TUserStageVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			BaseVEntity<TUserStageVEntity>.s_DataList.Add (aEntity);
		}
		BaseVEntity<TUserStageVEntity>.save ();
	}
	
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		this.dataList.Clear ();
		foreach (string aJson in this.jsonList) {
			TUserStageVEntity aEntity = ScriptableObject.CreateInstance<TUserStageVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			this.dataList.Add (aEntity);
		}
	}
	
	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<TUserStageVEntity>.s_DataList = dataList;
		BaseVEntity<TUserStageVEntity>.save();
		setJsonsDebug (this.dataList);
	}
		
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<TUserStageVEntity>.load ();
		// Shares the loaded list rather than copying it, so changing dataList changes s_DataList
		// too.
		this.dataList = BaseVEntity<TUserStageVEntity>.s_DataList;
		setJsonsDebug (this.dataList);
	}
	
	private void setJsonsDebug(List<TUserStageVEntity> dataList) {
		this.jsonList.Clear ();
		foreach (TUserStageVEntity aEntity in dataList) {
			this.jsonList.Add (JsonUtility.ToJson (aEntity));
		}
	}
}
