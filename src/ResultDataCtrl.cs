/*
 * Sends a finished stage's results to the server and turns the reply into a StageResultData. Each
 * of the two count dictionaries is written by hand as a JSON array string and posted as a form
 * value next to the scalar results. The reply is then parsed, and its stage, star, coin, bonus,
 * user, release-type, ingredient and incentive fields are read out. The coroutine's last yielded
 * value is the StageResultData, so a caller reads it from the iterator's Current once the
 * coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using BR;
using MiniJSON = BR.MiniJSON;

/// <summary>
/// Result data ctrl.
/// </summary>
public class ResultDataCtrl : DataCtrl
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ResultDataCtrl()
    {
    }



    /// <summary>
    /// ステージ結果データ送信.
    /// </summary>
    public IEnumerator sendResultDataAsync(
        string iStageResultCd,
        int iStageId,
        int iStageScore,
        int iLimitNum,
        Dictionary<string, int> iGunnyBags,
        string iTreasureboxCd,
        Dictionary<string, int> iBoostUseList
    )
    {
        // ガンブ設定
        List<string> gunnyBagsCodeList = new List<string>();
        // Example: the pair {"A", 2} becomes { "gunny_bug_cd":"A", "gunny_bug_num":2 }, because
        // the doubled braces in the format are literal braces. The pieces are joined with commas
        // inside [ ], so an empty dictionary gives an empty JSON array.
        foreach (KeyValuePair<string, int> pair in iGunnyBags)
        {
            // ひと束
            string code = string.Format("{{ \"gunny_bug_cd\":\"{0:G}\", \"gunny_bug_num\":{1:0} }}", pair.Key, pair.Value);
            // ひと束追加
            gunnyBagsCodeList.Add(code);
        }
        // ひと束ずつ設定されたガンブをまとめる
        string gunnyBagsJoined = string.Format("[ {0} ]", string.Join(",", gunnyBagsCodeList.ToArray()));

        // ブースト使用数設定
        List<string> boostUseCodeList = new List<string>();
        // Built the same way, using item_cd and item_num; entries follow the dictionary's
        // enumeration order.
        foreach (KeyValuePair<string, int> pair in iBoostUseList)
        {
            // ひと束
            string code = string.Format("{{ \"item_cd\":\"{0:G}\", \"item_num\":{1:0} }}", pair.Key, pair.Value);
            // ひと束追加
            boostUseCodeList.Add(code);
        }
        // ひと束ずつ設定されたブースト使用数をまとめる
        string boostUseJoined = string.Format("[ {0} ]", string.Join(",", boostUseCodeList.ToArray()));

        // 結果取得
        IEnumerator iterator = POSTAsync("st/ssr", new Dictionary<string, object>() {
            { "stage_result_cd", iStageResultCd },
            { "stage_id", iStageId },
            { "stage_score", iStageScore },
            { "limit_num", iLimitNum },
            { "gunny_bag", gunnyBagsJoined },
            { "treasurebox_cd", iTreasureboxCd },
            { "boost_use_list", boostUseJoined },
        });
        // After this yield, the iterator's Current holds the response text. The star, coin, bonus
        // and ReleaseType keys read below must all be present, because a missing key makes the
        // indexer throw.
        yield return iterator;

        // Json文字列から辞書にデシリアライズする
        var deserialized = (Dictionary<string, object>)MiniJSON.Json.Deserialize(iterator.Current.ToString());
        // ステージ情報
        MStageVEntity stage = deserializeToEntity<MStageVEntity>(deserialized[MStageVEntity.s_SaveKey]);

        // 取得した★の数
        int stageStarNum = int.Parse(deserialized["StageStarNum"].ToString());
        // 取得したコインの数
        int stageCoin = int.Parse(deserialized["StageCoin"].ToString());
        // ボーナスポイント
        int bonusScore = int.Parse(deserialized["BonusScore"].ToString());

        // ユーザー情報
        TUserVEntity user = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);

        // 解放された主人公
        string releaseType = deserialized["ReleaseType"].ToString();

        // 入手した具材
        List<TUserIngredientsVEntity> ingredients = new List<TUserIngredientsVEntity>();
        // A JSON null leaves ingredients null rather than an empty list. An empty list results
        // only when the server sends an empty array.
        if (deserialized[TUserIngredientsVEntity.s_SaveKey] != null)
        {
            foreach (object ingredient in (List<object>)deserialized[TUserIngredientsVEntity.s_SaveKey])
            {
                ingredients.Add(deserializeToEntity<TUserIngredientsVEntity>(ingredient));
            }
        }
        else
        {
            ingredients = null;
        }

        // 入手した伝票
        List<TUserIncentiveVEntity> incentives = new List<TUserIncentiveVEntity>();

        // Incentives follow the same rule: a JSON null gives null, and an array gives one entity
        // per element.
        if (deserialized[TUserIncentiveVEntity.s_SaveKey] != null)
        {
            foreach (object incentive in (List<object>)deserialized[TUserIncentiveVEntity.s_SaveKey])
            {
                incentives.Add(deserializeToEntity<TUserIncentiveVEntity>(incentive));
            }
        }
        else
        {
            incentives = null;
        }

        // Nothing here is saved locally. iTreasureboxCd and iGunnyBags are passed through from the
        // caller's own inputs, not from the server reply.
        yield return new StageResultData(
            stage,
            stageStarNum,
            stageCoin,
            bonusScore,
            iTreasureboxCd,
            user,
            releaseType,
            iGunnyBags,
            ingredients,
            incentives
        );
    }
}
