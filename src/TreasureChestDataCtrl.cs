/*
 * Manages the user's treasure boxes: loading the list, unlocking a box through one of three
 * endpoints, and reading cached state. The class is a lazily created singleton reached through
 * Instance. Each server call replaces the cached TUserTreasureBoxList with the response and saves
 * it, and the getters reload that cache, so they reflect the last successful load or unlock. Paid
 * unlocks also refresh the user record through UserDataCtrl, and type 2 unlocks store incentive
 * items for getIncentiveItemList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using MiniJSON = BR.MiniJSON;
/// <summary>
/// 宝箱アクセサ。
/// 通信、データ作成を行う。
/// <seealso cref="TreasureChestCtrl" />
/// </summary>
public class TreasureChestDataCtrl : DataCtrl
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    private TreasureChestDataCtrl()
    {
    }

    /// <summary>
    /// 自分のインスタンスを作成
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    private static TreasureChestDataCtrl sInstance;
    public static TreasureChestDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new TreasureChestDataCtrl();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Call探回Box一覧API。
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    private static readonly string TBGURL = "tb/gutbl";

    /// <summary>
    /// Call探回Box解放API。
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    private static readonly string TBSURL = "tb/ssutb";

    /// <summary>
    /// Call探回Box解放(有料)(パーティー募集無し)
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    private static readonly string TBSUURL = "tb/sutb";

    /// <summary>
    /// Call探回Box解放(有料)(パーティー募集有)
    /// </summary>
    private static readonly string TBSOURL = "tb/sotb";

    /// <summary>
    /// 必須API。探回宝箱一覧API
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    /// <returns>探回宝箱情報(TUserTreasureBoxList)、Call時の現在時刻(string)、探回宝箱解放時間(int)、探回宝箱解放時に使用する金額(int)を渡す。</returns>
    /// <param name="iUserId">ユーザーID</param>
    /// <param name="iCallBack">ノベルゲームへ処理を移す</param>
    public IEnumerator loadAsync(int iUserId, string iLang, bool iCallBackFlag, UnityAction<string, string, int, int> iCallBack)
    {
        // パラメータ
        string aData = string.Empty;
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);

        // 通信開始
        IEnumerator aIterator = POSTAsync(TBGURL, aOpenWith);
        yield return aIterator;

        // 通信完了後データ取得
        aData = aIterator.Current.ToString();

        // Check Server Error / 探回宝箱を取得できない場合はサーバ処理を抜ける 
        if (this.isReturnedError(aData) == true)
        {
            // Log Output
            Debug.LogError("User data not returned.");
            yield break;
        }

        Dictionary<string, object> aJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(aData);
        // Each element is serialized back through MiniJSON so JsonUtility can fill a fresh
        // TUserTreasureBoxList by field name, and the cached list is replaced whole.
        List<TUserTreasureBoxList> aEntities = new List<TUserTreasureBoxList>();
        foreach (object aObj in (List<object>)aJson[TUserTreasureBoxList.s_SaveKey])
        {
            TUserTreasureBoxList e = ScriptableObject.CreateInstance<TUserTreasureBoxList>();
            JsonUtility.FromJsonOverwrite(MiniJSON.Json.Serialize(aObj), e);
            aEntities.Add(e);
        }

        TUserTreasureBoxList.s_DataList = aEntities;
        TUserTreasureBoxList.save();

        // With iCallBackFlag false the list is only cached and saved. With true the callback gets
        // return_cd and SvCurrentTime as text and UnlockTime and UnlockUseMoney as ints; any
        // missing key throws.
        if (iCallBackFlag == true)
        {
            iCallBack(aJson["return_cd"].ToString(), aJson["SvCurrentTime"].ToString(), Convert.ToInt32(aJson["UnlockTime"]), Convert.ToInt32(aJson["UnlockUseMoney"]));
        }
    }

    /// <summary>
    /// 必須API。探回宝箱呼出し
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    /// <returns>getTreasureBoxList</returns>
    public List<TUserTreasureBoxList> getTreasureBoxList()
    {
        TUserTreasureBoxList.load();

        return TUserTreasureBoxList.s_DataList;
    }

    /// <summary>
    /// 必須API。探回宝箱呼出し 100%解放済宝箱チェック
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    /// <returns>ぞ最後に100%になったか (true:YES  false:NO)</returns>
    public bool getTreasureReleasable()
    {
        TUserTreasureBoxList.load();

        // A null cache gives false instead of throwing; otherwise the result is true if any box
        // has unlock_state_type "3".
        return TUserTreasureBoxList.s_DataList == null ? false : TUserTreasureBoxList.s_DataList.Any(x => x.unlock_state_type == "3");
    }

    /// <summary>
    /// 必須API。探回宝箱呼出し 解放中の宝箱が存在
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    /// <returns>解析中の宝箱がすでにある場合 (true:YES  false:NO)</returns>
    public bool getTreasureWhileReleasing()
    {
        TUserTreasureBoxList.load();

        // Uses the same null handling as getTreasureReleasable, testing for unlock_state_type "2".
        return TUserTreasureBoxList.s_DataList == null ? false : TUserTreasureBoxList.s_DataList.Any(x => x.unlock_state_type == "2");
    }


    /// <summary>
    /// 必須API。探回宝箱解放API
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    /// <returns>探回宝箱情報(TUserTreasureBoxList)を渡す。</returns>
    /// <param name="iUserId">ユーザーID</param>
    /// <param name="iTreasureBoxId">探回Box識別ID</param>
    /// <param name="iUnlockUseMoney">解放に必要な金額</param>
    /// <param name="iApiType">解放(無料):0 解放(有料・パーティー要請無し):1 解放(有料・パーティー要請あり):2</param>
    /// <param name="iCallBack">ノベルゲームへ処理を移す</param>
    public IEnumerator saveAsync(int iUserId, string iLang, int iTreasureBoxId, int iUnlockUseMoney, int iApiType, UnityAction<int, int> iCallBack)
    {
        // パラメータ
        string aUrl = string.Empty;
        // iApiType picks the endpoint: 0 for TBSURL, 1 for TBSUURL, 2 for TBSOURL.
        switch (iApiType)
        {
            case 0:
                aUrl = TBSURL;
                break;
            case 1:
                aUrl = TBSUURL;
                break;
            case 2:
                aUrl = TBSOURL;
                break;
        }
        string aData = string.Empty;
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        aOpenWith.Add("lang", iLang);
        aOpenWith.Add("treasure_box_id", iTreasureBoxId);
        // Only type 1 sends unlock_money. For example, with iTreasureBoxId 5 and iUnlockUseMoney
        // 300 it posts user_id, lang, treasure_box_id 5 and unlock_money 300, while types 0 and 2
        // ignore iUnlockUseMoney.
        if (iApiType == 1) { aOpenWith.Add("unlock_money", iUnlockUseMoney); }

        // 通信開始
        IEnumerator aIterator = POSTAsync(aUrl, aOpenWith);
        yield return aIterator;

        // 通信完了後データ取得
        aData = aIterator.Current.ToString();

        // The response is parsed before the error check so that the final callback can read
        // return_cd on both branches.
        Dictionary<string, object> aJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(aData);

        // Check Server Error / ユーザーを取得できない場合はサーバ処理を抜ける
        if (this.isReturnedError(aData) == true)
        {
            // Log Output
            Debug.LogError("User data not returned.");
        }
        else
        {
            // API解放(無料)なら済む
            if (iApiType != 0)
            {
                // For types 1 and 2 the user record is replaced only when return_cd is 0; a null
                // user is logged instead.
                if (Convert.ToInt32(aJson["return_cd"]) == 0)
                {
                    TUserVEntity user = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);
                    if (user == null)
                    {
                        Debug.LogError("User data not returned.");
                    }
                    else
                    {
                        new UserDataCtrl().replaceUser(user);
                    }
                }
            }

            // Only type 2 reads incentive items, and its key must hold an array or the cast
            // throws.
            if (iApiType == 2)
            {
                List<TIncentiveItemVEntity> aEntities = new List<TIncentiveItemVEntity>();
                foreach (object aObj in (List<object>)aJson[TIncentiveItemVEntity.s_SaveKey])
                {
                    TIncentiveItemVEntity e = ScriptableObject.CreateInstance<TIncentiveItemVEntity>();
                    JsonUtility.FromJsonOverwrite(MiniJSON.Json.Serialize(aObj), e);
                    aEntities.Add(e);
                }

                TIncentiveItemVEntity.s_DataList = aEntities;
                TIncentiveItemVEntity.save();
            }

            // Every unlock not flagged as an error, free or paid, replaces and saves the box list
            // from the response.
            List<TUserTreasureBoxList> aTreasures = new List<TUserTreasureBoxList>();
            foreach (object aObj in (List<object>)aJson[TUserTreasureBoxList.s_SaveKey])
            {
                TUserTreasureBoxList e = ScriptableObject.CreateInstance<TUserTreasureBoxList>();
                JsonUtility.FromJsonOverwrite(MiniJSON.Json.Serialize(aObj), e);
                aTreasures.Add(e);
            }

            TUserTreasureBoxList.s_DataList = aTreasures;
            TUserTreasureBoxList.save();
        }

        // iCallBack runs on both branches and receives the type and the server's return_cd, so the
        // caller learns which unlock path ran and what code came back.
        iCallBack(iApiType, Convert.ToInt32(aJson["return_cd"]));
    }


    /// <summary>
    /// 必須API。探回宝箱呼出し
    /// <seealso cref="TreasureChestCtrl" />
    /// </summary>
    /// <returns>getIncentiveItemList</returns>
    public List<TIncentiveItemVEntity> getIncentiveItemList()
    {
        // Reads local storage only, so the list is whatever the last type 2 unlock saved.
        TIncentiveItemVEntity.load();

        return TIncentiveItemVEntity.s_DataList;
    }
}
