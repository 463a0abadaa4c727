/*
 * Fetches a user's boost items, ingredients and items from the game server, caches each list, and
 * sells ingredients or expands storage. loadAsyc picks an endpoint by API type and replaces the
 * static list for T with the records under the matching key. For ingredients it also reports three
 * values to a callback. saveAsyc posts a sell or an expansion, refreshes the held user and the
 * ingredient cache from the reply, and hands back the return code and the same three values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using BR;
using BR.MiniJSON;
using System.Linq;
using UnityEngine.Events;


public class ItemListDataCtrl : DataCtrl
{
			private static readonly string BURL = "it/guibl";
			private static readonly string TURL = "it/guil";
			private static readonly string IURL = "it/guinl";
			private static readonly string SURL = "it/ssi";
			private static readonly string SAURL = "it/salb";


			private static ItemListDataCtrl sInstance;

			private ItemListDataCtrl ()
			{
			}

			public static ItemListDataCtrl Instance {
						get {
									if (sInstance == null) {
												sInstance = new ItemListDataCtrl ();
									}
									return sInstance;
						}
			}

			//		APIのタイプ↓
			//		0 = ブースト所持アイテム一覧取得
			// 		1 = 原料アイテム一覧取得
			// 		2 = アイテム一覧取得
			public IEnumerator loadAsyc<T> (int iUserId, int iApiType, UnityEngine.Events.UnityAction<int,int,int> iCallback)where T : BaseVEntity<T>, BR.PlayerPrefsManagement.ISaveLoad
			{
						// T has to match iApiType: TUserItemBoostVEntity for 0,
						// TUserIngredientsVEntity for 1, TUserItemVEntity for 2, because the array
						// key comes from that fixed type and not from T. Type 1 uses IURL and type
						// 2 uses TURL, so the field names do not follow the type order.
						string aData = string.Empty;

						string iURL = string.Empty;

						switch (iApiType) {
						case 0:
									{
												iURL = BURL;
												break;
									}
						case 1:
									{
												iURL = IURL;
												break;
									}
						case 2:
									{
												iURL = TURL;
												break;
									}

						}

						// Every list request sends the language fixed as "Japanese" along with the
						// user ID.
						Dictionary<string, object> aOpenWith = new Dictionary<string, object> (){ 

									{ "user_id",
												iUserId
									},

									{ "lang",
												"Japanese"
									}
						};

						IEnumerator aIterator = POSTAsync (iURL, aOpenWith);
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
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserItemBoostVEntity>.s_SaveKey]) {

															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break;
									}
						case 1:
									{
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserIngredientsVEntity>.s_SaveKey]) {

															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break; 
									}
						case 2:
									{
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserItemVEntity>.s_SaveKey]) {

															var c = ScriptableObject.CreateInstance<T> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);

												}
												break; 
									}
						}

						BaseVEntity<T>.s_DataList = aEntities;
						BaseVEntity<T>.save ();

						// Only the ingredient list calls back, with IngredientsToCoin, ExtBoxUpNum
						// and ExtBoxMoney converted to ints; types 0 and 2 finish without a
						// callback.
						if (iApiType == 1) {
									iCallback.Invoke(
												System.Convert.ToInt32 (aJson ["IngredientsToCoin"]),
									System.Convert.ToInt32 (aJson ["ExtBoxUpNum"]),
									System.Convert.ToInt32 (aJson["ExtBoxMoney"]) 
									);
									
						}
			}

			public List<TUserItemBoostVEntity> getBoostItemList ()
			{
						BaseVEntity<TUserItemBoostVEntity>.load ();
						return BaseVEntity<TUserItemBoostVEntity>.s_DataList;
			}

			public List<TUserIngredientsVEntity> getIngredientsList ()
			{
						BaseVEntity<TUserIngredientsVEntity>.load ();
						return BaseVEntity<TUserIngredientsVEntity>.s_DataList;
			}

			/// <summary>
			/// Sums ingredient_num over the cached ingredients, so holdings of 3, 5 and 2 give 10;
			/// an empty cache gives 0.
			/// </summary>
			public int getIngredientsTotalNumber ()
			{
						BaseVEntity<TUserIngredientsVEntity>.load ();
						return BaseVEntity<TUserIngredientsVEntity>.s_DataList.Select (arg => arg.ingredient_num).Sum ();
			}

			public List<TUserItemVEntity> getItemList ()
			{
						BaseVEntity<TUserItemVEntity>.load ();
						return BaseVEntity<TUserItemVEntity>.s_DataList;
			}

			/// <summary>
			/// When iSellOrExpansion is true, this sells iNum of ingredient iItemCd through SURL.
			/// When false, it posts only the user and language to SAURL and ignores iItemCd and
			/// iNum.
			/// </summary>
			public IEnumerator saveAsyc (int iUserId, bool iSellOrExpansion, string iItemCd, int iNum, UnityAction<int,int,int,int> iCallback)
			{

						string aData = string.Empty;
						string iURL = string.Empty;

						if (iSellOrExpansion) {
									iURL = SURL;
						} else {
									iURL = SAURL;
						}
						Dictionary<string, object> aOpenWith = new Dictionary<string, object> ();
						aOpenWith.Add ("user_id", iUserId);
						aOpenWith.Add ("lang", "Japanese");

						if (iSellOrExpansion) {
									aOpenWith.Add ("ingredient_cd", iItemCd);
									aOpenWith.Add ("sell_num", iNum);
						}

						IEnumerator aIterator = POSTAsync (iURL, aOpenWith);
						yield return aIterator;

						aData = aIterator.Current.ToString ();

						var aJson = (Dictionary<string, object>)Json.Deserialize (aData);

						if (isReturnedError (aData)) {
									Debug.LogError ("User data not returned.");
						} else {

									// On a zero return code, the user record in the reply replaces
									// the locally held user.
									if (System.Convert.ToInt32 (aJson ["return_cd"]) == 0) {

												var aUser = deserializeToEntity<TUserVEntity> (aJson [BaseVEntity<TUserVEntity>.s_SaveKey]);

												if (aUser == null) {

															Debug.LogError ("User data not returned.");

												} else {

															var userDataCtrl = new UserDataCtrl ();
															userDataCtrl.replaceUser (aUser);

												}
									}

									// After a sell, the ingredient cache is rebuilt from the reply
									// whatever the return code, as long as the reply is not
									// flagged as an error.
									if (iSellOrExpansion) {
												var aEntities = new List<TUserIngredientsVEntity> ();
												foreach (var i in (List<object>)aJson [BaseVEntity<TUserIngredientsVEntity>.s_SaveKey]) {


															var c = ScriptableObject.CreateInstance<TUserIngredientsVEntity> ();

															JsonUtility.FromJsonOverwrite (Json.Serialize (i), c);
															aEntities.Add (c);
														
												}
												BaseVEntity<TUserIngredientsVEntity>.s_DataList = aEntities;
												BaseVEntity<TUserIngredientsVEntity>.save ();
									}
						}

						// The callback always runs with the return code, ExtBoxUpNum and
						// ExtBoxMoney. The second value is IngredientsToCoin after a sell and 0
						// after an expansion.
						if (iSellOrExpansion) {
									iCallback.Invoke(System.Convert.ToInt32(aJson["return_cd"]),
									System.Convert.ToInt32(aJson["IngredientsToCoin"]),
									System.Convert.ToInt32(aJson["ExtBoxUpNum"]),
									System.Convert.ToInt32(aJson["ExtBoxMoney"])
									);
						} else {
									iCallback.Invoke(System.Convert.ToInt32(aJson["return_cd"]),
									0,
									System.Convert.ToInt32(aJson["ExtBoxUpNum"]),
									System.Convert.ToInt32(aJson["ExtBoxMoney"])
									);
						}


			}
}
