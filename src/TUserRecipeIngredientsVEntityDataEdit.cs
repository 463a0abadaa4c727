/*
 * Editor helper that lets TUserRecipeIngredientsVEntity records be typed, saved and reloaded as
 * JSON strings from the component's context menu. jsonList is the editable form; dataList holds
 * the parsed entities; BaseVEntity<TUserRecipeIngredientsVEntity>.s_DataList is what the static
 * save and load read and write.
 */
using UnityEngine;
using System.Collections.Generic;

public class TUserRecipeIngredientsVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string> ();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TUserRecipeIngredientsVEntity> dataList = new List<TUserRecipeIngredientsVEntity>();
	
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		BaseVEntity<TUserRecipeIngredientsVEntity>.s_DataList = new List<TUserRecipeIngredientsVEntity>();
		foreach (string aJson in this.jsonList) {
			// FromJsonOverwrite fills only public fields whose names match JSON keys; a key
			// missing from the string leaves that field at its default, such as 0 for
			// ingredient_num.
			TUserRecipeIngredientsVEntity aEntity = ScriptableObject.CreateInstance<TUserRecipeIngredientsVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			BaseVEntity<TUserRecipeIngredientsVEntity>.s_DataList.Add (aEntity);
		}
		BaseVEntity<TUserRecipeIngredientsVEntity>.save ();
	}
	
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		this.dataList.Clear ();
		foreach (string aJson in this.jsonList) {
			TUserRecipeIngredientsVEntity aEntity = ScriptableObject.CreateInstance<TUserRecipeIngredientsVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			this.dataList.Add (aEntity);
		}
	}
	
	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<TUserRecipeIngredientsVEntity>.s_DataList = dataList;
		BaseVEntity<TUserRecipeIngredientsVEntity>.save();
		setJsonsDebug (this.dataList);
	}
		
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<TUserRecipeIngredientsVEntity>.load ();
		// After loading, dataList and s_DataList are the same list object, so Inspector edits to
		// dataList change the in-memory store without saving.
		this.dataList = BaseVEntity<TUserRecipeIngredientsVEntity>.s_DataList;
		setJsonsDebug (this.dataList);
	}
	
	private void setJsonsDebug(List<TUserRecipeIngredientsVEntity> dataList) {
		this.jsonList.Clear ();
		foreach (TUserRecipeIngredientsVEntity aEntity in dataList) {
			this.jsonList.Add (JsonUtility.ToJson (aEntity));
		}
	}
}
