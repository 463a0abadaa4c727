/*
 * Keeps the game's news notices in the local cache and marks them read on the server. loadAsyc
 * fetches the whole notice list. setUserInfo posts one notice ID and, on a zero return code,
 * replaces the cached list with the one sent back. The get methods reload that cache to answer
 * unread checks and list queries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;
using System.Linq;

public class InformationDataCtrl : DataCtrl
{
			private static readonly string gURL = "i/gil";
			private static readonly string sURL = "i/sui";

			private static InformationDataCtrl iInstance;

			public InformationDataCtrl ()
			{

			}

			public static InformationDataCtrl Instance {
						get {
									if (iInstance == null) {
												iInstance = new InformationDataCtrl ();
									}

									return iInstance;
						}
			}

			public IEnumerator loadAsyc ()
			{	
						yield return POSTEntityAsync<MInfomationVEntity> (gURL, null);
			}

			/// <summary>
			/// True when the cache holds at least one notice whose read_flg is "0"; a missing or
			/// empty list gives false.
			/// </summary>
			public bool getInformationReleasable ()
			{

						BaseVEntity<MInfomationVEntity>.load ();

						if (BaseVEntity<MInfomationVEntity>.s_DataList == null) {
									return false;
						}

						return BaseVEntity<MInfomationVEntity>.s_DataList.Any (x => x.read_flg == "0");
			}

			public IEnumerator setUserInfo (int iID)
			{
						Dictionary<string, object> sOpenWith = new Dictionary<string, object> ();
						sOpenWith.Add ("info_id", iID);

						var sIterator = POSTAsync (sURL, sOpenWith);
						yield return sIterator;

						var deserialized = (Dictionary<string, object>)Json.Deserialize (sIterator.Current.ToString ());

						// Yielding the dictionary exposes it as this coroutine's Current before
						// the cache changes; under a Unity coroutine it also delays the rest by
						// one frame.
						yield return deserialized;
			
						if (System.Convert.ToInt32 (deserialized ["return_cd"]) == 0) {
					
									// The whole cached list is replaced by the server's list, not
									// just the one notice.
									var datas = this.deserializeToEntities<MInfomationVEntity> ((List<object>)deserialized [BaseVEntity<MInfomationVEntity>.s_SaveKey]);

									BaseVEntity<MInfomationVEntity>.s_DataList = datas;

									BaseVEntity<MInfomationVEntity>.save ();

						} else {
									Debug.LogWarning ("Not InformationData");
						}
			}

			public IEnumerator setUserInfo (int iID, UnityEngine.Events.UnityAction iCallBack)
			{
						Dictionary<string, object> sOpenWith = new Dictionary<string, object> ();
						sOpenWith.Add ("info_id", iID);

						var sIterator = POSTAsync (sURL, sOpenWith);
						yield return sIterator;

						var aData = sIterator.Current.ToString ();

						var deserialized = (Dictionary<string, object>)Json.Deserialize (aData);

						yield return deserialized;

						if (System.Convert.ToInt32 (deserialized ["return_cd"]) == 0) {

									var datas = this.deserializeToEntities<MInfomationVEntity> ((List<object>)deserialized [BaseVEntity<MInfomationVEntity>.s_SaveKey]);

									BaseVEntity<MInfomationVEntity>.s_DataList = datas;

									BaseVEntity<MInfomationVEntity>.save ();

									// The callback runs only after the new list is saved, and
									// never when return_cd is not zero.
									iCallBack ();

						} else {
									Debug.LogWarning ("Not InformationData");
						}
			}

			public List<MInfomationVEntity> getInfomationList ()
			{
						BaseVEntity<MInfomationVEntity>.load ();
						return BaseVEntity<MInfomationVEntity>.s_DataList;
			}

			/// <summary>
			/// Keeps unread notices whose info_type is not "0" and orders them ascending by
			/// info_start_at.
			/// </summary>
			public List<MInfomationVEntity> getInfomationDetailList ()
			{
						BaseVEntity<MInfomationVEntity>.load ();
						return BaseVEntity<MInfomationVEntity>.s_DataList.Where (arg => arg.read_flg == "0" && arg.info_type != "0").
						OrderBy (arg => arg.info_start_at).
						ToList ();
			}
}
