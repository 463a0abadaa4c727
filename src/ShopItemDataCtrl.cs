using VALVINOR.MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
#if UNITY_5_5_OR_NEWER
using Firebase.Analytics;
using Firebase;
#endif
/// <summary>
/// マスタに保存したIDと、ストアに登録したIDは合わせる
/// </summary>
public class ShopItemDataCtrl : DataCtrl
{
    /// <summary>
    /// 購入結果: the codes of StorePopupCtrl's result dialog; BUY is return_cd 0.
    /// </summary>
    public enum RESULT { BUY, OVER, PRICEOVER, ERRORKOUNYUU, NETWORK, STOREERROR, AGEOVER, INQUIRY }

    /// <summary>
    /// GET
    /// </summary>
    private static readonly string SGURL = "s/gpl"; // 商品一覧を取得するurl
    private static readonly string SGSURL = "s/gsbl"; // 商品一覧を取得するurl
    /// <summary>
    /// POST
    /// </summary>
    private static readonly string SSURL = "s/ssbip"; // 保存をリクエストするエンドポイント

    //SSSURL //スマホ用のAPIのURL
    private static readonly string SSSURL = "s/ssmp"; // 保存をリクエストするエンドポイント

    ///年代チェックのエンドポイント
    private static readonly string USAURL = "u/sar"; // 保存をリクエストするエンドポイント
    private static ShopItemDataCtrl sInstance = null;

    /// <summary>
    /// シングルトン
    /// </summary>
    private ShopItemDataCtrl() { }

    public static ShopItemDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new ShopItemDataCtrl();
            }
            return sInstance;
        }
    }

    public IEnumerator loadAsync(int iUserId)
    {
        return loadAsync(iUserId, true);
    }

    /// <summary>
    /// 非同期でApiを叩き、それぞれのマスタデータをローカル保存する
    /// </summary>
    /// <param name="iUserId">i user identifier.</param>
    /// <returns>The async.</returns>
    public IEnumerator loadAsync(int iUserId, bool iIsShop)
    {
        string aData = string.Empty; // apiから返却されたjson文字列
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        IEnumerator aIterator = POSTAsync(iIsShop ? SGURL : SGSURL, aOpenWith);
        yield return aIterator;
        aData = aIterator.Current.ToString();
        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
            yield break;
        }

        var json = (Dictionary<string, object>)Json.Deserialize(aData);
        List<MShopBoostItemVEntity> boostEntities = new List<MShopBoostItemVEntity>();
        List<MShopRoomItemVEntity> roomEntities = new List<MShopRoomItemVEntity>();
        foreach (object boost in (List<object>)json[MShopBoostItemVEntity.s_SaveKey])
        {
            MShopBoostItemVEntity entity = ScriptableObject.CreateInstance<MShopBoostItemVEntity>();
            JsonUtility.FromJsonOverwrite(Json.Serialize(boost), entity);
            boostEntities.Add(entity);
        }
        if(iIsShop){
            foreach (object room in (List<object>)json[MShopRoomItemVEntity.s_SaveKey])
            {
                MShopRoomItemVEntity entity = ScriptableObject.CreateInstance<MShopRoomItemVEntity>();
                JsonUtility.FromJsonOverwrite(Json.Serialize(room), entity);
                roomEntities.Add(entity);
            }
        }
        MShopBoostItemVEntity.s_DataList = boostEntities;
        MShopBoostItemVEntity.save();
        if (iIsShop)
        {
            MShopRoomItemVEntity.s_DataList = roomEntities;
            MShopRoomItemVEntity.save();
        }
    }

    public List<MShopBoostItemVEntity> getBoostItemList()
    {
        MShopBoostItemVEntity.load();
        return MShopBoostItemVEntity.s_DataList;
    }

    public List<MShopRoomItemVEntity> getRoomItemList()
    {
        MShopRoomItemVEntity.load();
        return MShopRoomItemVEntity.s_DataList;
    }


    /// <summary>
    /// 非同期でApiを叩く
    /// 戻値として課金完了後のお金を返す
    /// </summary>
    /// <returns>The async.</returns>
    public IEnumerator saveAsyc(int iUserId, string iProductId, int iSaleType, UnityAction<int, int> iCallback)
    {
        string aData = string.Empty; // apiから返却されたjson文字列
        var aMoney = 0;

        TUserVEntity user = new TUserVEntity();
        //APIにパラメータを渡す(URL_0(引数))
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", "Japanese");
        aOpenWith.Add("product_id", iProductId);

        IEnumerator aIterator = POSTAsync(SSURL, aOpenWith);
        yield return aIterator;
        aData = aIterator.Current.ToString();

        var aJson = (Dictionary<string, object>)Json.Deserialize(aData);

        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
        }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            // 自動でマスタを再取得
            if (iSaleType == 3 || iSaleType == 4)
            {
                var json = (Dictionary<string, object>)Json.Deserialize(aData);
                List<MShopBoostItemVEntity> boostEntities = new List<MShopBoostItemVEntity>();
                foreach (object boost in (List<object>)json[MShopBoostItemVEntity.s_SaveKey])
                {
                    MShopBoostItemVEntity entity = ScriptableObject.CreateInstance<MShopBoostItemVEntity>();
                    JsonUtility.FromJsonOverwrite(Json.Serialize(boost), entity);
                    boostEntities.Add(entity);
                }
                List<MShopRoomItemVEntity> roomEntities = new List<MShopRoomItemVEntity>();
                foreach (object room in (List<object>)json[MShopRoomItemVEntity.s_SaveKey])
                {
                    MShopRoomItemVEntity entity = ScriptableObject.CreateInstance<MShopRoomItemVEntity>();
                    JsonUtility.FromJsonOverwrite(Json.Serialize(room), entity);
                    roomEntities.Add(entity);
                }
                MShopBoostItemVEntity.s_DataList = boostEntities;
                MShopBoostItemVEntity.save();
                MShopRoomItemVEntity.s_DataList = roomEntities;
                MShopRoomItemVEntity.save();
            }

            // ユーザーデータの差し替え
            user = deserializeToEntity<TUserVEntity>((Dictionary<string, object>)aJson[TUserVEntity.s_SaveKey]);

            if (user == null)
            {
                Debug.LogError("User data not returned.");
                yield break;
            }

            UserDataCtrl controller = new UserDataCtrl();
            controller.replaceUser(user);
        }

        aMoney = user.money + user.money_free;

        //完了処理
        iCallback(aMoney, iSaleType);
    }

    public IEnumerator saveAsyc(int iUserId, string iLang, string iOsType, string iStoreProductId, string iReceipt, PurchaseEventArgs iArgs, UnityAction<int, string, string, PurchaseEventArgs> iCallback)
    {
        string aData = string.Empty; // apiから返却されたjson文字列
        string aPurchaseId = string.Empty;

        new APILogger().LogFormat(LogType.Log, "Unity:saveAsycStart");
        
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("os_type", iOsType);
        aOpenWith.Add("store_product_id", iStoreProductId);
        aOpenWith.Add("purchase_id", string.Empty);

        var iSignatureData = ((Dictionary<string, object>)Json.Deserialize(iArgs.purchasedProduct.receipt));
        string iSignature = Convert.ToString(iSignatureData["Payload"]);

        //AndroidもiOSもレシートで送る
        if (iOsType == "2")
        {//iOs
            aOpenWith.Add("receipt", iArgs.purchasedProduct.receipt);
            aOpenWith.Add("signature", iSignature);
        }
        else
        {
            aOpenWith.Add("receipt", iReceipt);
            aOpenWith.Add("signature", string.Empty);
        }

        new APILogger().LogFormat(LogType.Log, "Unity:aIterator開始");
        IEnumerator aIterator = POSTAsync(SSSURL, aOpenWith);
        yield return aIterator;
        aData = aIterator.Current.ToString();

        var aJson = (Dictionary<string, object>)Json.Deserialize(aData);
        new APILogger().LogFormat(LogType.Log, "Unity:saveAsyc5:Convert.ToInt32(aJson[return_cd])" + Convert.ToInt32(aJson["return_cd"]));
        if (isReturnedError(aData))
        {
            Debug.LogError("Returned Error.");
        }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            // ユーザーデータの差し替え
            TUserVEntity user = deserializeToEntity<TUserVEntity>((Dictionary<string, object>)aJson[TUserVEntity.s_SaveKey]);

            if (user == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                UserDataCtrl controller = new UserDataCtrl();
                controller.replaceUser(user);
            }
        }

        //戻値を iStoreProductId から　iPurchaseId に変更する (iPurchaseId = response)
        if (aJson.ContainsKey("purchase_id"))
        {
            aPurchaseId = Convert.ToString(aJson["purchase_id"]);
        }

        //完了処理
        iCallback(Convert.ToInt32(aJson["return_cd"]), iStoreProductId, aPurchaseId, iArgs);

    }
    /// <summary>
    /// 年齢・購入金額チェック用のエンドポイント
    /// </summary>
    /// <param name="iUserId">i user identifier.</param>
    /// <param name="iLang">i lang.</param>
    /// <param name="iYear">i year.</param>
    /// <param name="iMonth">i month.</param>
    public IEnumerator saveAgeAsyc(int iUserId, string iLang, int iYear, int iMonth)
    {
        string aData = string.Empty; // apiから返却されたjson文字列

        //APIにパラメータを渡す(URL_0(引数))
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("year", iYear);
        aOpenWith.Add("month", iMonth);

        IEnumerator aIterator = POSTAsync(USAURL, aOpenWith);
        yield return aIterator;
        aData = aIterator.Current.ToString();

        var aJson = (Dictionary<string, object>)Json.Deserialize(aData);

        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
        }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            // ユーザーデータの差し替え
            TUserVEntity user = deserializeToEntity<TUserVEntity>((Dictionary<string, object>)aJson[TUserVEntity.s_SaveKey]);

            if (user == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                UserDataCtrl controller = new UserDataCtrl();
                controller.replaceUser(user);
            }
        }
    }

}
