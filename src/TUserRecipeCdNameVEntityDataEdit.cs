/*
 * Inspector tool for editing stored TUserRecipeCdNameVEntity records as JSON text. Its
 * context-menu commands move records between the visible jsonList, the hidden dataList and the
 * static BaseVEntity<TUserRecipeCdNameVEntity>.s_DataList, which save and load persist. The save
 * and load commands then rebuild jsonList, so the Inspector shows what was stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserRecipeCdNameVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string> ();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserRecipeCdNameVEntity> dataList = new List<TUserRecipeCdNameVEntity>();
	
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// The static list is replaced before any parsing, so a string JsonUtility rejects throws
		// mid-loop, leaves s_DataList partly filled and skips save.
		BaseVEntity<TUserRecipeCdNameVEntity>.s_DataList = new List<TUserRecipeCdNameVEntity>();
		foreach (string aJson in this.jsonList) {
			TUserRecipeCdNameVEntity aEntity = ScriptableObject.CreateInstance<TUserRecipeCdNameVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			BaseVEntity<TUserRecipeCdNameVEntity>.s_DataList.Add (aEntity);
		}
		BaseVEntity<TUserRecipeCdNameVEntity>.save ();
	}
	
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		this.dataList.Clear ();
		foreach (string aJson in this.jsonList) {
			TUserRecipeCdNameVEntity aEntity = ScriptableObject.CreateInstance<TUserRecipeCdNameVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			this.dataList.Add (aEntity);
		}
	}
	
	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// This assigns the list itself, not a copy, so later edits to dataList also change the
		// static store.
		BaseVEntity<TUserRecipeCdNameVEntity>.s_DataList = dataList;
		BaseVEntity<TUserRecipeCdNameVEntity>.save();
		setJsonsDebug (this.dataList);
	}
		
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<TUserRecipeCdNameVEntity>.load ();
		this.dataList = BaseVEntity<TUserRecipeCdNameVEntity>.s_DataList;
		setJsonsDebug (this.dataList);
	}
	
	private void setJsonsDebug(List<TUserRecipeCdNameVEntity> dataList) {
		this.jsonList.Clear ();
		foreach (TUserRecipeCdNameVEntity aEntity in dataList) {
			this.jsonList.Add (JsonUtility.ToJson (aEntity));
		}
	}
}
