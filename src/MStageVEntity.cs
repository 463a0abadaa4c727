/*
 * Holds one stage master row: its map, area and stage IDs, the ID of the stage required before it,
 * display text and images, type codes, a limit count, a float marker position, three score values,
 * and bag and treasure box counts.
 */
using System;
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：STAGE情報
/// </summary>
[Serializable]
public class MStageVEntity : BaseVEntity<MStageVEntity>, ISaveLoad
{
	/// <summary>マップID</summary>
	public int map_id;
	/// <summary>エリアID</summary>
	public int area_id;
	/// <summary>開放条件</summary>
	public string area_lock_type;
	/// <summary>エリア画像</summary>
	public string area_img;
	/// <summary>ステージID</summary>
	public int stage_id;
	/// <summary>前提ステージID</summary>
	public int prev_stage_id;
	/// <summary>ステージ番号</summary>
	public int stage_no;
	/// <summary>ステージ挑戦消費タイプ</summary>
	public string use_ap_type;
	/// <summary>ステージ名称</summary>
	public string stage_name;
	/// <summary>ステージ説明</summary>
	public string stage_description;
	/// <summary>ステージタイプ</summary>
	public string stage_type;
	/// <summary>ステージデータ</summary>
	public string stage_data;
	/// <summary>クリア条件タイプ</summary>
	public string stage_limit_type;
	/// <summary>クリア条件時間(秒)</summary>
	public int stage_limit_num;
	/// <summary>ステージX座標</summary>
	public float stage_mark_x;
	/// <summary>ステージY座標</summary>
    public float stage_mark_y;
	/// <summary>ステージスコア1</summary>
	public int stage_score1;
	/// <summary>ステージスコア2</summary>
	public int stage_score2;
	/// <summary>ステージスコア3</summary>
	public int stage_score3;
	/// <summary>背景画像</summary>
	public string stage_bg_img;
	/// <summary>お宝袋取得数</summary>
	public int gunny_bag_num;
	/// <summary>宝箱取得数</summary>
	public int treasurebox_num;

	#region ISaveLoad

	/// <summary>
	/// Explicit ISaveLoad load that forwards to the base class overload for SaveData. The public
	/// fields are what JsonUtility reads and writes in MStageVEntityDataEdit.
	/// </summary>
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
