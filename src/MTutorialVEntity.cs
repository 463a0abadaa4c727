/*
 * Holds one tutorial step master row. It has the code, the message and arrow placement as floats,
 * the scene name and stage number, the delays before and after the message, and flag or type
 * values kept as strings.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;
using System.Xml.Serialization;

/// <summary>
/// マスタ：チュートリアル
/// </summary>
public class MTutorialVEntity : BaseVEntity<MTutorialVEntity>, ISaveLoad
{
	/// <summary>チュートリアルコード</summary>
	public string tutorial_cd;
	/// <summary>ページングタイプ</summary>
	public string paging_type = "1";
	/// <summary>メッセージ位置X</summary>
	public float message_pos_x;
	/// <summary>メッセージ位置y</summary>
	public float message_pos_y;
	/// <summary>メッセージ高さ</summary>
	public float message_height;
	/// <summary>矢印表示有無</summary>
	public string enable_arrow = "0";
	/// <summary>矢印角度</summary>
	public float arrow_angle;
	/// <summary>矢印位置X</summary>
	public float arrow_pos_x;
	/// <summary>矢印位置Y</summary>
	public float arrow_pos_y;
	/// <summary>アクションタイプ</summary>
	public string action_type = "1";
	/// <summary>シーン名</summary>
	public string scene_name;
	/// <summary>ステージ番号</summary>
	public int stage_no;
	/// <summary>メッセージ前ディレイ</summary>
	public float start_delay;
	/// <summary>メッセージ後ディレイ</summary>
	public float end_delay;
	/// <summary>画像使用</summary>
	public string use_image = "0";
	/// <summary>待ち呼表示フラグ</summary>
	public string wait_call = "0";

	#region ISaveLoad

	/// <summary>
	/// Initializers give paging_type and action_type the value "1", and enable_arrow, use_image and
	/// wait_call the value "0". These stay unless loading overwrites them. This method forwards to
	/// the base class load.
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
