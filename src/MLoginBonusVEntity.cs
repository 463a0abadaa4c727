/*
 * Holds one login bonus master row: its ID and sort order, type strings for the bonus, its window
 * and its expiry, and the title and description text.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：ログインボーナス
/// </summary>
public class MLoginBonusVEntity : BaseVEntity<MLoginBonusVEntity>, ISaveLoad
{
	/// <summary>ログインボーナスID</summary>
	public int login_bonus_id;
	/// <summary>表示順</summary>
	public int login_bonus_sort;
	/// <summary>ログインボーナスタイプ</summary>
	public string login_bonus_type;
	/// <summary>表示ウィンドウタイプ</summary>
	public string window_type;
	/// <summary>ログインボーナスタイトル</summary>
	public string login_bonus_title;
	/// <summary>ログインボーナス説明</summary>
	public string login_bonus_description;
	/// <summary>付与期限タイプ</summary>
	public string expire_date;

	#region ISaveLoad

	void ISaveLoad.load(SaveData iSaveData)
	{
		load(iSaveData);
	}

	/// <summary>
	/// Forwards to the base class save with the given SaveData.
	/// </summary>
	void ISaveLoad.save(SaveData iSaveData)
	{
		save(iSaveData);
	}

	#endregion ISaveLoad
}
