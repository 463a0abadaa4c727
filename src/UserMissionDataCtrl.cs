/*
 * Fetches the player's mission lists from the server, keeps them in the static lists of four
 * mission entity types and persists them, then answers count and sorted-list queries from the
 * stored copies. The fetch and claim routines are coroutine iterators: each yields the POSTAsync
 * iterator, then parses its Current as a MiniJSON dictionary keyed by each entity's s_SaveKey.
 * Claiming a mission posts the mission code to the endpoint for its category, replaces that
 * category's list and the user record, and reports the outcome through a callback. The count and
 * list methods call load() first, so they read what the last save() stored rather than a live
 * response.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UIDefine;

using BR;
using BR.MiniJSON;
using BR.PlayerPrefsManagement;

using System.Linq;

// MissionDataCtrlからの引き継ぎ
// user_detail_vEntity操作メソッド用クラス
public class UserMissionDataCtrl : DataCtrl
{

    #region 定数 ----
    /// <summary>
    /// Relative endpoint paths handed to POSTAsync; the first two fetch all four mission lists, the
    /// other four claim a mission in one category, matched by category in saveAsyc.
    /// </summary>
    private static readonly string uURL = "m/guml";
    private static readonly string gURL = "m/gml";
    private static readonly string aURL = "m/sma";
    private static readonly string sURL = "m/sms";
    private static readonly string pURL = "m/smp";
    private static readonly string oURL = "m/smo";
    #endregion ----

    #region メンバ変数 ----
    //シングルトンで固有識別できるようにする
    static UserMissionDataCtrl mInstance;
    /// <summary>
    /// Used only after a successful claim, to replace the stored user record with the one the
    /// server returns.
    /// </summary>
    UserDataCtrl m_userDataCtrl = new UserDataCtrl();
    #endregion

    public UserMissionDataCtrl()
    {
    }

    /// シングルトンのプロパティ化
    public static UserMissionDataCtrl Instance
    {
        // Created on first access and reused afterwards; entity data lives in static lists, so any
        // instance sees the same data anyway.
        get {
            if (mInstance == null) {
                mInstance = new UserMissionDataCtrl();
            }

            return mInstance;
        }
    }      


    /// <summary>
    /// ホーム画面表示ミッションの取得
    /// </summary>
    public IEnumerator getHomeMissionList()
    {

        // No parameters are posted; after the yield, Current holds the response body, which is
        // parsed as a JSON object.
        var _iterator = POSTAsync(uURL, null);
        yield return _iterator;

        //WWWのダウンロードが終わるのを待つ

        //デシリアライズ
        var json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(_iterator.Current.ToString());

        // Each of the four blocks replaces a whole static list with the server's copy and saves
        // it; a key absent from the response makes the dictionary indexer throw and leaves the
        // later categories unchanged.
        List<TUserAvatarMissionVEntity> arEntities = deserializeToEntities<TUserAvatarMissionVEntity>((List<object>)json[TUserAvatarMissionVEntity.s_SaveKey]);
        TUserAvatarMissionVEntity.s_DataList = arEntities;
        TUserAvatarMissionVEntity.save();
        
        List<TUserScoreMissionVEntity> seEntities = deserializeToEntities<TUserScoreMissionVEntity>((List<object>)json[TUserScoreMissionVEntity.s_SaveKey]);
        TUserScoreMissionVEntity.s_DataList = seEntities;
        TUserScoreMissionVEntity.save();

        List<TUserPlayMissionVEntity> pyEntities = deserializeToEntities<TUserPlayMissionVEntity>((List<object>)json[TUserPlayMissionVEntity.s_SaveKey]);
        TUserPlayMissionVEntity.s_DataList = pyEntities;
        TUserPlayMissionVEntity.save();
        
        List<TUserOtherMissionVEntity> orEntities = deserializeToEntities<TUserOtherMissionVEntity>((List<object>)json[TUserOtherMissionVEntity.s_SaveKey]);
        TUserOtherMissionVEntity.s_DataList = orEntities;
        TUserOtherMissionVEntity.save();
    }


    /// <summary>
    /// ミッション(GameOverから)の取得
    /// </summary>
    public IEnumerator getMissionList()
    {

        // Same handling as getHomeMissionList, differing only in the endpoint posted to.
        var _iterator = POSTAsync(gURL, null);
        yield return _iterator;

        //WWWのダウンロードが終わるのを待つ

        //デシリアライズ
        var json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(_iterator.Current.ToString());

        List<TUserAvatarMissionVEntity> arEntities = deserializeToEntities<TUserAvatarMissionVEntity>((List<object>)json[TUserAvatarMissionVEntity.s_SaveKey]);
        TUserAvatarMissionVEntity.s_DataList = arEntities;
        TUserAvatarMissionVEntity.save();
        
        List<TUserScoreMissionVEntity> seEntities = deserializeToEntities<TUserScoreMissionVEntity>((List<object>)json[TUserScoreMissionVEntity.s_SaveKey]);
        TUserScoreMissionVEntity.s_DataList = seEntities;
        TUserScoreMissionVEntity.save();

        List<TUserPlayMissionVEntity> pyEntities = deserializeToEntities<TUserPlayMissionVEntity>((List<object>)json[TUserPlayMissionVEntity.s_SaveKey]);
        TUserPlayMissionVEntity.s_DataList = pyEntities;
        TUserPlayMissionVEntity.save();
        
        List<TUserOtherMissionVEntity> orEntities = deserializeToEntities<TUserOtherMissionVEntity>((List<object>)json[TUserOtherMissionVEntity.s_SaveKey]);
        TUserOtherMissionVEntity.s_DataList = orEntities;
        TUserOtherMissionVEntity.save();
    }

    /// <summary>
    /// ホーム画面表示フラグ
    /// </summary>
    public bool getMissionReleasable()
    {

        int num = 0;
        bool missionFlg = false;
        // Passes 1 to 4 to setMissionNum, and a value matching no MissionCategory case adds 0.
        // Example: category counts 2, 0, 1, 0 sum to 3, so the flag is true.
        for(int i = 1; i < 5; i++) { // タイプ型見たいなので文字列ではなく１から４で管理
            num += setMissionNum(i);
        }

        // Counts are never negative, so a non-zero sum means at least one entry in some category
        // has receipt_flg "1".
        if(num != 0)
        {
            missionFlg = true;
        }

        return missionFlg;
    }

    /// <summary>
    /// ホーム画面用フラグ
    /// </summary>
    /// <param name="iCount"></param>
    public bool getMissionReleasable(int iCount)
    {
        int num = 0;
        bool missionFlg = false;
        // Checks one category only; the call reloads it from storage before counting.
        num = setMissionNum(iCount);
        if(num != 0)
        {
            missionFlg = true;
        }

        return missionFlg;
    }

    /// <summary>
    /// ホーム画面判別用カウントメソッド
    /// </summary>
    public int setMissionNum(int iApiType)
    {
        int num = 0;
        // An unknown type leaves num at 0 rather than throwing.
        switch (iApiType)
        {
            case (int)MissionCategory.AVATAR:
                num = getAvatarNum();
                break;
            case (int)MissionCategory.SCORE:
                num = getScoreNum();
                break;
            case (int)MissionCategory.PLAY:
                num = getPlayNum();
                break;
            case (int)MissionCategory.OTHER:
                num = getOtherNum();
                break;
        }
        return num;
    }

    /// <summary>
    /// ミッション受け取り
    /// </summary>
    public IEnumerator saveAsyc(int iApiType, string iMissionCD, UnityEngine.Events.UnityAction<bool> iCallback)
    {

        // A type matching no case posts nothing and never calls iCallback.
        switch (iApiType)
        {
            case (int)MissionCategory.AVATAR:
                // Yields the nested iterator so that a Unity coroutine finishes the request before
                // reaching the final yield.
                yield return setMission<TUserAvatarMissionVEntity>(aURL, iMissionCD, iCallback);
                break;
            case (int)MissionCategory.SCORE:
                yield return setMission<TUserScoreMissionVEntity>(sURL, iMissionCD, iCallback);
                break;
            case (int)MissionCategory.PLAY:
                yield return setMission<TUserPlayMissionVEntity>(pURL, iMissionCD, iCallback);
                break;
            case (int)MissionCategory.OTHER:
                yield return setMission<TUserOtherMissionVEntity>(oURL, iMissionCD, iCallback);
                break;
        }
        yield return null;
    }

    //型を指定したミッション状況
    public IEnumerator setMission<T>(string iURL, string iMissionCD, UnityEngine.Events.UnityAction<bool> iCallBack) where T : BaseVEntity<T>, ISaveLoad
    {


        // パラメータを作る
        var mOpenWith = new Dictionary<string, object>();
        // The only parameter the claim endpoints receive.
        mOpenWith.Add("mission_cd", iMissionCD);

        var mIterator = POSTAsync(iURL, mOpenWith);
        // 通信が終わるまで待つ
        yield return mIterator;

        // デシリアライズする
        var deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(mIterator.Current.ToString());
        // Exposes the parsed response as Current for a caller stepping the iterator by hand.
        yield return deserialized;

        // サーバー側からのステイタス取得 正外,異常エラー表記
        if (System.Convert.ToInt32(deserialized["return_cd"]) == 0)
        {

            // return_cd 0 is success. A missing user record is tolerated and skipped below, but
            // the mission list key must be present or the cast and indexer throw.
            var userEntities = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);

            // Static fields of a generic class are separate for each T, so only the claimed
            // category's list is replaced and saved.
            var missionEntities = deserializeToEntities<T>((List<object>)deserialized[BaseVEntity<T>.s_SaveKey]);
            BaseVEntity<T>.s_DataList = missionEntities;
            BaseVEntity <T>.save();

            if (userEntities != null)
            {
                m_userDataCtrl.replaceUser(userEntities);
            }

            // Runs after both the mission list and the user record are stored, so the callback
            // sees the updated data.
            iCallBack(true);

        }
        else
        {
            // Any non-zero return_cd leaves stored data untouched and reports false.
            Debug.LogWarning("Not MissionData");
            iCallBack(false);
        }
    }

    /// <summary>
    /// アバター系カウント
    /// </summary>
    public int getAvatarNum()
    {
        // Reloads from storage on every call; a null list after loading counts as 0.
        TUserAvatarMissionVEntity.load();
        if (TUserAvatarMissionVEntity.s_DataList != null)
        {
            // Counts entries whose receipt_flg is exactly the string "1"; the other three count
            // methods do the same for their categories.
            var aNum = TUserAvatarMissionVEntity.s_DataList.Where(arg => arg.receipt_flg == "1").ToList().Count;
            return aNum;
        }
        return 0;
    }

    /// <summary>
    /// スコア系カウント
    /// </summary>
    public int getScoreNum()
    {
        TUserScoreMissionVEntity.load();
        if(TUserScoreMissionVEntity.s_DataList != null)
        {
            var sNum = TUserScoreMissionVEntity.s_DataList.Where(arg => arg.receipt_flg == "1").ToList().Count;
            return sNum;
        }
        return 0;
    }

    /// <summary>
    /// プレイ系カウント
    /// </summary>
    public int getPlayNum()
    {
        TUserPlayMissionVEntity.load();
        if(TUserPlayMissionVEntity.s_DataList != null)
        {
            var pNum = TUserPlayMissionVEntity.s_DataList.Where(arg => arg.receipt_flg == "1").ToList().Count;
            return pNum;
        }
        return 0;
    }

    /// <summary>
    /// その他系カウント
    /// </summary>
    public int getOtherNum()
    {
        TUserOtherMissionVEntity.load();
        if(TUserOtherMissionVEntity.s_DataList != null)
        {
            var oNum = TUserOtherMissionVEntity.s_DataList.Where(arg => arg.receipt_flg == "1").ToList().Count;
            return oNum;
        }
        return 0;
    }

    /// <summary>
    /// アバターリストの取得
    /// </summary>
    public List<TUserAvatarMissionVEntity> getMissionAvatar()
    {
        TUserAvatarMissionVEntity.load();
        if (TUserAvatarMissionVEntity.s_DataList != null)
        {
            // The second OrderBy re-sorts the whole sequence and is stable, so mission_cd order
            // survives within equal receipt_flg. Example: (B,"1"), (A,"0"), (C,"0") becomes A, C,
            // B.
            var list = TUserAvatarMissionVEntity.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
            return list;
        }
        // Returns null, not an empty list, when nothing is stored; the other three list getters
        // behave the same way.
        return null;
    }

    /// <summary>
    /// スコアリストの取得
    /// </summary>
    public List<TUserScoreMissionVEntity> getMissionScore()
    {
        TUserScoreMissionVEntity.load();
        if (TUserScoreMissionVEntity.s_DataList != null)
        {
            var list = TUserScoreMissionVEntity.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
            return list;
        }
        return null;
    }

    /// <summary>
    /// プレイリストの取得
    /// </summary>
    public List<TUserPlayMissionVEntity> getMissionPlay()
    {
        TUserPlayMissionVEntity.load();
        if (TUserPlayMissionVEntity.s_DataList != null)
        {
            var list = TUserPlayMissionVEntity.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
            return list;
        }
        return null;
    }

    /// <summary>
    /// その他リストの取得
    /// </summary>
    public List<TUserOtherMissionVEntity> getMissionOther()
    {
        TUserOtherMissionVEntity.load();
        if (TUserOtherMissionVEntity.s_DataList != null)
        {
            var list = TUserOtherMissionVEntity.s_DataList.OrderBy(arg => arg.mission_cd).OrderBy(arg => arg.receipt_flg).ToList();
            return list;
        }
        return null;
    }


}
