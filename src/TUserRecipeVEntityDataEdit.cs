/*
 * Debug component for TUserRecipeVEntity data that converts between hand-written JSON strings and
 * entity instances. Context-menu commands save through, or load into, the static
 * BaseVEntity<TUserRecipeVEntity> list, and then regenerate jsonList from the entities.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserRecipeVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string> ();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserRecipeVEntity> dataList = new List<TUserRecipeVEntity>();
	
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<TUserRecipeVEntity>.s_DataList = new List<TUserRecipeVEntity>();
		foreach (string aJson in this.jsonList) {
			TUserRecipeVEntity aEntity = ScriptableObject.CreateInstance<TUserRecipeVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			BaseVEntity<TUserRecipeVEntity>.s_DataList.Add (aEntity);
		}
		BaseVEntity<TUserRecipeVEntity>.save ();
	}
	
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		// Only refreshes dataList for inspection; neither s_DataList nor the stored data changes
		// here.
		this.dataList.Clear ();
		foreach (string aJson in this.jsonList) {
			TUserRecipeVEntity aEntity = ScriptableObject.CreateInstance<TUserRecipeVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			this.dataList.Add (aEntity);
		}
	}
	
	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		// dataList becomes the static list by reference, so the component and BaseVEntity share
		// one list until the next load replaces it.
		BaseVEntity<TUserRecipeVEntity>.s_DataList = dataList;
		BaseVEntity<TUserRecipeVEntity>.save();
		setJsonsDebug (this.dataList);
	}
		
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<TUserRecipeVEntity>.load ();
		this.dataList = BaseVEntity<TUserRecipeVEntity>.s_DataList;
		setJsonsDebug (this.dataList);
	}
	
	private void setJsonsDebug(List<TUserRecipeVEntity> dataList) {
		this.jsonList.Clear ();
		foreach (TUserRecipeVEntity aEntity in dataList) {
			this.jsonList.Add (JsonUtility.ToJson (aEntity));
		}
	}
}
