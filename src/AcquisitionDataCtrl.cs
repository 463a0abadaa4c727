/*
 * Singleton that posts caller-supplied arguments to any URL through the shared POSTAsync and hands
 * the parsed reply dictionary to a callback, without saving any entity.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using BR.MiniJSON;

public class AcquisitionDataCtrl : DataCtrl {
	private static AcquisitionDataCtrl sInstance;
	private AcquisitionDataCtrl () : base () {}

	public static AcquisitionDataCtrl Instance {
		get {
			if (sInstance == null)
				sInstance = new AcquisitionDataCtrl ();
			return sInstance;
		}
	}
		
	// ===================================================================================
	// Method.
	// ===================================================================================
	public IEnumerator loadEntityAsync (string iUrl, Dictionary<string, object> aOpenWith, UnityAction<Dictionary<string, object>> iCallBack) {
		IEnumerator aIterator = POSTAsync (iUrl, aOpenWith);
		yield return aIterator;

		// Current holds the last value POSTAsync yielded: the decrypted reply text, or the error
		// message when RequestErrorCtrl allowed exit instead of retry.
		string aData = aIterator.Current.ToString ();
		var aJson = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize (aData);
		iCallBack.Invoke (aJson);
	}
}
