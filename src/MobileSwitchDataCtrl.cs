/*
 * Sends one of three account-transfer requests to the server and, when it succeeds, replaces the
 * locally stored user with the one the server returns. The API type number picks the request. A
 * lazily created singleton holds the coroutine, which the caller runs with Unity. Once the
 * response is handled, the caller gets the server's return code and the API type through a
 * callback. Only the transfer-execution request sends the transfer ID, password and device
 * details, and only that request may also store an action-point recovery time.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using BR;
using MiniJSON = BR.MiniJSON;

/// <summary>
/// Mobile switch data control class.
/// </summary>
public class MobileSwitchDataCtrl : DataCtrl
{
	private static MobileSwitchDataCtrl sInstance;

	private MobileSwitchDataCtrl() { }

	public static MobileSwitchDataCtrl Instance
	{
		get
		{
			// The first read creates the instance and every later read returns the same one; the
			// getter has no locking.
			if(sInstance == null)
			{
				sInstance = new MobileSwitchDataCtrl();
			}
			return sInstance;
		}
	}

	/// <summary>
	/// Gets the invitation.
	/// </summary>
	public List<MInvitationVEntity> getInvitation()
	{
		BaseVEntity<MInvitationVEntity>.load();
		return BaseVEntity<MInvitationVEntity>.s_DataList;
	}

	/// <summary>
	/// Save the async.
	/// </summary>
	/// <returns>The async.</returns>
	/// <param name="iUserId">User i.</param>
	/// <param name="iLang">I lang.</param>
	/// <param name="iApiType">I api type.</param>
	/// <param name="iMobileSwitchId">I mobile switch identifier.</param>
	/// <param name="iMobileSwitchPassword">I mobile switch password.</param>
	/// <param name="iCallBack">I call back.</param>
	public IEnumerator saveAsync(int iUserId, string iLang, int iApiType, string iMobileSwitchId, string iMobileSwitchPassword, UnityAction<int, int> iCallBack)
	{
		string aUrl = string.Empty;

		// An iApiType other than 0, 1 or 2 leaves the URL empty, and the request is still posted
		// to that empty path.
		switch (iApiType)
		{
			case 0:
				// データ保存画面
				aUrl = URLSI;
				break;
			case 1:
				// データ切替画面
				aUrl = URLCM;
				break;
			case 2:
				// データ切替実行
				aUrl = URLSM;
				break;

		}

		Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
		aOpenWith.Add("user_id", iUserId);
		aOpenWith.Add("lang", iLang);

		if (iApiType == 2)
		{ // データ切替実行
			aOpenWith.Add("mobile_switch_id", iMobileSwitchId);
			aOpenWith.Add("mobile_switch_pass", iMobileSwitchPassword);
			aOpenWith.Add("os_type", "2");
			aOpenWith.Add("device_os", SystemInfo.operatingSystem);
			aOpenWith.Add("device_name", SystemInfo.deviceModel);
		}

		IEnumerator aIterator = POSTAsync(aUrl, aOpenWith);
		yield return aIterator;

		// When the POSTAsync iterator finishes, its Current holds the response text. It is parsed
		// before the error check, so the callback at the end reads return_cd from this dictionary
		// on every path.
		string aData = aIterator.Current.ToString();
		Dictionary<string, object> aJson = new Dictionary<string, object>();
		aJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(aData);

		if (isReturnedError(aData))
		{
			// ユーザー取得無し
			Debug.LogError("User data not returned.");
		}
		else
		{
			// A return_cd of 0 means success. Any other code skips the user update, but it is
			// still passed to the callback.
			if (System.Convert.ToInt32(aJson["return_cd"]) == 0)
			{
				// ユーザー更新
				TUserVEntity aUserVEntity = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);
				if (aUserVEntity == null)
				{
					// ユーザー取得無し
					Debug.LogError("User data not returned.");
				}
				else
				{
					UserDataCtrl userDC = new UserDataCtrl();
					userDC.replaceUser(aUserVEntity);

					// データ切替実行
					if (iApiType == 2 && aUserVEntity.ap < 5)
					{
						// APタイマーセット
						System.DateTime recoveyDatetime = System.DateTime.Parse(System.Convert.ToString(aJson["recovery_ap_remaining_time"]));
						// Example: after a transfer that returns ap 3, which is below 5, the
						// server's recovery time is stored under TimeCtrl's prefix and key as
						// yyyy/MM/dd HH:mm:ss. With ap 5 or more, nothing is stored.
						SingletonMonoBehaviour<BR.PlayerPrefsManagement.SaveData>.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, recoveyDatetime.ToString("yyyy/MM/dd HH:mm:ss"));
					}
				}
			}
			
		}
        
		// 呼び出し元へ値を戻し通信終了とする
		iCallBack.Invoke(System.Convert.ToInt32(aJson["return_cd"]), iApiType);
	}

	private static readonly string URLSI = "ms/smsi";
	private static readonly string URLCM = "ms/scms";
	private static readonly string URLSM = "ms/sms";
}
