/*
 * Sends one user setting change, a name, comment or avatar, to the server and saves the returned
 * user locally. The lazily created singleton's saveAsyc picks the endpoint and body key from
 * iApiType and delegates to saveEntityAsync, which posts, checks the response, stores the user
 * through UserDataCtrl.replaceUser and then reports the outcome through iCallback.
 */
using UnityEngine;
using System.Collections;
using BR.MiniJSON;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

/**
 * ユーザー情報の設定データ管理
 */
public class UserInfoDataCtrl : DataCtrl
{
    /** インスタンス */
    private static UserInfoDataCtrl sInstance;

    /** APIURL */
    private static readonly string UURL = "u/sun";

    /** APIURL */
    private static readonly string CURL = "u/suc";

    /** APIURL */
    private static readonly string AURL = "u/suav";

    /**
     * コンストラクタ
     */
    private UserInfoDataCtrl() { }

    /**
     * インスタンスの取得
     */
    public static UserInfoDataCtrl Instance
    {
        get
        {
            // The instance is created on first access; there is no locking around this check.
            if (sInstance == null)
            {
                sInstance = new UserInfoDataCtrl();
            }

            return sInstance;
        }
    }

    /**
     * APIへの設定値更新リクエストの非同期処理
     * 
     */
    public IEnumerator saveAsyc(int iApiType, int iUserId, string iChangeValue, UnityAction<int, int, int> iCallback)
    {
        string aKey = string.Empty;

        // An iApiType outside the three cases posts nothing and never calls iCallback.
        switch (iApiType)
        {
            case (int)AppDefine.USERINFOAPI_TYPE.USERNAME:
                aKey = "user_name";
                yield return saveEntityAsync(UURL, aKey, iUserId, iChangeValue, iApiType, iCallback);
                break;
            case (int)AppDefine.USERINFOAPI_TYPE.COMMENT:
                aKey = "comment";
                yield return saveEntityAsync(CURL, aKey, iUserId, iChangeValue, iApiType, iCallback);
                break;
            case (int)AppDefine.USERINFOAPI_TYPE.AVATAR:
                aKey = "avatar_cd";
                yield return saveEntityAsync(AURL, aKey, iUserId, iChangeValue, iApiType, iCallback);
                break;
        }

        // Yields null last on every path, after any nested save has finished.
        yield return null;
    }

    /**
     * APIへの設定値更新リクエストの非同期処理(すべて同じAPIにPOSTをかけるため共通化)
     * 
     */
    private IEnumerator saveEntityAsync(string iURL, string iKey, int iUserId, string iChangeValue, int iApiType, UnityAction<int, int, int> iCallback)
    {
        string aData = string.Empty;

        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        // The language is always sent as Japanese, whatever setting is changed.
        aOpenWith.Add("lang", "Japanese");
        aOpenWith.Add(iKey, iChangeValue);

        IEnumerator aIterator = POSTAsync(iURL, aOpenWith);
        yield return aIterator;
        aData = aIterator.Current.ToString();

        // The body is parsed before the error check, so iCallback below receives return_cd even on
        // an error response.
        Dictionary<string, object> aJson = (Dictionary<string, object>)Json.Deserialize(aData);
        if (isReturnedError(aData))
        {
            Debug.LogError("User data not returned.");
        }
        else if (Convert.ToInt32(aJson["return_cd"]) == 0)
        {
            TUserVEntity aUser = deserializeToEntity<TUserVEntity>(aJson[TUserVEntity.s_SaveKey]);

            if (aUser == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                new UserDataCtrl().replaceUser(aUser);
            }
        }

        // iCallback is called on every path with the user id, the server's return_cd and the
        // original iApiType, so one callback can tell which setting finished.
        iCallback(iUserId, Convert.ToInt32(aJson["return_cd"]), iApiType);
    }
}
