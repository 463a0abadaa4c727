/*
 * Registers a device's push-notification token with the game server and reports the server's
 * return code to a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;
using UnityEngine.Events;


public class MobilePushDataCtrl : DataCtrl
{
			private static readonly string URLMS = "mp/srt";

			static MobilePushDataCtrl sInstance;

			// Instance
			public static MobilePushDataCtrl Instance {
						get {
									if (sInstance == null) {
												sInstance = new MobilePushDataCtrl ();
									}
									return sInstance;
						}
			}

			private MobilePushDataCtrl ()
			{
			}

			/// <summary>
			/// Sends the language, user ID and token in one post; nothing is cached locally.
			/// </summary>
			public IEnumerator saveAsync (int iUserId, string iLang, string iMobileToken, UnityAction<int> iCallBack)
			{
						Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();

						aOpenWith.Add ("lang", iLang);
						aOpenWith.Add ("user_id", iUserId);
						aOpenWith.Add ("token", iMobileToken);
						// os_type is always sent as the fixed string "2".
						aOpenWith.Add ("os_type", "2");

						IEnumerator aIterator = POSTAsync (URLMS, aOpenWith);

						yield return aIterator;

						var aData = aIterator.Current.ToString ();

						var aJson = new Dictionary<string, object> ();
						aJson = (Dictionary<string, object>)Json.Deserialize (aData);

						// An error reply is only logged; the callback still runs with whatever
						// return_cd the reply holds.
						if (isReturnedError (aData)) {
									Debug.LogError ("User data not returned.");
						}

						iCallBack.Invoke (System.Convert.ToInt32 (aJson ["return_cd"]));
			}

}
