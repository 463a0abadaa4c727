/*
 * Fetches friend data from the game server and keeps it in the local cache. The load coroutines
 * post the user ID to one of four list endpoints chosen by an API type; searches also send a word.
 * Each JSON record becomes a ScriptableObject entity, and the result replaces and saves the static
 * list of that entity type. The get methods later reload that cache. The save coroutine posts a
 * user and friend pair to one of six action endpoints and reports the server's return code through
 * a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;
using System.Linq;
using UnityEngine.Events;

public class FriendsDataCtrl : DataCtrl
{
			private static readonly string FGLURL = "f/gl";
			private static readonly string FGRURL = "f/grl";
			private static readonly string FGPURL = "f/gpl";
			private static readonly string FGFURL = "f/gfs";
			private static readonly string FSFCURL = "f/sfc";
			private static readonly string FSFRGURL = "f/sfrq";
			private static readonly string FSFURL = "f/sfa";
			private static readonly string FSFRURL = "f/sfr";
			private static readonly string FSFRLURL = "f/sfrl";
			private static readonly string PSQURL = "p/sglf";

			/// <summary>
			/// Created lazily on first access to Instance; the private constructor keeps it the
			/// only instance.
			/// </summary>
			static FriendsDataCtrl sInstance;

			// Instance
			public static FriendsDataCtrl Instance {
						get {
									if (sInstance == null) {
												sInstance = new FriendsDataCtrl ();
									}
									return sInstance;
						}
			}

			private FriendsDataCtrl ()
			{
			}

			public IEnumerator loadAsyncList (int iUserID, string iFriendUserName, int iApiType, UnityAction<string, string> iCallback)
			{
						yield return loadEntityAsync<TUserFriendListVEntity> (iUserID, iFriendUserName, iApiType, iCallback);
			}

			public IEnumerator loadAsyncRequest (int iUserID, string iFriendUserName, int iApiType, UnityAction<string, string> iCallback)
			{
						yield return loadEntityAsync<TUserRequestListVEntity> (iUserID, iFriendUserName, iApiType, iCallback);
			}

			public IEnumerator loadAsyncPending (int iUserID, string iFriendUserName, int iApiType, UnityAction<string, string> iCallback)
			{
						yield return loadEntityAsync<TUserPendingListVEntity> (iUserID, iFriendUserName, iApiType, iCallback);
			}

			public IEnumerator LoadAsyncSearch (int iUserID, string iFriendUserName, int iApiType, UnityAction<string, string> iCallback)
			{
						yield return loadEntityAsync<TUserFriendSearchVEntity> (iUserID, iFriendUserName, iApiType, iCallback);
			}

			/// <summary>
			/// Shared by the four load wrappers. T must match iApiType: 0 TUserFriendListVEntity, 1
			/// TUserRequestListVEntity, 2 TUserPendingListVEntity, 3 TUserFriendSearchVEntity. Each
			/// case reads the response array under the save key of that fixed type, not of T, so a
			/// mismatched pair builds T objects from another type's records. When the coroutine
			/// ends, the static list for T holds exactly the server's records.
			/// </summary>
			private IEnumerator loadEntityAsync<T> (int iUserId, string iFriendUserName, int iApiType, UnityAction<string, string> iCallback)where T : BaseVEntity<T>, BR.PlayerPrefsManagement.ISaveLoad
			{

						string aData = string.Empty;
						string aUrl = string.Empty;
						string aFriendStampNum = string.Empty;
						string aFriendStampMax = string.Empty;

						Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();

						// Any type other than 0 to 3 leaves the URL empty.
						switch (iApiType) {
						case 0:
									{
												aUrl = FGLURL;
												break;
									}
						case 1:
									{ 
												aUrl = FGRURL;
												break;
									}
						case 2:
									{
												aUrl = FGPURL;
												break; 
									}
						case 3:
									{
												aUrl = FGFURL;
												break;
									}
						}
						aOpenWith.Add ("user_id", iUserId);

						// Only the search call (type 3) sends the given user name as the search
						// word.
						if (iApiType == 3) {
									aOpenWith.Add ("word", iFriendUserName);
						}

						// POSTAsync runs as a nested coroutine; once it finishes, its Current
						// holds the response text read below.
						IEnumerator aIterator = POSTAsync (aUrl, aOpenWith);
						yield return aIterator;

						aData = aIterator.Current.ToString ();

						if (isReturnedError (aData)) {
									Debug.LogError ("User data not returned.");
									yield break;
						}

						var aJson = (Dictionary<string, object>)Json.Deserialize (aData);
						var aEntities = new List<T> ();

						switch (iApiType) {
						case 0:
									{
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserFriendListVEntity>.s_SaveKey]) {

															// Each JSON object is serialized back to a string so
															// JsonUtility can overwrite the fields of a fresh
															// ScriptableObject instance.
															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break;
									}
						case 1:
									{
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserRequestListVEntity>.s_SaveKey]) {

															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break; 
									}
						case 2:
									{
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserPendingListVEntity>.s_SaveKey]) {

															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break;
									}
						case 3:
									{
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserFriendSearchVEntity>.s_SaveKey]) {

															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break;
									}
						}

						// Replacing the list rather than appending means entries the server no
						// longer returns drop out of the cache.
						BaseVEntity<T>.s_DataList = aEntities;
						BaseVEntity<T>.save ();

						// Only types 0 to 2 call back, passing FriendStampNum and FriendStampMax
						// as strings. A search gets no callback, and its caller reads
						// getFriendsSearchList after the coroutine ends.
						if (iApiType != 3) {
									aFriendStampNum = aJson ["FriendStampNum"].ToString ();
									aFriendStampMax = aJson ["FriendStampMax"].ToString ();

									iCallback.Invoke (aFriendStampNum, aFriendStampMax);
						}
						yield return 0;
			}

			/// <summary>
			/// Reloads the cached friend list and returns a new list sorted by star_total_num,
			/// highest first: totals 5, 12 and 8 come out as 12, 8, 5, and ties keep their cached
			/// order.
			/// </summary>
			public List<TUserFriendListVEntity> getFriendsList ()
			{
						BaseVEntity<TUserFriendListVEntity>.load ();
						return BaseVEntity<TUserFriendListVEntity>.s_DataList.OrderByDescending (arg => arg.star_total_num).ToList ();
			}

			/// <summary>
			/// Returns the cached list itself, not a copy, so changes made by the caller alter the
			/// shared static list.
			/// </summary>
			public List<TUserPendingListVEntity> getFriendsPendingList ()
			{
						BaseVEntity<TUserPendingListVEntity>.load ();
						return BaseVEntity<TUserPendingListVEntity>.s_DataList;
			}

			public List<TUserRequestListVEntity> getFriendsRequestList ()
			{
						BaseVEntity<TUserRequestListVEntity>.load ();
						return BaseVEntity<TUserRequestListVEntity>.s_DataList;
			}

			public List<TUserFriendSearchVEntity> getFriendsSearchList ()
			{
						BaseVEntity<TUserFriendSearchVEntity>.load ();
						return BaseVEntity<TUserFriendSearchVEntity>.s_DataList;
			}

			/// <summary>
			/// Maps an action type to its endpoint and to a tab number that is only passed back to
			/// the callback: 0 gives tab 1, 1 gives tab 3, 2 and 3 give tab 2, 4 and 5 give tab 0.
			/// Only types 3 and 5 pass a language. Any other type posts nothing and never calls
			/// back.
			/// </summary>
			public IEnumerator saveAsyc (int iApiType, int iUserId, int iFriendUserId, UnityAction<int, int, int> iCallback)
			{
						switch (iApiType) {
						case 0:
									{
												yield return saveEntityAsync (FSFCURL, iApiType, iUserId, string.Empty, iFriendUserId, 1, iCallback);
												break;
									}
						case 1:
									{ 
												yield return saveEntityAsync (FSFRGURL, iApiType, iUserId, string.Empty, iFriendUserId, 3, iCallback);
												break; 
									}
						case 2:
									{
												yield return saveEntityAsync (FSFURL, iApiType, iUserId, string.Empty, iFriendUserId, 2, iCallback);
												break; 
									}
						case 3:
									{ 
												yield return saveEntityAsync (FSFRURL, iApiType, iUserId, "Japanese", iFriendUserId, 2, iCallback);
												break; 
									}
						case 4:
									{ 
												yield return saveEntityAsync (FSFRLURL, iApiType, iUserId, string.Empty, iFriendUserId, 0, iCallback);
												break; 
									}
						case 5:
									{ 
												yield return saveEntityAsync (PSQURL, iApiType, iUserId, "Japanese", iFriendUserId, 0, iCallback);
												break; 
									}
						}
						yield return null;
			}

			/// <summary>
			/// Posts the user and friend IDs, then always calls back with the server's return_cd,
			/// the tab and the API type, even when the response is flagged as an error.
			/// </summary>
			private IEnumerator saveEntityAsync (string iURL, int iApiType, int iUserId, string iLang, int iFriendUserId, int iSelectTab, UnityAction<int, int, int> iCallback)
			{

						Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();

						aOpenWith.Add ("user_id", iUserId);
						aOpenWith.Add ("friend_user_id", iFriendUserId);

						if (iApiType == 3 || iApiType == 5) {
									aOpenWith.Add ("lang", iLang);
						}
						IEnumerator aIterator = POSTAsync (iURL, aOpenWith);
						yield return aIterator;
						var aData = aIterator.Current.ToString ();

						var aJson = (Dictionary<string, object>)Json.Deserialize (aData);

						if (isReturnedError (aData)) {
									Debug.LogError ("User data not returned.");
						} else {

									// For a successful type 5 call, the user record in the
									// response replaces the locally held user through a new
									// UserDataCtrl.
									if (System.Convert.ToInt32 (aJson ["return_cd"]) == 0 && iApiType == 5) {

												var aUser = deserializeToEntity<TUserVEntity> (aJson [BaseVEntity<TUserVEntity>.s_SaveKey]);

												if (aUser == null) {

															Debug.LogError ("User data not returned.");

												} else {

															var aUserData = (Dictionary<string, object>)Json.Deserialize (aIterator.Current.ToString ());

															var aTUserVEntity = deserializeToEntity<TUserVEntity> (aUserData [BaseVEntity<TUserVEntity>.s_SaveKey]);

															var userDataCtrl = new UserDataCtrl ();
															userDataCtrl.replaceUser (aTUserVEntity);

												}
									}


						}
						iCallback.Invoke (System.Convert.ToInt32 (aJson ["return_cd"]), iSelectTab, iApiType);
			}
}
