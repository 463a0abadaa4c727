/*
 * Debug editor for TestVEntity records that round-trips them between Inspector JSON strings and
 * BaseVEntity<TestVEntity>'s static list. Save commands replace s_DataList and call save; load
 * commands fill dataList from load or from jsonList.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestVEntityDataEdit : MonoBehaviour {
	public List<string> jsonList = new List<string> ();
	[HideInInspector]
	public string elementName = "id";
	[HideInInspector]
	public List<TestVEntity> dataList = new List<TestVEntity>();
	
	[ContextMenu("Save from Jsons (Debug)")]
	public void saveFromJsonsDebug() {
		// The old static list is dropped first, so an empty jsonList saves an empty list.
		BaseVEntity<TestVEntity>.s_DataList = new List<TestVEntity>();
		foreach (string aJson in this.jsonList) {
			TestVEntity aEntity = ScriptableObject.CreateInstance<TestVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			BaseVEntity<TestVEntity>.s_DataList.Add (aEntity);
		}
		BaseVEntity<TestVEntity>.save ();
	}
	
	[ContextMenu("Load from Jsons (Debug)")]
	public void loadFromJsonsDebug() {
		this.dataList.Clear ();
		foreach (string aJson in this.jsonList) {
			TestVEntity aEntity = ScriptableObject.CreateInstance<TestVEntity> ();
			JsonUtility.FromJsonOverwrite (aJson, aEntity);
			this.dataList.Add (aEntity);
		}
	}
	
	[ContextMenu("Save (Debug)")]
	public void saveDebug() {
		BaseVEntity<TestVEntity>.s_DataList = dataList;
		BaseVEntity<TestVEntity>.save();
		setJsonsDebug (this.dataList);
	}
		
	[ContextMenu("Load (Debug)")]
	public void loadDebug() {
		BaseVEntity<TestVEntity>.load ();
		this.dataList = BaseVEntity<TestVEntity>.s_DataList;
		setJsonsDebug (this.dataList);
	}
	
	/// <summary>
	/// Rebuilds jsonList from scratch with one ToJson string per entity in list order, so any
	/// unsaved hand edits in jsonList are lost.
	/// </summary>
	private void setJsonsDebug(List<TestVEntity> dataList) {
		this.jsonList.Clear ();
		foreach (TestVEntity aEntity in dataList) {
			this.jsonList.Add (JsonUtility.ToJson (aEntity));
		}
	}
}
