/*
 * Holds one resource master row: a string ID, name, type and path, a download-timing code, an
 * integer update flag, and creation and update times kept as strings.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：リソース
/// </summary>
public class MResourceVEntity : BaseVEntity<MResourceVEntity>, ISaveLoad
{
	/// <summary>リソースID</summary>
	public string res_id;
	/// <summary>リソース名称</summary>
	public string res_nm;
	/// <summary>リソース種別</summary>
	public string res_tp;
	/// <summary>リソースPATH</summary>
	public string res_path;
	/// <summary>DL時点</summary>
	public string dl_tmg_tp;
	/// <summary>更新区分</summary>
	public int is_update;
	/// <summary>登録日時</summary>
	public string created_at;
	/// <summary>更新日時</summary>
	public string updated_at;


	#region ISaveLoad

	/// <summary>
	/// Forwards to the base class load for the given SaveData.
	/// </summary>
	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
