/*
 * Holds one stage condition master row that ties a condition code and an integer count to a stage
 * ID, with a sort value.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：STAGE 条件情報
/// </summary>
public class MStageConditionVEntity : BaseVEntity<MStageConditionVEntity>, ISaveLoad
{
	/// <summary>ステージID</summary>
	public int stage_id;
	/// <summary>条件CD</summary>
	public string condition_cd;
	/// <summary>条件数</summary>
	public int condition_num;
	/// <summary>条件ソート</summary>
	public int sort;

	#region ISaveLoad

	/// <summary>
	/// Forwards to the base class load.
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
