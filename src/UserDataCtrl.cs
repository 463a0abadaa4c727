/*
 * Keeps the single locally stored user record in step with the server and wraps the user-related
 * POST calls as coroutines. Each request yields the iterator from POSTAsync, reads the response
 * text from its Current, checks it with isReturnedError, and on success deserializes the user
 * entry and passes it to replaceUser, which overwrites the saved list and fires onReplaceUser. The
 * AP methods also read and write a saved AP time string through SaveData and TimeCtrl, and pass
 * the refreshed user to LoaclPushCtrl. addApRemainingTime and the error branch of recoveryAPAsync
 * share m_SaveBeforeTime, so the first must run before the second can restore it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BR;
using BR.PlayerPrefsManagement;
using BR.MiniJSON;

/**
* ユーザー情報管理
*/
public class UserDataCtrl : DataCtrl
{

	// ユーザー情報が差し替わった時に呼ばれるイベント
	public static UnityAction onReplaceUser = null;

    /// <summary>
    /// Saved AP time as it was before addApRemainingTime moved it forward; recoveryAPAsync writes
    /// it back when the server rejects the request.
    /// </summary>
    string m_SaveBeforeTime;

	/**
		* コンストラクタ
		*/
	public UserDataCtrl() { }

	/**
		* ユーザー情報取得
		*/
	public TUserVEntity getUser()
	{
		// Reloads the stored list on every call, so the result reflects the latest save; with a
		// missing or empty list it returns null, otherwise the first entry.
		TUserVEntity.load();
		if (TUserVEntity.s_DataList == null || TUserVEntity.s_DataList.Count == 0) return null;
		return TUserVEntity.s_DataList.FirstOrDefault();
	}

	/**
		* ユーザー情報最新化
		*/
	public void replaceUser(TUserVEntity iUser)
	{
		if (iUser != null)
		{
			// Replaces the whole list with just this user, so the saved list holds only this user
			// afterwards.
			TUserVEntity.s_DataList = new List<TUserVEntity>() { iUser };
			TUserVEntity.save();
		}
		else
		{
			Debug.LogWarning("'iUser' is Null.");
		}
		// Listeners are notified even when iUser was null and nothing was saved.
		if (onReplaceUser != null) onReplaceUser();
	}

	/**
		* ユーザーアバター更新
		*/
	public IEnumerator updateUserAvatarAsync(string iAvatarCd)
	{
		IEnumerator aIterator = POSTAsync("u/suav",
			new Dictionary<string, object>() { { "avatar_cd", iAvatarCd } }
		);
		yield return aIterator;
		// On an error response the coroutine yields -1 as its final value and leaves the stored
		// user untouched.
		if (isReturnedError(aIterator.Current.ToString()))
		{
			yield return -1;
			yield break;
		}

		Dictionary<string, object> aReturnedData = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
		TUserVEntity aUser = deserializeToEntity<TUserVEntity>(aReturnedData[TUserVEntity.s_SaveKey]);

		replaceUser(aUser);
	}

	/**
		* AP消費Async
		*/
	public IEnumerator consumeAPAsync(UnityAction iOnReturnedError)
	{
		Dictionary<string, object> aOpenWith = new Dictionary<string, object>();

        // The request body depends on current AP: above 5 no body is sent; at exactly 5 the server
        // time is fetched first and sent as the recovery time; below 5 the saved AP time is sent
        // after reformatting. Each getUser call reloads the stored user.
        if (getUser().ap > 5)
        {
            aOpenWith = null;
        }
        else if (getUser().ap == 5)
        {
            // setApRemainingTime runs as the callback on success, so the saved AP time is set to
            // the server time before it is sent.
            IEnumerator aTimeIterator = getServerTimeAsync(getUser().user_id, 0, "Japanese", setApRemainingTime);
            yield return aTimeIterator;
            // getServerTimeAsync yields the int 0 on an error and the time string on success, so
            // an int here means the time could not be fetched.
            if (aTimeIterator.Current is int)
            {
                if (iOnReturnedError != null) iOnReturnedError();
                yield break;
            }

            aOpenWith.Add("recovery_ap_remaining_time", aTimeIterator.Current.ToString());
        }
        else
        {
            // DateTime.Parse throws if no AP time has been saved yet, since the default passed is
            // an empty string.
            DateTime aBaseTIme = DateTime.Parse(SingletonMonoBehaviour<SaveData>.GetInstance().get(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, string.Empty));
            aOpenWith.Add("recovery_ap_remaining_time", aBaseTIme.ToString("yyyy-MM-dd HH:mm:ss"));
        }



		IEnumerator aIterator = POSTAsync("u/sua", aOpenWith);

		yield return aIterator;
		if (isReturnedError(aIterator.Current.ToString()))
		{
			if (iOnReturnedError != null) iOnReturnedError();
			yield break;
		}

        Dictionary<string, object> aReturnedData = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
        TUserVEntity aUser = deserializeToEntity<TUserVEntity>(aReturnedData[TUserVEntity.s_SaveKey]);
        replaceUser(aUser);

        // Passes the refreshed user on to LoaclPushCtrl only after it has been saved.
        LoaclPushCtrl.Instance.setCountPushAP(aUser);
    }

    public IEnumerator buyAPAsync(UnityAction iOnSucceed, UnityAction iOnReturnedError)
    {
        // Sends no body; the server response alone decides the new user state.
        IEnumerator aIterator = POSTAsync("u/saam", null);

        yield return aIterator;

        if (isReturnedError(aIterator.Current.ToString()))
        {
            if (iOnReturnedError != null) iOnReturnedError();
            yield break;
        }

        Dictionary<string, object> aReturnedData = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
        TUserVEntity aUser = deserializeToEntity<TUserVEntity>(aReturnedData[TUserVEntity.s_SaveKey]);

        replaceUser(aUser);

        LoaclPushCtrl.Instance.setCountPushAP(aUser);        
        // iOnSucceed is called without a null check, so callers must pass a non-null action.
        iOnSucceed();
    }

    /**
    * AP回復Async
    */
    public IEnumerator recoveryAPAsync(int iUserId, string iLang, int iAP, bool iGrantFlag)
    {
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        string aSaveTime = string.Empty;

        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("ap_num", iAP);

        // The saved AP time is advanced only when this is not a grant, the user has fewer than 4
        // AP and iAP is not 5; for example ap 2 with iAP 1 moves the time and sends the new value.
        if (iGrantFlag == false && (getUser()).ap < 4 && iAP != 5)
        {
            aSaveTime = addApRemainingTime(iAP);
            aOpenWith.Add("recovery_ap_remaining_time", aSaveTime);                
        }


        IEnumerator aIterator = POSTAsync("u/saa", aOpenWith);

        yield return aIterator;

        string aData = aIterator.Current.ToString();

        Dictionary<string, object> aJson = (Dictionary<string, object>)Json.Deserialize(aData);

        // This checks return_cd directly rather than calling isReturnedError; 0 means success.
        if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            TUserVEntity aUser = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);
            if (aUser == null)
            {
                Debug.LogError("User data not returned.");
                yield break;
            }

            new UserDataCtrl().replaceUser(aUser);

            LoaclPushCtrl.Instance.setCountPushAP(aUser);
        }
        //エラーの場合セーブデータを元に戻す
        else if (!string.IsNullOrEmpty(aSaveTime))
        {
            // Only reached when addApRemainingTime ran, so m_SaveBeforeTime holds the value it
            // replaced; that value was written with DateTime.ToString() rather than the yyyy-MM-dd
            // format.
            SingletonMonoBehaviour<SaveData>.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, m_SaveBeforeTime);
        }
    }

    /**
    * 新規ユーザー作成Async
    */
    public IEnumerator requestNewUserAsync()
	{
		string aOSType = getOSType();
		string aDeviceOS = SystemInfo.operatingSystem;
		string aDeviceName = SystemInfo.deviceModel;

		// The typed POSTEntityAsync call does the work; this coroutine only forwards its iterator
		// and handles no result itself.
		IEnumerator aIterator = POSTEntityAsync<TUserVEntity>("u/scu",
			new Dictionary<string, object>() {
				{"os_type", aOSType},
				{"device_os", aDeviceOS},
				{"device_name", aDeviceName}
			});
		yield return aIterator;
	}

	/**
		* ログイン処理Async
		*/
	public IEnumerator loginAsync(UnityAction<int> iCallback)
	{
		Debug.Log("loginAsync");
		TUserVEntity aUser = getUser();
		// With no stored user an empty inquiry_id is sent.
		string inquiryId = aUser != null ? aUser.inquiry_id : string.Empty;

		Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
		aOpenWith.Add("inquiry_id", inquiryId);

		IEnumerator aIterator = POSTAsync("u/sl", aOpenWith);
		yield return aIterator;

		string aData = aIterator.Current.ToString();
		// The response is parsed before the error check, and return_cd is passed to iCallback in
		// both branches.
		Dictionary<string, object> aJson = (Dictionary<string, object>)Json.Deserialize(aData);

		if (isReturnedError(aIterator.Current.ToString()))
		{
			Debug.LogError("User data not returned.");
		}
		else
		{
			Dictionary<string, object> aReturnedData = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
			TUserVEntity aUser2 = deserializeToEntity<TUserVEntity>(aReturnedData[TUserVEntity.s_SaveKey]);
			replaceUser(aUser2);

			// The ads list arrives with the login response and replaces the saved MAdsVEntity
			// list, which setMovieParameters later reads.
			List<MAdsVEntity> aAdsInfoList = deserializeToEntities<MAdsVEntity>((List<object>)aJson[MAdsVEntity.s_SaveKey]);
			MAdsVEntity.s_DataList = aAdsInfoList;
			MAdsVEntity.save();
        }

        iCallback(Convert.ToInt32(aJson["return_cd"]));
	}

	/**
		* ユーザー情報取得Async
		*/
	public IEnumerator getUserInfoAsync(int iUserId)
	{
		IEnumerator aIterator = POSTAsync("u/gui",
			new Dictionary<string, object>() { { "user_id", iUserId } }
		);
		yield return aIterator;
		if (isReturnedError(aIterator.Current.ToString()))
		{
			// Callers read Current after the run: null on error, otherwise the deserialized user,
			// which is not saved locally.
			yield return null;
			yield break;
		}

		Dictionary<string, object> aReturnedData = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
		TUserVEntity aUser = deserializeToEntity<TUserVEntity>(aReturnedData[TUserVEntity.s_SaveKey]);
		yield return aUser;
	}

	/**
		* ログ送信Async
		*/
	public IEnumerator sendLogAsync(int iUserId, string iLogType, string iMessage)
	{
		string aOS = getOSType();

		// The log time is local device time with millisecond precision, and user_id is sent as a
		// string.
		IEnumerator aIterator = POSTAsync("log/sl",
			new Dictionary<string, object>()
			{
				{"log_time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff")},
				{"log_type", iLogType},
				{"log_text", iMessage},
				{"os_type", aOS},
				{"user_id", iUserId.ToString()},
				{"device_os", SystemInfo.operatingSystem},
				{"device_name", SystemInfo.deviceModel}
			}
		);
		yield return aIterator;
	}

	/**
		* サーバー時間取得Async
		*/
	public IEnumerator getServerTimeAsync(int iUserId, int iAP, string ilang, UnityAction<int, int, string> iCallback)
	{
		// iAP is not sent to the server; it is only handed back to iCallback along with the user
		// id and the server time.
		IEnumerator aIterator = POSTAsync("ss/gst",
			new Dictionary<string, object>() { 
				{ "user_id", iUserId }
				,{ "lang", ilang}
			}
		);
		yield return aIterator;

		string aData = aIterator.Current.ToString();

		if (isReturnedError(aIterator.Current.ToString()))
		{
			// Yields 0 on error without calling iCallback; consumeAPAsync relies on that int to
			// detect failure.
			yield return 0;
		}
		else
		{
			Dictionary<string, object> aJson = (Dictionary<string, object>)Json.Deserialize(aData);
			iCallback(iUserId, iAP, Convert.ToString(aJson["SvCurrentTime"]));
			yield return Convert.ToString(aJson["SvCurrentTime"]);

		}
	}

    void setApRemainingTime(int iUserId, int iAP, string iSvCurrentTime)
    {
        // Ignores the user id and AP and only stores the server time string as the saved AP time.
        SingletonMonoBehaviour<SaveData>.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, iSvCurrentTime);
    }

    string addApRemainingTime(int iAP)
    {
        // Pushes the saved AP time forward by iAP times _restAPMinutes, keeping the old value in
        // m_SaveBeforeTime, then reads the new value back and returns it as yyyy-MM-dd HH:mm:ss;
        // for example with 10 minutes per AP and iAP 2, a saved 12:00 becomes 12:20.
        DateTime aBaseTIme = DateTime.Parse(SingletonMonoBehaviour<SaveData>.GetInstance().get(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, string.Empty));
        m_SaveBeforeTime = aBaseTIme.ToString();       

        SingletonMonoBehaviour<SaveData>.GetInstance().set(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, aBaseTIme.AddMinutes(iAP * AppDefine.instance._nums._restAPMinutes).ToString());

        DateTime aData = DateTime.Parse(SingletonMonoBehaviour<SaveData>.GetInstance().get(TimeCtrl.Instance._prefix, TimeCtrl.Instance._keyAPTIME, string.Empty));

        return aData.ToString("yyyy-MM-dd HH:mm:ss");
    }


	/**
		* OS_Type取得
		*/
	private string getOSType()
	{
		// Any platform other than the iPhone player, Android or the macOS and Windows editors
		// yields "-1".
		string aOSType = "-1";       
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            aOSType = "1";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            aOSType = "2";
		}
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            aOSType = "9";
        }

        return aOSType;
	}

    public MAdsVEntity setMovieParameters(string iAdsKey)
    {
        MAdsVEntity.load();

        if (MAdsVEntity.s_DataList == null)
        {
            return null;
        }

        // SingleOrDefault returns null when no ad matches iAdsKey and throws if more than one
        // entry shares it.
        return MAdsVEntity.s_DataList.Where(arg => arg.ads_key == iAdsKey).SingleOrDefault();
    }
}
