/*
 * Holds one invitation master row: its type, title, message and URL, all as strings.
 */
using UnityEngine;
using BR;
using BR.PlayerPrefsManagement;

/// <summary>
/// マスタ：特典（招待）
/// </summary>
public class MInvitationVEntity : BaseVEntity<MInvitationVEntity>, ISaveLoad
{
	/// <summary>招待タイプ</summary>
	public string invitation_type;
	/// <summary>招待タイトル</summary>
	public string invitation_title;
	/// <summary>招待メッセージ</summary>
	public string invitation_message;
	/// <summary>招待URL</summary>
	public string invitation_url;

	#region ISaveLoad

	/// <summary>
	/// Forwards to the base class load for SaveData. The interface method is explicit, so it can be
	/// reached only through ISaveLoad.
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
