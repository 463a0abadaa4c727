/*
 * Holds one ladder switch master row that ties a switch code and its colour string to a stage ID
 * and a ladder code.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：スイッチ情報
/// </summary>
public class MStageLadderSwitchVEntity : BaseVEntity<MStageLadderSwitchVEntity>, ISaveLoad
{
	/// <summary>ステージID</summary>
	public int stage_id;
	/// <summary>スイッチCD</summary>
	public string switch_cd;
	/// <summary>スイッチ色</summary>
	public string switch_color;
	/// <summary>昇降機CD</summary>
	public string ladder_cd;

	#region ISaveLoad

	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	/// <summary>
	/// Forwards to the base class save.
	/// </summary>
	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
