/*
 * Sends an ad-incentive key to the server at a path relative to apiURL. On return_cd 0, it swaps
 * the stored user for the one in the reply and then hands the returned MAdsIncentiveVEntity to the
 * callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using BR.MiniJSON;
using System.Collections.Generic;

public class AdsIncentiveDataCtrl : DataCtrl {
	private static readonly string aURL = "ai/sai";
	private static AdsIncentiveDataCtrl adsInstance;
	/// <summary>
	/// Static, so one UserDataCtrl serves every instance; it is used only to store the returned
	/// user.
	/// </summary>
	private static UserDataCtrl m_userDataCtrl = new UserDataCtrl ();

	public AdsIncentiveDataCtrl () : base () { }

	public static AdsIncentiveDataCtrl Instance {
		get {
			if (adsInstance == null) {
				adsInstance = new AdsIncentiveDataCtrl ();
			}
			return adsInstance;
		}
	}

	public IEnumerator setAdsIncentive (string iAdsKey, UnityAction<MAdsIncentiveVEntity> iCallBack) {
		Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
		aOpenWith.Add ("ads_key", iAdsKey);
		// The nested coroutine finishes before the next line runs, so Current then holds the reply
		// text.
		IEnumerator aIterator = POSTAsync (aURL, aOpenWith);
		yield return aIterator;
		var json = Json.Deserialize (aIterator.Current.ToString ());
		var deserialized = json as Dictionary<string, object>;
		if (deserialized == null) {
			Debug.LogError ("Reply is not JSON.");
			yield break;
		}
		yield return deserialized;
		// Any nonzero code ends the coroutine with no user update and no callback.
		int returnCode = System.Convert.ToInt32 (deserialized ["return_cd"]);
		if (returnCode == 0) {
			TUserVEntity aOpElement = deserializeToEntity<TUserVEntity> (deserialized [BaseVEntity<TUserVEntity>.s_SaveKey]);
			MAdsIncentiveVEntity aAdIcenElement = deserializeToEntity<MAdsIncentiveVEntity> (deserialized [BaseVEntity<MAdsIncentiveVEntity>.s_SaveKey]);
			// A missing or empty user entry drops the incentive as well: only an error is logged.
			if (aOpElement == null) {
				Debug.LogError ("User data not returned.");
			} else {
				m_userDataCtrl.replaceUser (aOpElement);
				if (iCallBack != null) {
					iCallBack.Invoke (aAdIcenElement);
				}
			}
		}
	}
}
