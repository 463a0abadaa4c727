/*
 * Fetches stage data and continues from the game server, and keeps local stage scores, star
 * ratings and boost counts up to date. The network methods are coroutines. Each one first yields
 * the POSTAsync iterator so the caller's coroutine runner finishes the request before
 * iterator.Current is read, then yields a result that the caller picks up from its own Current.
 * Local updates follow a load, modify, save pattern on each entity type's static s_DataList, so
 * other controllers that load the same lists see the change. Boost ownership and selection come
 * from SelectStageDataCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using MiniJSON = BR.MiniJSON;
/// <summary>
/// ステージデータアクセサ。
/// 通信、データ作成を行う。
/// </summary>
public class StageDataCtrl : DataCtrl
{
    /// <summary>
    /// 必須API。
    /// </summary>
    /// <returns></returns>
    public IEnumerator loadAsync()
    {
        // Requests the user's boost list with no parameters, typed as TUserItemBoostVEntity
        // through POSTEntityAsync.
        yield return POSTEntityAsync<TUserItemBoostVEntity>("it/guibl", null);
    }

    /// <summary>
    /// 指定ステージのデータを取得する。
    /// </summary>
    /// <returns></returns>
    public IEnumerator getStageConditionPairAsync(int iStageId)
    {
        IEnumerator iterator = POSTAsync("st/gs", new Dictionary<string, object>() { { "stage_id", iStageId } });
        // Yielding the inner iterator lets the runner complete the request first; only after that
        // does iterator.Current hold the response text parsed below.
        yield return iterator;

        // Jsonに変換
        Dictionary<string, object> deserialized = (Dictionary<string, object>)MiniJSON.Json.Deserialize(iterator.Current.ToString());

        // EntityListに格納
        MStageVEntity stageEntity = deserializeToEntity<MStageVEntity>(deserialized[MStageVEntity.s_SaveKey]);
        // Each list below is built the same way. The key named by the entity's s_SaveKey must be
        // present and hold a JSON array, or the lookup or cast throws. An empty array gives an
        // empty list.
        List<MStageConditionVEntity> conditions = new List<MStageConditionVEntity>();
        foreach (object condition in (List<object>)deserialized[MStageConditionVEntity.s_SaveKey])
        {
            conditions.Add(deserializeToEntity<MStageConditionVEntity>(condition));
        }
        List<MStageLadderSwitchVEntity> ladders = new List<MStageLadderSwitchVEntity>();
        foreach (object ladder in (List<object>)deserialized[MStageLadderSwitchVEntity.s_SaveKey])
        {
            ladders.Add(deserializeToEntity<MStageLadderSwitchVEntity>(ladder));
        }
        List<MEnemyVEntity> enemies = new List<MEnemyVEntity>();
        foreach (object enemy in (List<object>)deserialized[MEnemyVEntity.s_SaveKey])
        {
            enemies.Add(deserializeToEntity<MEnemyVEntity>(enemy));
        }
        List<MEnemySwitchVEntity> enemySwitches = new List<MEnemySwitchVEntity>();
        foreach (object enemySwitch in (List<object>)deserialized[MEnemySwitchVEntity.s_SaveKey])
        {
            enemySwitches.Add(deserializeToEntity<MEnemySwitchVEntity>(enemySwitch));
        }
        List<MObstacleButtonVEntity> obstacleButtons = new List<MObstacleButtonVEntity>();
        foreach (object obstacleButton in (List<object>)deserialized[MObstacleButtonVEntity.s_SaveKey])
        {
            obstacleButtons.Add(deserializeToEntity<MObstacleButtonVEntity>(obstacleButton));
        }
        List<MRandLadderButtonVEntity> ladderButtons = new List<MRandLadderButtonVEntity>();
        foreach (object ladderButton in (List<object>)deserialized[MRandLadderButtonVEntity.s_SaveKey])
        {
            ladderButtons.Add(deserializeToEntity<MRandLadderButtonVEntity>(ladderButton));
        }
        // continue_memory_mb is passed to StageData as raw text without further parsing, and a
        // missing key throws KeyNotFoundException.
        string memoryButtons = string.Empty;
        memoryButtons = deserialized["continue_memory_mb"].ToString();

        // データを返却。
        yield return new StageData(stageEntity, conditions, ladders, enemies, enemySwitches, obstacleButtons, ladderButtons, memoryButtons);
    }

    /// <summary>
    /// 指定ステージのデータを取得する。
    /// </summary>
    /// <returns></returns>
    public IEnumerator getDeserializedStageDataAsync(int iStageId)
    {
        // Sends the same request as getStageConditionPairAsync, but the caller receives the raw
        // deserialized dictionary as the coroutine's last Current instead of a StageData.
        IEnumerator iterator = POSTAsync("st/gs", new Dictionary<string, object>() { { "stage_id", iStageId } });
        yield return iterator;

        // Entityに変換
        yield return (Dictionary<string, object>)MiniJSON.Json.Deserialize(iterator.Current.ToString());
    }

    /// <summary>
    /// Asks the server to continue the given stage. On an error response only iOnReturnedError
    /// runs, if one is given, and local data is left untouched. Otherwise the returned user record
    /// replaces the local one through UserDataCtrl.
    /// </summary>
    public IEnumerator continueStageAsync(int iStageId, UnityAction iOnReturnedError)
    {
        IEnumerator iterator = POSTAsync("st/sc", new Dictionary<string, object>() { { "stage_id", iStageId } });
        yield return iterator;

        if(isReturnedError(iterator.Current.ToString()))
        {
            if(iOnReturnedError != null)
            {
                iOnReturnedError();
            }
        }
        else
        {
            // データ更新
            TUserVEntity user = deserializeToEntity<TUserVEntity>(((Dictionary<string, object>)MiniJSON.Json.Deserialize(iterator.Current.ToString()))[TUserVEntity.s_SaveKey]);
            new UserDataCtrl().replaceUser(user);
        }
    }

    /// <summary>
    /// 指定ステージ、指定スコアをTUserStageVEntityとして保存する。
    /// </summary>
    /// <param name="iStageID"></param>
    /// <param name="iScore"></param>
    public void updateClearStage(int iStageID, int iScore)
    {
        // Load
        TUserStageVEntity.load();
        // Both lists are loaded before use because the lookups below read their static s_DataList.
        MStageVEntity.load();

        // 現在のデータを取得
        TUserStageVEntity currentEntity = TUserStageVEntity.s_DataList.Where(arg => arg.stage_id == iStageID).FirstOrDefault();
        MStageVEntity stageEntity = MStageVEntity.s_DataList.Where(arg => arg.stage_id == iStageID).FirstOrDefault();
        // A stage with no saved record gets a fresh entity. An existing record is removed and
        // added back after the update, so the list keeps one record per stage_id.
        if (currentEntity == null)
        {
            currentEntity = ScriptableObject.CreateInstance<TUserStageVEntity>();  // なければ新規データ作成
            currentEntity.stage_id = iStageID;
        }
        else
        {
            TUserStageVEntity.removeData(currentEntity);
        }

        // スコアの更新
        currentEntity.clear_score = iScore;

        // スコア条件での星数更新
        if (iScore >= stageEntity.stage_score3)
        {
            // Thresholds are tested highest first, so the best level reached wins. With
            // stage_score1..3 of 1000, 2000 and 3000, a score of 2500 fails the 3000 test and
            // passes 2000, giving 2 stars, while 999 gives 0. The stored clear_score is replaced
            // by iScore whatever its previous value.
            currentEntity.clear_star_num = 3;
        }
        else if (iScore >= stageEntity.stage_score2)
        {
            currentEntity.clear_star_num = 2;
        }
        else if (iScore >= stageEntity.stage_score1)
        {
            currentEntity.clear_star_num = 1;
        }
        else
        {
            currentEntity.clear_star_num = 0;
        }

        // TUserStageVEntity.sDatalistを更新
        TUserStageVEntity.addData(currentEntity);

        // Save
        TUserStageVEntity.save();
    }

    /// <summary>
    /// TUserItemBoostVEntityの指定ブーストのitem_numを更新する。
    /// </summary>
    /// <param name="iBoostCd"></param>
    /// <param name="iAmount"></param>
    public void updateUserBoostAmount(string iBoostCd, int iAmount)
    {
        // 指定ブーストがユーザーデータに存在するかを取得
        List<TUserItemBoostVEntity> userBoostList = new SelectStageDataCtrl().getUserBoostList();
        // The boost is found by exact item_cd; if the user has none, the method logs and returns
        // without saving. Otherwise iAmount replaces item_num rather than being added to it, the
        // entity moves to the end of the list, and the whole list becomes s_DataList before
        // saving.
        TUserItemBoostVEntity targetEntity = userBoostList.Where(arg => arg.item_cd.Equals(iBoostCd)).FirstOrDefault();
        if(targetEntity == null)
        {
            Debug.LogError("Error! : Have no boosts '" + iBoostCd + "'.");
            return;
        }

        // item_num更新
        userBoostList.Remove(targetEntity);
        targetEntity.item_num = iAmount;
        userBoostList.Add(targetEntity);

        // データ更新
        TUserItemBoostVEntity.s_DataList = userBoostList;
        TUserItemBoostVEntity.save();
    }

    /// <summary>
    /// Returns the selected boosts exactly as SelectStageDataCtrl gives them, without the ownership
    /// filter that getSelectedBoostList applies.
    /// </summary>
    public List<TUserItemBoostVEntity> _getSelectedBoostList() {
        return new SelectStageDataCtrl().getSelectedBoostList();
    }
    /// <summary>
    /// Keeps only selected boosts whose item_cd is among the user's boosts and maps each one to the
    /// item_num held on the selected entity. Returns null when the selection is null, and
    /// ToDictionary throws if the same entity appears twice.
    /// </summary>
    public Dictionary<TUserItemBoostVEntity, int> getSelectedBoostList()
    {
        SelectStageDataCtrl sectrl = new SelectStageDataCtrl();
        List<TUserItemBoostVEntity> selectList = sectrl.getSelectedBoostList();
        Dictionary<string, TUserItemBoostVEntity> userBoosts = sectrl.getUserBoostDict();


        if (selectList == null) {  return null; }

        return selectList
            .Where(arg => userBoosts.ContainsKey(arg.item_cd))
            .ToDictionary(arg => arg, arg => arg.item_num);
    }

    /// <summary>
    /// The equipped avatar is the list entry whose avatar_cd equals the avatar_cd of the first user
    /// record; the method returns null when no entry matches.
    /// </summary>
    public TUserAvatarListVEntity getEquippedAvatar()
    {

        // Load
        TUserVEntity.load();
        TUserAvatarListVEntity.load();

        // 装備m_avatarを取得
        TUserAvatarListVEntity equipped = TUserAvatarListVEntity.s_DataList.Where(ma => ma.avatar_cd == TUserVEntity.s_DataList.Select(u => u.avatar_cd).FirstOrDefault()).FirstOrDefault();

        return equipped;
    }
}
