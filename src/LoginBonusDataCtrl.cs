/*
 * Requests login bonus data for a user and caches the result. loadAsync posts the user ID and
 * language and, on success, replaces the held user. It then replaces both the bonus master list
 * and the user's bonus list from the reply and tells the callback whether that data arrived. The
 * getters reload those caches, and getLoginBonus picks one entry by ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;
using System.Linq;
using UnityEngine.Events;

public class LoginBonusDataCtrl : DataCtrl
{
			private static readonly string LBGURL = "lb/slb";

			private static LoginBonusDataCtrl sInstance;

			private LoginBonusDataCtrl ()
			{
			}
			//		Singleton
			public static LoginBonusDataCtrl Instance {
						get {
									if (sInstance == null) {
												sInstance = new LoginBonusDataCtrl ();
									}
									return sInstance;
						}
			}

			public IEnumerator loadAsync (int iUserId, string iLang, UnityAction<bool> iCallback)
			{
						string aData = string.Empty;
						// Set true only when the reply is not flagged as an error; a nonzero
						// return code still counts as data received.
						bool aBonusDataFlag = false;
						Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();

						aOpenWith.Add ("user_id", iUserId);
						aOpenWith.Add ("lang", iLang);

						IEnumerator aIterator = POSTAsync (LBGURL, aOpenWith);
						yield return aIterator;

						aData = aIterator.Current.ToString ();

						var aJson = (Dictionary<string, object>)Json.Deserialize (aData);

						if (isReturnedError (aData)) {
									Debug.Log ("Bonus Data not returned.");
						} else {

									// Only a zero return code updates the held user; the bonus
									// lists below are rebuilt either way.
									if (System.Convert.ToInt32 (aJson ["return_cd"]) == 0) {

												var aUser = deserializeToEntity<TUserVEntity> (aJson [BaseVEntity<TUserVEntity>.s_SaveKey]);

												if (aUser == null) {

															Debug.LogError ("User data not returned.");

												} else {

															var userDataCtrl = new UserDataCtrl ();
															userDataCtrl.replaceUser (aUser);
												}
									}

									aBonusDataFlag = true;

									var aEntitiesMasterList = new List<MLoginBonusVEntity> ();
									var aEntitiesUsersList = new List<TUserLoginBonusVEntity> ();

									foreach (var i in (List<object>)aJson [BaseVEntity<MLoginBonusVEntity>.s_SaveKey]) {

												var a = ScriptableObject.CreateInstance<MLoginBonusVEntity> ();

												JsonUtility.FromJsonOverwrite (Json.Serialize (i), a);
												aEntitiesMasterList.Add (a);
									}


									foreach (var i in (List<object>)aJson [BaseVEntity<TUserLoginBonusVEntity>.s_SaveKey]) {

												var b = ScriptableObject.CreateInstance<TUserLoginBonusVEntity> ();

												JsonUtility.FromJsonOverwrite (Json.Serialize (i), b);
												aEntitiesUsersList.Add (b);

									}

									// Both caches are overwritten, so the master list and the
									// user's list always come from the same reply.
									BaseVEntity<MLoginBonusVEntity>.s_DataList = aEntitiesMasterList;
									BaseVEntity<MLoginBonusVEntity>.save ();

									BaseVEntity<TUserLoginBonusVEntity>.s_DataList = aEntitiesUsersList;
									BaseVEntity<TUserLoginBonusVEntity>.save ();
						}
						iCallback.Invoke (aBonusDataFlag);
			}

			/// <summary>
			/// The ternary returns s_DataList in both branches, so the result is the cached list or
			/// null.
			/// </summary>
			public List<MLoginBonusVEntity> getLoginBonusList ()
			{
						BaseVEntity<MLoginBonusVEntity>.load ();
						return BaseVEntity<MLoginBonusVEntity>.s_DataList == null ? null : BaseVEntity<MLoginBonusVEntity>.s_DataList;
			}

			public List<TUserLoginBonusVEntity> getUserLoginBonusBoxList ()
			{
						BaseVEntity<TUserLoginBonusVEntity>.load ();
						return BaseVEntity<TUserLoginBonusVEntity>.s_DataList == null ? null : BaseVEntity<TUserLoginBonusVEntity>.s_DataList;
			}

			/// <summary>
			/// Returns the first entry whose login_bonus_id equals iLoginBonusType, or null when
			/// none match.
			/// </summary>
			public MLoginBonusVEntity getLoginBonus (List<MLoginBonusVEntity> iLoginBonusList, int iLoginBonusType)
			{
						var result = iLoginBonusList.Where (x => x.login_bonus_id == iLoginBonusType).FirstOrDefault ();

						return result;
			}
}
