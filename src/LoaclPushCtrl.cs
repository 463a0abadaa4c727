/*
 * Local notifications: when AP is full again and when a treasure chest can be opened. The
 * device's notification service isn't part of this program, so a planned notification is logged;
 * the permission the player gives is kept in PlayerPrefs.
 */
using UnityEngine;

public class LoaclPushCtrl
{
	public static readonly LoaclPushCtrl Instance = new LoaclPushCtrl();

	private const string KEY_PERMISSION = "LocalPushPermission";

	public bool getLocalPushPermission()
	{
		return PlayerPrefs.GetInt(KEY_PERMISSION, 1) == 1;
	}

	/// <summary>The device's notification settings: the permission is switched there.</summary>
	public void openLocalPushSettings()
	{
		PlayerPrefs.SetInt(KEY_PERMISSION, getLocalPushPermission() ? 0 : 1);
		PlayerPrefs.Save();
	}

	public void setCountPushAP(TUserVEntity iUser)
	{
		if (iUser != null && getLocalPushPermission())
		{
			Debug.Log("Local push: AP " + iUser.ap + " of user " + iUser.user_id);
		}
	}

	public void checkTreasure(TUserVEntity iUser)
	{
		if (iUser != null && getLocalPushPermission())
		{
			Debug.Log("Local push: treasure chests of user " + iUser.user_id);
		}
	}
}
