/*
 * Gives access to tutorial master data and reports tutorial progress to the server. The first
 * constructor call loads the master list once per run, tracked by the static wasInitialized flag.
 * All lookups then read MTutorialVEntity.s_DataList in stored order. sendTutorialLogAsync posts a
 * tutorial code and replaces the local user record with the one returned.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON = BR.MiniJSON;
/// <summary>
/// チュートリアルデータアクセサ。
/// 通信、データ作成を行う。
/// <seealso cref="TutorialCtrl" />
/// </summary>
public class TutorialDataCtrl : DataCtrl
{

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TutorialDataCtrl()
    {
        // Because wasInitialized is static, later instances skip the load and share the list read
        // by the first one.
        if (!wasInitialized)
        {
            MTutorialVEntity.load();
            wasInitialized = true;
        }
    }

    /// <summary>
    /// 必須API。チュートリアルログAPI
    /// <seealso cref="TutorialCtrl" />
    /// </summary>
    /// <returns></returns>
    public IEnumerator sendTutorialLogAsync(string iTutorialCd)
    {
        IEnumerator iterator = POSTAsync("log/stl", new Dictionary<string, object>() { { "tutorial_cd", iTutorialCd } });
        yield return iterator;

        // Jsonに変換
        Dictionary<string, object> data = (Dictionary<string, object>)MiniJSON.Json.Deserialize(iterator.Current.ToString());

        // EntityListに格納
        object userData;
        TUserVEntity user = data.TryGetValue(TUserVEntity.s_SaveKey, out userData) ? deserializeToEntity<TUserVEntity>(userData) : null;

        // TUserEntity
        if (user == null)
        {
            // A response without a user entry is only logged, and local user data stays as it was.
            Debug.LogError("User data not returned.");
        }
        else
        {
            new UserDataCtrl().replaceUser(user);
        }
    }

    /// <summary>
    /// チュートリアル情報を呼び出し
    /// <seealso cref="TutorialCtrl" />
    /// </summary>
    /// <returns>getTutorial</returns>
    public List<MTutorialVEntity> getTutorials()
    {
        return MTutorialVEntity.s_DataList;
    }

    /// <summary>
    /// 指定チュートリアルのデータ
    /// </summary>
    /// <returns></returns>
    public MTutorialVEntity getTutorial(string iTutorialCd)
    {
        // Uses an exact, case-sensitive match and returns null when no tutorial has that code.
        return getTutorials().Where(arg => arg.tutorial_cd.Equals(iTutorialCd)).FirstOrDefault();
    }

    /// <summary>
    /// チュートリアルCd一覧を返す
    /// </summary>
    /// <returns></returns>
    public List<string> getTutorialCds()
    {
        return getTutorials().Select(arg => arg.tutorial_cd).ToList();
    }

    /// <summary>
    /// 次のチュートリアルCdを返す
    /// </summary>
    /// <returns></returns>
    public string getNextTutorialCd(string iCurrentTutorialCd)
    {
        List<MTutorialVEntity> tutorials = getTutorials();
        if (string.IsNullOrEmpty(iCurrentTutorialCd))
        {
            // A null or empty current code is treated as the start, so the first tutorial's code
            // is returned.
            return tutorials.FirstOrDefault().tutorial_cd;
        }

        // The loop stops one short of the end, so both the last tutorial and an unknown code give
        // string.Empty. With codes A, B, C, passing B returns C and passing C returns
        // string.Empty.
        for (int i = 0; i < tutorials.Count - 1; i++)
        {
            if (tutorials[i].tutorial_cd.Equals(iCurrentTutorialCd))
            {
                return tutorials[i + 1].tutorial_cd;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 初期化が既に行われたかを判定するフラグ。
    /// </summary>
    private static bool wasInitialized = false;
}
