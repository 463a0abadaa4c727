/*
 * Fetches the invitation records for a user from the game server and caches them. selectInvitation
 * posts the user ID, each returned JSON object becomes an MInvitationVEntity, and the whole static
 * list is replaced and saved. getInvitation reloads and returns that cached list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;
using UnityEngine.Events;

public class InvitationDataCtrl : DataCtrl
{
			private static readonly string URL = "t/gst";

			static InvitationDataCtrl sInstance;

			// Instance
			public static InvitationDataCtrl Instance {
						get {
									if (sInstance == null) {
												sInstance = new InvitationDataCtrl ();
									}
									return sInstance;
						}
			}

			private InvitationDataCtrl ()
			{
			}

			public IEnumerator selectInvitation (int iUserID)
			{
						yield return loadEntityAsync<MInvitationVEntity> (URL, iUserID);
			}

			/// <summary>
			/// The response array is read under MInvitationVEntity's save key whatever T is, so it
			/// only lines up when T is MInvitationVEntity, which is what selectInvitation passes.
			/// </summary>
			private IEnumerator loadEntityAsync<T> (string iURL, int iUserId)where T : BaseVEntity<T>, BR.PlayerPrefsManagement.ISaveLoad
			{

						string aData = string.Empty;

						Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();
						aOpenWith.Add ("user_id", iUserId);
						IEnumerator aIterator = POSTAsync (iURL, aOpenWith);
						yield return aIterator;

						aData = aIterator.Current.ToString ();

						if (isReturnedError (aData)) {
									Debug.LogError ("User data not returned.");
									yield break;
						}

						var aJson = (Dictionary<string, object>)Json.Deserialize (aData);
						var aEntities = new List<T> ();

						foreach (var i in (List<object>)aJson [BaseVEntity<MInvitationVEntity>.s_SaveKey]) {

									var a = ScriptableObject.CreateInstance<T> ();

									JsonUtility.FromJsonOverwrite (Json.Serialize (i), a);
									aEntities.Add (a);

						}

						BaseVEntity<T>.s_DataList = aEntities;
						BaseVEntity<T>.save ();

						yield return 0;
			}

			public List<MInvitationVEntity> getInvitation ()
			{
						BaseVEntity<MInvitationVEntity>.load ();
						return BaseVEntity<MInvitationVEntity>.s_DataList;
			}
}
