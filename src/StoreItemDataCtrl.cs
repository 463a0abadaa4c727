/*
 * Fetches the store item list for a user from the server, caches it in MStoreItemVEntity, and
 * hands two values from the same response to a caller callback. The constructor is private, so the
 * class is reached only through the lazily created Instance. getStoreItemList reads back the
 * cached list, so it reflects the last save made by loadAsyc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using MiniJSON = BR.MiniJSON;
/// <summary>
/// 店内アクセサ。
/// 通信、データ作成を行う。
/// <seealso cref="StoreItemCtrl" />
/// </summary>
public class StoreItemDataCtrl : DataCtrl
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    private StoreItemDataCtrl()
    {
    }

    /// <summary>
    /// 自分のインスタンスを作成
    /// <seealso cref="StoreItemCtrl" />
    /// </summary>
    private static StoreItemDataCtrl sInstance;
    /// <summary>
    /// Created on first access and reused for every later call.
    /// </summary>
    public static StoreItemDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new StoreItemDataCtrl();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Call店内API。
    /// <seealso cref="StoreItemCtrl" />
    /// </summary>
    private static readonly string SURL = "s/gspl";

    /// <summary>
    /// 必須API。店内API
    /// <seealso cref="StoreItemCtrl" />
    /// </summary>
    /// <returns>iCallBackに年齢済かどうかパラメータ「iAgeType」(1:済 2:
    ///     未)、現在の金額パラメータ「iRemainingMoney」を渡す。</returns>
    /// <param name="iUserId">ユーザーID</param>
    /// <param name="iCallBack">ノベルゲームへ処理を移す</param>
    public IEnumerator loadAsyc(int iUserId, UnityAction<int, int> iCallBack)
    {
        // パラメータ
        string aData = string.Empty;
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);

        // 通信開始
        IEnumerator aIterator = POSTAsync(SURL, aOpenWith);
        yield return aIterator;

        // 通信完了後データ取得
        aData = aIterator.Current.ToString();

        // Check Server Error / 店内アイテムを取得できない場合はサーバ処理を抜ける
        if (this.isReturnedError(aData) == true)
        {
            // Log Output
            Debug.LogError("User data not returned.");
            yield break;
        }

        Dictionary<string, object> aJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(aData);
        List<MStoreItemVEntity> entities = new List<MStoreItemVEntity>();
        // Each array element is serialized back to JSON text so JsonUtility.FromJsonOverwrite can
        // fill a new ScriptableObject instance, matching fields by name.
        foreach (object obj in (List<object>)aJson[MStoreItemVEntity.s_SaveKey])
        {
            MStoreItemVEntity e = ScriptableObject.CreateInstance<MStoreItemVEntity>();
            JsonUtility.FromJsonOverwrite(MiniJSON.Json.Serialize(obj), e);
            entities.Add(e);
        }

        // The cached list is replaced whole rather than merged, so items missing from this
        // response drop out of the cache.
        MStoreItemVEntity.s_DataList = entities;
        // After saving, iCallBack receives AgeType and RemainingMoney converted with
        // Convert.ToInt32; a missing key throws before the callback runs.
        MStoreItemVEntity.save();

        // 通信が完了したらiCallBackで親クラスに値を渡す。
        iCallBack(Convert.ToInt32(aJson["AgeType"]), Convert.ToInt32(aJson["RemainingMoney"]));
    }

    /// <summary>
    /// 必須API。店内情報呼出し
    /// <seealso cref="StoreItemCtrl" />
    /// </summary>
    /// <returns>getStoreItemList</returns>
    public List<MStoreItemVEntity> getStoreItemList()
    {
        // Reads only the local store on each call and makes no server request.
        MStoreItemVEntity.load();

        return MStoreItemVEntity.s_DataList;
    }
}
