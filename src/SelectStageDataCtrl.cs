/*
 * Fetches stage, area, map, user-stage, event and boost data from the server in coroutines. Each
 * list is stored in the shared static s_DataList of BaseVEntity for its entity type, then saved.
 * The query getters call load() before reading s_DataList, so their results reflect what a loader
 * last saved rather than a fresh server call. Each coroutine yields the inner request iterator
 * first and reads its Current only after that, when the response is ready. Several coroutines end
 * with a last yield of a result (a list, return_cd or 0) that callers read from Current.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using VALVINOR.MiniJSON;
using UnityEngine.Events;


public class SelectStageDataCtrl : DataCtrl
{
	public SelectStageDataCtrl ()
	{
	}

	//
	// 全ユーザーデータの更新
	//
	public IEnumerator loadUserDataAsyc()
	{
        // アバターマスタ更新
        yield return POSTEntityAsync<TUserAvatarListVEntity>("a/gmal");

        // ブーストマスタ更新
        yield return POSTEntityAsync<TUserItemBoostVEntity>("it/guibl");
	}


	//
	// ユーザーのステージデータを更新もしくは作成(ローカルDBが無ければ新規作成、あれば更新)
	//
	public IEnumerator loadStageDataAsync(bool iIsEvent)
	{
        // The "st/gnml" response carries the normal stage list and the user area list, so it is
        // parsed once and used for both.
        IEnumerator aIterator = POSTAsync ("st/gnml");

        // ユーザー成長データAPI通信
        yield return aIterator;

        var json = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());

        List<MStageVEntity> stageEntities;
        // When iIsEvent is false, stages come from the first response; when it is true, they come
        // from a second "st/geml" request and the first response's stage list is not used.
        if(!iIsEvent){
            // 通常インベントステージ
            stageEntities = deserializeToEntities<MStageVEntity>((List<object>)json [MStageVEntity.s_SaveKey]);
            BaseVEntity<MStageVEntity>.s_DataList = stageEntities;
            BaseVEntity<MStageVEntity>.save();
        }else{
            // イベントステージ
            aIterator = POSTEntityAsync<MStageVEntity>("st/geml", null, false);
            yield return aIterator;
            // The "as" cast leaves s_DataList null if Current is not a List<MStageVEntity>, and
            // that null is what gets saved.
            BaseVEntity<MStageVEntity>.s_DataList = aIterator.Current as List<MStageVEntity>;
            BaseVEntity<MStageVEntity>.save();
        }

        // ユーザーエリアデータ
        List<TUserAreaVEntity> areaEntities = deserializeToEntities<TUserAreaVEntity>((List<object>)json [TUserAreaVEntity.s_SaveKey]);
        // Area data comes from the first response in both modes.
        BaseVEntity<TUserAreaVEntity>.s_DataList = areaEntities;
        BaseVEntity<TUserAreaVEntity>.save();

        // ユーザーマップデータ
        var mapParams = new Dictionary<string, object> ();
        // map_type is sent as a string: "1" for event maps and "0" for normal ones.
        // loadEventMapAsync also sends "1".
        mapParams ["map_type"] = (iIsEvent) ? "1" : "0";
        yield return POSTEntityAsync<MMapVEntity>("st/gml", mapParams);

        // ユーザーステージデータ
        yield return POSTEntityAsync<TUserStageVEntity>("st/guns");

    }

    // ステージ情報取得
    public IEnumerator loadEventStagesAsync(){
        // イベントステージ
        IEnumerator iterator = POSTEntityAsync<MStageVEntity>("st/geml", null, false);
        yield return iterator;
        // The stage list is not saved here; the second yield hands it, or null, to the caller as
        // this coroutine's Current.
        var entities = iterator.Current as List<MStageVEntity>;

        // イベントステージ完了
        yield return entities;
    }

    // マップ情報取得
    // APIkeyに"st/gml"を設定
    public IEnumerator loadEventMapAsync(){
        // マップデータ
        var mapParams = new Dictionary<string, object> ();
        mapParams["map_type"] = "1";
        IEnumerator iterator = POSTEntityAsync<MMapVEntity>("st/gml", mapParams, false);
        // As in loadEventStagesAsync, the map list is passed back through Current and is not
        // saved.
        yield return iterator;

        //マップデータ受け取り完了
        yield return iterator.Current as List<MMapVEntity>;
    }

    // イベント情報取得
    // APIkeyに"st/gei"を設定
    public IEnumerator loadEventInfomationAsync(UnityAction<string> iCallback){
        IEnumerator aIterator = POSTAsync ("st/gei");
        yield return aIterator;
       
        var json = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());
        List<MEventInfomationVEntity> entities = deserializeToEntities<MEventInfomationVEntity>((List<object>)json [MEventInfomationVEntity.s_SaveKey]);
        BaseVEntity<MEventInfomationVEntity>.s_DataList = entities;
        BaseVEntity<MEventInfomationVEntity>.save();

        // The callback gets play_count as a string only after the event info is saved, and the
        // final yield of 0 marks completion.
        iCallback(json["play_count"].ToString());

        yield return 0;
    }

    //
    // マップ情報のリストを取得
    //
    public List<MMapVEntity> getMapList ()
	{
        BaseVEntity<MMapVEntity>.load();

        return BaseVEntity<MMapVEntity>.s_DataList;
    }

    ///
    /// ステージ情報のリストを取得
    ///
    public List<MStageVEntity> getStageList ()
	{
        BaseVEntity<MStageVEntity>.load();

        return BaseVEntity<MStageVEntity>.s_DataList;
	}

    ///
    /// イベント情報のリストを取得
    ///
    public List<MEventInfomationVEntity> getEventInfomationList()
    {
        BaseVEntity<MEventInfomationVEntity>.load();

        if (BaseVEntity<MEventInfomationVEntity>.s_DataList != null)
        {
            return BaseVEntity<MEventInfomationVEntity>.s_DataList;
        }

        return null;
    }
    

    ///
    /// ユーザーステージ情報のリストを取得
    ///
    public List<TUserStageVEntity> getUserStageList ()
	{
        BaseVEntity<TUserStageVEntity>.load();

        return BaseVEntity<TUserStageVEntity>.s_DataList;
    }
	public TUserStageVEntity getUserStage(MStageVEntity iStage){
	
		var UserStageList = this.getUserStageList ();
		// SingleOrDefault returns null when the user has no record for the stage, and it throws
		// InvalidOperationException when two records share that stage_id.
		return UserStageList.Where (arg => arg.stage_id == iStage.stage_id).SingleOrDefault ();
	}
	public List<TUserStageVEntity> getUserStageList (int iAreaId)
	{
		var stageList = this.getStageList ();
        var userStageList = this.getUserStageList ();

        // The join pairs each user stage with its master stage by stage_id, keeps the pairs whose
        // master stage is in iAreaId, and returns the user stages. For example, with stage 1 in
        // area 10 and stage 2 in area 20, user stages 1 and 2 with iAreaId 10 give only user stage
        // 1. A user stage with no master stage is dropped.
        var filteredUserStageList = userStageList.Join (stageList,
			userStage => userStage.stage_id,
			stage => stage.stage_id,
			(userStage, stage) => new {
				userStage,
				stage
			}).Where (a => a.stage.area_id == iAreaId).Select (a => a.userStage).ToList ();
			
		return filteredUserStageList;
	}
	public List<MStageVEntity> getMapStageList(int iMapId){
		var stageList = this.getStageList ();
		return stageList.Where (arg => arg.map_id == iMapId).ToList ();
	}

	public MMapVEntity getAreaMap(int iAreaId){
        var stageList = this.getStageList ();
		// The map is taken from the first stage listed for the area, so the area is expected to
		// have at least one stage. The method returns null when no map has that map_id.
		int mapId = stageList.Where(arg => arg.area_id.Equals(iAreaId)).FirstOrDefault().map_id;
		var mapList = this.getMapList ();
		return mapList.Where(arg => arg.map_id.Equals(mapId)).FirstOrDefault();	
	}
    
	/// <summary>
	/// mapList itself is filtered, so each map appears once even when several of its stages are
	/// selectable.
	/// </summary>
	public List<MMapVEntity> getSelectableMapList(){
		// クリアしたステージのマップIDリスト
        var areaMapIds = this.getSelectableStageList ().Select(arg => arg.map_id).ToList();
		// マップ情報の一覧取得
        var mapList = this.getMapList ();
		// クリアしたステージのマップ情報のみ取得
		return mapList.Where(arg => areaMapIds.Contains(arg.map_id)).ToList();
	}
	
    /// <summary>
    /// A stage is selectable when any user stage record has its stage_id. The ids are gathered
    /// once, and each stage is then tested with Contains.
    /// </summary>
    public List<MStageVEntity> getSelectableStageList ()
	{
		// クリアしたステージのIDリスト
        var userStageIDs = this.getUserStageList ().Select (arg => arg.stage_id).ToList ();
		// ステージ情報の一覧
        var stageList = this.getStageList ();
		// クリアしたステージのみ取得
		return stageList.Where (arg => userStageIDs.Contains (arg.stage_id)).ToList ();
	}

	///
	/// エリア情報のリストを取得
	///
	public List<TUserAreaVEntity> getAreaList ()
	{
		BaseVEntity<TUserAreaVEntity>.load();

		return BaseVEntity<TUserAreaVEntity>.s_DataList;
	}
	public TUserAreaVEntity getArea (int iAreaId)
	{
        // Returns null when no area has that id.
        return this.getAreaList ().Where (arg => arg.area_id == iAreaId).FirstOrDefault ();
	}
    
    

	///
	/// ユーザーブースト情報のリストを取得
	/// boost_selected_typeで選択状態を取得可能
	///
	public List<TUserItemBoostVEntity> getUserBoostList ()
	{
        BaseVEntity<TUserItemBoostVEntity>.load();

        return BaseVEntity<TUserItemBoostVEntity>.s_DataList;
    }

	public List<TUserItemBoostVEntity> getSelectedBoostList ()
	{
        BaseVEntity<TUserItemBoostVEntity>.load();

        var boostList = BaseVEntity<TUserItemBoostVEntity>.s_DataList;
        
        // Returns null rather than an empty list when nothing has been loaded.
        if (boostList == null) return null; 

        // boost_selected_type is compared with the string "1", so any other value is left out.
        return boostList.Where (arg => arg.boost_selected_type.Equals ("1")).ToList ();
	}

    public Dictionary<string,TUserItemBoostVEntity> getUserBoostDict ()
	{
        BaseVEntity<TUserItemBoostVEntity>.load();

        if (BaseVEntity<TUserItemBoostVEntity>.s_DataList == null) return null;
		// ToDictionary keys the boosts by item_cd and throws ArgumentException if two boosts share
		// an item_cd.
		return BaseVEntity<TUserItemBoostVEntity>.s_DataList.ToDictionary (arg => arg.item_cd);
	}

	/// ブーストの選択状態を更新する
	/// APIkeyに"it/ssbi"を設定
	public IEnumerator updateSelectedBoostAsync (string[] iBoostCds)
	{
		List<string> codeList = new List<string>();

		foreach( var bc in iBoostCds ){
			// Each code becomes a small JSON object; the doubled braces give literal braces in
			// string.Format.
			string code = string.Format("{{ \"item_cd\":\"{0:G}\" }}", bc);
			codeList.Add(code);
		}
		
		// For example, codes "A" and "B" give [ { "item_cd":"A" },{ "item_cd":"B" } ], and an
		// empty array gives "[  ]". The whole array is sent as one string parameter.
		string joined = string.Format("[ {0} ]", string.Join(",", codeList.ToArray()));

		yield return POSTAsync ("it/ssbi", new Dictionary<string, object> {
			{ "boost_selected_cd_list", joined }
		});
	}

	public IEnumerator unlockAreaGGAsync(){
		// エリア解放情報更新

		IEnumerator aIterator = POSTAsync ("st/sarm", null);
		yield return aIterator;

        var data = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());

		// A return_cd of "0" means success, and only then is the response's user entity handed to
		// a new UserDataCtrl to replace the stored user.
		if (data["return_cd"].ToString().Equals("0"))
		{
            // ユーザーデータの差し替え
            TUserVEntity user = deserializeToEntity<TUserVEntity>((Dictionary<string, object>)data [TUserVEntity.s_SaveKey]);

            if (user == null)
            {
                UnityEngine.Debug.LogError("User data not returned.");
            }
            else
            {
                UserDataCtrl controller = new UserDataCtrl ();
                controller.replaceUser (user);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Failed.");
        }

        // Whether or not the call succeeded, the final yield passes return_cd to the caller
        // through Current without converting it.
        yield return data["return_cd"];
	}
    
	/// <summary>
	/// Follows the same flow as unlockAreaGGAsync against "st/sarfs", except that a non-zero
	/// return_cd is not logged.
	/// </summary>
	public IEnumerator unlockAreaFPAsync(){
		// エリア解放情報更新
		
		IEnumerator aIterator = POSTAsync ("st/sarfs", null);
        yield return aIterator;
        var data = (Dictionary<string, object>)Json.Deserialize(aIterator.Current.ToString());

        if (data["return_cd"].ToString().Equals("0"))
        {

            // ユーザーデータの差し替え
            TUserVEntity user = deserializeToEntity<TUserVEntity>((Dictionary<string, object>)data [TUserVEntity.s_SaveKey]);

            if (user == null)
            {
                UnityEngine.Debug.LogError("User data not returned.");
            }
            else
            {
                UserDataCtrl controller = new UserDataCtrl ();
                controller.replaceUser (user);
            }
        }

        yield return data["return_cd"];

	}
}
