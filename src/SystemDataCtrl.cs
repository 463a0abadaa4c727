/*
 * Calls the server's system endpoints: the base URL list, system status checks tagged with
 * platform and language, and the cross-promotion banner. The constructor is public, so the class
 * can be used through the lazy Instance or created directly. Both status overloads use getOSType
 * to tag the platform. The banner request also sets SceneCtrl's m_bannerFlg to record which banner
 * path was taken.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using MiniJSON = BR.MiniJSON;
public class SystemDataCtrl : DataCtrl
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SystemDataCtrl()
    {
    }

    /// <summary>
    /// 自分のインスタンスを作成
    /// </summary>
    private static SystemDataCtrl sInstance;
    public static SystemDataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new SystemDataCtrl();
            }
            return sInstance;
        }
    }

    /// <summary>
    /// Callシステム状態確認API。
    /// </summary>
    private static readonly string cURL = "ss/chk";

    /// <summary>
    /// Call相互送客バナー情報取得API。
    /// </summary>
    private static readonly string gURL = "ss/gcb";

    /// <summary>
    /// 必須API。ベースURL一覧取得API
    /// </summary>
    /// <returns></returns>
    public IEnumerator getBaseURLsAsync()
    {
        // APIに送信
        string url = "https://api.app-server.example/api/ss/gul";

        // Unlike the other calls, this one passes an absolute address instead of a relative path,
        // and sends AppCtrl.environmentName as the environment parameter.
        IEnumerator iterator = POSTEntityAsync<MBaseUrlListVEntity>(url, new Dictionary<string, object>() { { "environment", AppCtrl.environmentName } });

        yield return iterator;
    }

    /// <summary>
    /// OS判定 + Callシステム状態確認API。
    /// </summary>
    /// <returns></returns>
    public IEnumerator requestSystemStatusAsync(string iLang, UnityAction<Dictionary<string, object>> iCallBack)
    {
        // パラメータ
        string aData = string.Empty;
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("os_type", getOSType());
        aOpenWith.Add("lang", iLang);
        // 通信開始
        IEnumerator aIterator = POSTAsync(cURL, aOpenWith);
        yield return aIterator;

        // 通信完了後データ取得
        aData = aIterator.Current.ToString();

        // This overload calls iCallBack only when return_cd is 1, passing the whole response. For
        // any other code the coroutine ends without calling back.
        Dictionary<string, object> aJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(aData);

        // return_cd が１の場合は処理を続行しない。
        if (Convert.ToInt32(aJson["return_cd"]) == 1)
        {
            iCallBack(aJson);
        }
    }

    /// <summary>
    /// OS判定 + Callシステム状態確認API。
    /// </summary>
    /// <returns></returns>
    public IEnumerator requestSystemStatusAsync(string iLang, UnityAction<int> iCallBack)
    {
        // パラメータ
        string aData = string.Empty;
        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("os_type", getOSType());
        aOpenWith.Add("lang", iLang);
        // 通信開始
        IEnumerator aIterator = POSTAsync(cURL, aOpenWith);
        yield return aIterator;

        // 通信完了後データ取得
        aData = aIterator.Current.ToString();

        Dictionary<string, object> aJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(aData);

        // This overload always passes return_cd to iCallBack and leaves the decision to the
        // caller. The two overloads differ only in callback type, so a lambda argument must make
        // its parameter type clear.
        iCallBack(Convert.ToInt32(aJson["return_cd"]));
    }

    public IEnumerator getCooperationBannerAsync(UnityAction<string, string> iCallBack)
    {
        Debug.Log("getCooperationBannerAsync(相互送客バナー情報取得)");
        // Sends no parameters.
        IEnumerator gIterator = POSTAsync(gURL, null);
        yield return gIterator;

        Dictionary<string, object> gJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(gIterator.Current.ToString());

        // A return_cd of 0 sends cooperation_banner_url and android_link to iCallBack and sets the
        // flag to true. Any other code clears the flag and passes two nulls, so the callback must
        // handle null.
        if (Convert.ToInt32(gJson["return_cd"]) == 0)
        {
            Debug.Log("return_cd : 0 (相互送客バナー)");
            string urlAndroid = string.Empty;
            urlAndroid = gJson["android_link"].ToString();
            SceneCtrl.GetInstance().m_bannerFlg = true; // 相互送客バナーフラグ (message_idを環境によっては出さない様に判定する為)
            iCallBack(gJson["cooperation_banner_url"].ToString(), urlAndroid);
        }
        else
        {
            Debug.Log("return_cd : 1 (アドフリくんバナー)");
            SceneCtrl.GetInstance().m_bannerFlg = false; // アドフリくんバナーフラグ (message_idを開発・検証（え）向けに出す為)
            iCallBack(null, null);
        }
    }

    /// <summary>
    /// MBaseUrlListVEntityからベースURL一覧を取得。
    /// </summary>
    /// <returns></returns>
    public MBaseUrlListVEntity getBaseURLList()
    {
        MBaseUrlListVEntity.load();

        // Returns the first cached base URL entry, or null when the cached list is empty.
        return MBaseUrlListVEntity.s_DataList.FirstOrDefault();
    }

    /// <summary>
    /// Androidで動作しているかiOSで動作しているかをバギングサーバは送る必要があるため。
    /// </summary>
    /// <returns></returns>
    private string getOSType()
    {
        // Codes sent as os_type: 1 for the iPhone player, 2 for Android, 9 for the macOS or
        // Windows editor, and -1 for any other platform.
        string osType = "-1";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            osType = "1";
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            osType = "2";
        }
        else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) // Windows/Macエディター
        {
            osType = "9";
        }
        return osType;
    }
}
