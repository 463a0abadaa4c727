/*
 * Base class for server requests. POSTAsync adds default fields to the caller's arguments,
 * serializes them to JSON, encrypts them with a fresh IV and posts them, then decrypts the reply
 * and yields it as its last value. Network errors go to a RequestErrorCtrl, and the coroutine
 * waits each frame until static flags allow a retry or an exit. POSTEntityAsync runs POSTAsync as
 * a nested coroutine, maps the reply's s_SaveKey entry onto entities of type T and can store them
 * through BaseVEntity<T>. Callers read results from the iterator's Current after yielding it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BR;
using BR.MiniJSON;
using System;
using BR.Security;
using BR.PlayerPrefsManagement;

public class DataCtrl {
	/// <summary>
	/// The same key encrypts every request and decrypts every encrypted reply.
	/// </summary>
	private const string ENCRIPT_KEY = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	/// <summary>
	/// When this is null, a network error is only logged: no retry happens and nothing further is
	/// yielded.
	/// </summary>
	private RequestErrorCtrl m_OnRequestError;

	public DataCtrl () : this (new RequestErrorCtrl ()) {}

	public DataCtrl (RequestErrorCtrl iOnRequestError) {
		m_OnRequestError = iOnRequestError;
	}

	/// <summary>
	/// Virtual, so a subclass can point its requests at another base path.
	/// </summary>
	protected virtual string apiURL {
		get {
			return AppCtrl.apiPath;
		}
	}

	// ===================================================================================
	// Inner method.
	// ===================================================================================
	/// <summary>
	/// 「HTTP:GET」方式にてResponse取得処理実施.
	/// </summary>
	/// <returns>非同期的実施用COrutineオブジェクト.</returns>
	/// <seealso cref="UnityEngine.WWW"/>
	[Obsolete("'DataCtrl.GETAsync' is obsolete. Use DataCtrl.POSTAsync.")]
	public IEnumerator GETAsync (string iURL) {
		string url = string.Empty;
		// A URL already containing apiURL is used as given; otherwise Path.Combine joins it to
		// apiURL.
		if (iURL.Contains (apiURL)) {
			url = iURL;
		} else {
			url = Path.Combine (apiURL, iURL);
		}
		using (WWW www = new WWW(url)) {
			yield return www;
			// The last yielded value is either the body or the error string, and callers see no
			// flag that tells them apart.
			if (string.IsNullOrEmpty (www.error))
				yield return www.text;
			else
				yield return www.error;
		}
	}
		
	/// <summary>
	/// 「HTTP:POST」方式にてResponse取得処理実施.
	/// </summary>
	/// <returns>非同期的実施用COrutineオブジェクト.</returns>
	/// <seealso cref="UnityEngine.WWW"/>
	public IEnumerator POSTAsync (string iURL, Dictionary<string, object> iArgs = null) {
		string url = string.Empty;
		// Only a URL with an explicit scheme skips the apiURL prefix.
		if (iURL.Contains ("http://") || iURL.Contains ("https://")) {
			url = iURL;
		} else {
			url = Path.Combine (apiURL, iURL);
		}

		WWWForm form = new WWWForm ();		
		var args = iArgs;
		if (args == null) {
			args = new Dictionary<string, object>();
		}

		// The arguments are copied into a new dictionary, so the defaults added below never change
		// the caller's dictionary.
		IDictionary<string,object> aDic = Json.Deserialize("{ }") as IDictionary<string,object>;
		foreach(KeyValuePair<string, object> aElement in args) {
			aDic.Add (aElement.Key, aElement.Value);
		}

		if (!aDic.ContainsKey ("user_id")) {
			// user_id comes from the stored user when one exists; otherwise the string "0" is
			// sent.
			TUserVEntity aElement = new UserDataCtrl ().getUser ();
			if (aElement != null) {
				aDic.Add ("user_id", aElement.user_id);
			} else {
				aDic.Add ("user_id", "0");
			}
		}
		if (!aDic.ContainsKey ("app_version")) {
			aDic.Add ("app_version", Application.version);
		}
		if (!aDic.ContainsKey ("lang")) {
			aDic.Add ("lang", "Japanese");
		}
		if (!aDic.ContainsKey ("os_type")) {
			aDic.Add ("os_type", "2");
		}

		string aJsonText = Json.Serialize(aDic);
		// A new IV is made per call, but the form is built once outside the retry loop, so retries
		// resend the same IV and ciphertext.
		string aIv = AESCryptWeb.generateIV (32);
		string aEncryptText = AESCryptWeb.EncryptRJ256 (ENCRIPT_KEY, aIv, aJsonText);
		form.AddField ("i", aIv);
		form.AddField ("d", aEncryptText);

		bool hasContinue = true;
		// Each pass makes one request; only the retry branch sets hasContinue to run it again.
		while (hasContinue) {
			hasContinue = false;

			using (WWW www = new WWW (url, form)) {
				yield return www;
				if (string.IsNullOrEmpty (www.error)) {
					string text = www.text;
					var deserialized = (Dictionary<string, object>)Json.Deserialize (text);

					// 必要なバージョンの更新を求める場合
					string aReturnCd = deserialized ["return_cd"].ToString ();
					if (aReturnCd == "900" || aReturnCd == "901") {
						// The shared processing flag lets only the first such reply call
						// setUnavailable; after the null yield, the reply is still decrypted and
						// yielded.
						if (!SceneCtrl.GetInstance ()._processingFlag) {
							SceneCtrl.GetInstance ()._processingFlag = true;
							RequestUnavailableCtrl.Instance.setUnavailable (System.Convert.ToInt32 (aReturnCd));
						}
						yield return null;
					}

					// Only replies carrying "i" are decrypted, with "i" as the IV and "d" as the
					// ciphertext; other replies pass through as plain text.
					if (deserialized.ContainsKey ("i")) {
						text = AESCryptWeb.DecryptRJ256 (ENCRIPT_KEY, deserialized ["i"].ToString (), deserialized ["d"].ToString ());
					}
					yield return text;
				} else {
					Debug.LogError (www.error + "(" + www.url + ")");
					if (m_OnRequestError != null) {
						m_OnRequestError.execError (www.error);
	
						// RequestErrorCtrl's flags are static, so one choice releases every
						// request waiting here.
						while (!RequestErrorCtrl._allowRetry && !RequestErrorCtrl._allowExit) {
							yield return 0;
						}
	
						// On retry the handler is reset and the loop waits three real-time
						// seconds, unaffected by Time.timeScale, before posting again.
						if (RequestErrorCtrl._allowRetry) {
							hasContinue = true;
							m_OnRequestError.reset ();
							yield return new WaitForSecondsRealtime (3.0f);
						} else {
							yield return www.error;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 「HTTP:GETAsync」でのRequestを行い, 取得した値でEntityを使用.
	/// </summary>
	/// <returns>非同期的に扱うためのCOrutineオブジェクト.</returns>
	/// <typeparam name="T">BaseVEntityを拡張し, Assets/Scripts/Cs/EntityおよびTest/Scripts/Cs/Entityフォルダに格納するEntity.</typeparam>
	/// <param name="iURL">取得元のURL(apiURL+iURLで使用).</param>
	[Obsolete("'DataCtrl.GETEntityAsync' is obsolete. Use DataCtrl.POSTEntityAsync.")]
	protected IEnumerator GETEntityAsync<T> (string iURL) where T : BaseVEntity<T>, ISaveLoad {
		// A list under s_SaveKey becomes one entity per element; otherwise the whole reply, not
		// just that entry, is mapped onto a single entity.
		string data = string.Empty;
		IEnumerator iterator = GETAsync (iURL);
		yield return iterator;
		data = iterator.Current.ToString ();
		var json = (Dictionary<string, object>)Json.Deserialize (data);
		List<T> entities = new List<T> ();
		if (json [BaseVEntity<T>.s_SaveKey] is List<object>) {
			foreach (var element in (List<object>)json [BaseVEntity<T>.s_SaveKey]) {
				T entity = ScriptableObject.CreateInstance<T> ();
				JsonUtility.FromJsonOverwrite (Json.Serialize (element), entity);
				entities.Add(entity);
			}
		} else {
			T entity = ScriptableObject.CreateInstance<T> ();
			JsonUtility.FromJsonOverwrite (Json.Serialize (json), entity);
			entities.Add (entity);
		}
		BaseVEntity<T>.s_DataList = entities;
		BaseVEntity<T>.save ();
	}

	/// <summary>
	/// Saving defaults to on.
	/// </summary>
	protected IEnumerator POSTEntityAsync<T> (string iURL, Dictionary<string, object> iArgs = null) where T : BaseVEntity<T>, ISaveLoad {
		return POSTEntityAsync<T> (iURL, iArgs, true);
	}

	protected IEnumerator POSTEntityAsync<T> (string iURL, Dictionary<string, object> iArgs, bool iSave) where T : BaseVEntity<T>, ISaveLoad {
		string data = string.Empty;

		IEnumerator iterator = POSTAsync (iURL, iArgs);
		yield return iterator;

		data = iterator.Current.ToString ();
		var json = (Dictionary<string, object>)Json.Deserialize (data);
		// An unparseable reply yields null and stops, so Current is null for the caller.
		if (json == null) {
			yield return null;
			yield break;
		}

		List<T> entities = new List<T> ();
		// A list of two objects under the s_SaveKey entry gives two entities, and a single object
		// gives a one-element list; a reply without that entry yields null and stops.
		if (!json.ContainsKey (BaseVEntity<T>.s_SaveKey)) {
			yield return null;
			yield break;
		}
		if (json [BaseVEntity<T>.s_SaveKey] is List<object>) {
			entities = deserializeToEntities<T> ((List <object>)json [BaseVEntity<T>.s_SaveKey]);
		} else {
			// deserializeToEntity can return null, so the list may hold a null entry.
			T entity = deserializeToEntity<T> ((Dictionary<string, object>)json [BaseVEntity<T>.s_SaveKey]);
			entities.Add (entity);
		}

		// With iSave false the stored data stays untouched and only the caller sees the entities.
		if (iSave) {
			BaseVEntity<T>.s_DataList = entities;
			BaseVEntity<T>.save ();
		}

		// When saving, this is the same list object now held in s_DataList.
		yield return entities;
	}

	/// <summary>
	/// Returns true for an unparseable reply, a reply without return_cd, or any return_cd whose
	/// text is not "0". A numeric 0 gives "0" and false; "900" gives true.
	/// </summary>
	public bool isReturnedError (string iReturn) {
		var json = Json.Deserialize (iReturn);
		var deserialized = json as Dictionary<string, object>;
		if (deserialized == null) {
			Debug.LogError (string.Format ("Couldn't deserialize '{0:G}'.", iReturn));
			return true;
		}

		if (!deserialized.ContainsKey ("return_cd")) {
			Debug.LogError (string.Format ("Not contained 'return_cd' ({0:G})", iReturn));
			return true;
		}
		return !deserialized ["return_cd"].ToString ().Equals ("0");
	}

	/// <summary>
	/// A null input serializes to "null" and an empty list to "[]"; both log and return null, and
	/// the instance created above is discarded.
	/// </summary>
	protected T deserializeToEntity<T> (object iJson) where T : BaseVEntity<T>, ISaveLoad {
		T entity = ScriptableObject.CreateInstance<T> ();
		string aData = Json.Serialize (iJson);
		if (string.IsNullOrEmpty (aData) || aData.Equals ("null") || aData.Equals ("[]")) {
			new APILogger ().LogError ("Error! : Serialize failed [" + typeof(T).Name + "]");
			return null;
		}
		JsonUtility.FromJsonOverwrite (aData, entity);
		return entity;
	}

	/// <summary>
	/// Null results keep their positions, so the output count always equals the input count.
	/// </summary>
	protected List<T> deserializeToEntities<T> (List<object> iJsonList) where T : BaseVEntity<T>, ISaveLoad {
		List<T> entities = new List<T> ();
		foreach (var element in iJsonList) {
			entities.Add (deserializeToEntity<T> (element));
		}
		return entities;
	}
}
