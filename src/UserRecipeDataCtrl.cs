/*
 * Loads the player's recipe data and related master tables from the server into the static lists
 * of several entity types, persists them, and answers filtered and sorted queries from storage. A
 * separate routine posts a cooking request and, on success, replaces the user record and reports
 * the result through a callback. The network routines are coroutine iterators that yield the
 * POSTAsync iterator, parse its Current, and hand results back through callbacks or a final yield.
 * Most queries build on getRecipeList, which keeps only possessed recipes ordered by recipe_cd.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using UIDefine;

using BR;
using BR.MiniJSON;
using BR.PlayerPrefsManagement;

using System.Linq;

// UserDataCtrlからの引き継ぎ
// user_recipe_vEntity/user_ingredients_vEntity操作メソッド用クラス
public class UserRecipeDataCtrl : DataCtrl
{

    #region 定数 ----
    /// <summary>
    /// パラメータ送信用URL
    /// </summary>
    private static readonly string rURL = "c/grl";
    /// <summary>
    /// Paths for the ingredient-area lookup and the cooking request; rURL above fetches all recipe
    /// data.
    /// </summary>
    private static readonly string aURL = "c/gial";
    private static readonly string sURL = "c/sec";
    #endregion ----

    #region メンバ変数 ----
    //シングルトンで固有識別できるようにする
    static UserRecipeDataCtrl rInstance;
    /// <summary>
    /// Static here, so every instance replaces the user record through the same object.
    /// </summary>
    static UserDataCtrl m_userDataCtrl = new UserDataCtrl();
    #endregion

    /// コンストラクタ
    public UserRecipeDataCtrl()
    {

    }

    /// シングルトンのプロパティ化
    public static UserRecipeDataCtrl Instance
    {
        get {
            if (rInstance == null) {
                rInstance = new UserRecipeDataCtrl();
            }

            return rInstance;
        }
    }

    /// <summary>
    /// 料理ヘルプの取得
    /// </summary>
    public IEnumerator loadRecipeAsyc(UnityEngine.Events.UnityAction<string, string, string> iCallback)
    {

        // Posts with no parameters; after the yield, Current holds the JSON response.
        var _iterator = POSTAsync(rURL, null);
        yield return _iterator;

        //WWWのダウンロードが終わるのを待つ

        //デシリアライズ
        var json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(_iterator.Current.ToString());

        //user_recipe_vEntity
        List<TUserRecipeVEntity> reEntities = deserializeToEntities<TUserRecipeVEntity>((List<object>)json[TUserRecipeVEntity.s_SaveKey]);
        TUserRecipeVEntity.s_DataList = reEntities;
        TUserRecipeVEntity.save();

        //user_recipe_ingredients_vEntity
        List<TUserRecipeIngredientsVEntity> reisEntities = deserializeToEntities<TUserRecipeIngredientsVEntity>((List<object>)json[TUserRecipeIngredientsVEntity.s_SaveKey]);
        TUserRecipeIngredientsVEntity.s_DataList = reisEntities;
        TUserRecipeIngredientsVEntity.save();

        //area_id_name_vEntity
        List<MAreaIdNameVEntity> areaTypeEntities = deserializeToEntities<MAreaIdNameVEntity>((List<object>)json[MAreaIdNameVEntity.s_SaveKey]);
        // Master tables for area names and recipe type names, later read by getAreaName and
        // getRecipeTypeName.
        MAreaIdNameVEntity.s_DataList = areaTypeEntities;
        MAreaIdNameVEntity.save();

        //recipe_type_vEntity
        List<MRecipeTypeVEntity> recipeTypeEntities = deserializeToEntities<MRecipeTypeVEntity>((List<object>)json[MRecipeTypeVEntity.s_SaveKey]);
        MRecipeTypeVEntity.s_DataList = recipeTypeEntities;
        MRecipeTypeVEntity.save();

        //user_item_vEntity 
        List<TUserItemVEntity> ticketEntities = deserializeToEntities<TUserItemVEntity>((List<object>)json[TUserItemVEntity.s_SaveKey]);
        TUserItemVEntity.s_DataList = ticketEntities;
        TUserItemVEntity.save();

        // Three values are read as strings; a missing key or null value throws before iCallback
        // runs, though the five lists above are already saved by then.
        var chefCall = json["CookRequestChef"].ToString();
        var topChefCall = json["CookRequestTopChef"].ToString();
        var priceRet = json["MoneyToIngredients"].ToString();


        // Called only after every list is saved, so the callback can query the new data.
        iCallback(chefCall, topChefCall, priceRet);

        yield return 0;
    }

    /// <summary>
    /// レシピに必要な材料を取得
    /// </summary>
    public IEnumerator getIngredientsAreaList(string iRecipeCD)
    {
        var aOpenWith = new Dictionary<string, object>() ;
        aOpenWith.Add("recipe_cd", iRecipeCD);

        // Uses the entity-typed post, so Current after the yield is expected to be a list of
        // MIngredientsAreaVEntity.
        var aIterator = POSTEntityAsync<MIngredientsAreaVEntity>(aURL, aOpenWith);
        yield return aIterator;

        //デシリアライズ
        List<MIngredientsAreaVEntity> iterator = aIterator.Current as List<MIngredientsAreaVEntity>;
        // The as-cast gives null if Current is another type; the list is yielded as the last
        // Current for the caller to read, and nothing is stored here.
        yield return iterator;
    }

    /// <summary>
    /// 調理実行
    /// </summary>
    public IEnumerator setExecCooking(string iRecipeCD, string iCookingType, string iLackType, UnityEngine.Events.UnityAction<TCookingIncentiveVEntity, string, string> iCallBack)
    {

        // パラメータを作る
        var sOpenWith = new Dictionary<string, object>();
        // All three codes are posted as strings exactly as passed.
        sOpenWith.Add("recipe_cd", iRecipeCD);
        sOpenWith.Add("cooking_type", iCookingType);
        sOpenWith.Add("lack_type", iLackType);

        var sIterator = POSTAsync(sURL, sOpenWith);
        // 通信が終わるまで待つ
        yield return sIterator;

        // デシリアライズする
        var deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(sIterator.Current.ToString());

        yield return deserialized;

        // ゲットのみ処理
        var incentiveType = deserialized["CookingIncentiveType"].ToString();
        // These two keys are read before return_cd is checked, so every response must contain them
        // or the indexer throws.
        var newFlg = deserialized["NewFlg"].ToString();

        // サーバー側からのステイタス取得 正外,異常エラー表記
        if (System.Convert.ToInt32(deserialized["return_cd"]) == 0)
        {
            // The incentive entity may come back null and is passed on as is; only a missing user
            // record blocks the callback.
            var userEntities = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);
            var cookIncentiveEntities = deserializeToEntity<TCookingIncentiveVEntity>(deserialized[TCookingIncentiveVEntity.s_SaveKey]);

            // A non-zero return_cd and a missing user record both end the routine without calling
            // iCallBack.
            if (userEntities == null)
            {
                Debug.LogError("User data not returned.");
            }
            else
            {
                m_userDataCtrl.replaceUser(userEntities);

                iCallBack(cookIncentiveEntities, incentiveType, newFlg);
            }
        }
    }

    /// <summary>
    /// 料理できた数
    /// </summary>
    /// <returns></returns>
    public int getRecipeNum()
    {
        TUserRecipeVEntity.load();
        // Counts every stored recipe, possessed or not, unlike getRecipeList.
        var rNum = TUserRecipeVEntity.s_DataList.Count;
        return rNum;
    }

    /// <summary>
    /// チケット受け取るためのもの
    /// </summary>
    public List<TUserItemVEntity> getTicketList()
    {
        TUserItemVEntity.load();
        // Returns the shared static list itself, so changes made by the caller alter the cached
        // data.
        return TUserItemVEntity.s_DataList;
    }

    /// <summary>
    /// リストの取得
    /// </summary>
    public List<TUserRecipeVEntity> getRecipeList()
    {
        TUserRecipeVEntity.load();
        // Keeps recipes whose possess_flg is the string "1", sorted by recipe_cd, as a new list
        // that callers may reorder freely.
        var list = TUserRecipeVEntity.s_DataList.Where(arg => arg.possess_flg == "1").OrderBy(arg => arg.recipe_cd).ToList();
        return list;
    }

    /// <summary>
    /// 対象の料理一覧を取得
    /// </summary>
    public TUserRecipeVEntity getRecipe(string iRecipeCD)
    {
        // SingleOrDefault gives null when the recipe is not possessed and throws if two possessed
        // entries share the code.
        return getRecipeList().Where(arg => arg.recipe_cd == iRecipeCD).SingleOrDefault();
    }

    /// <summary>
    /// 使用材料のリストの取得
    /// </summary>
    public List<TUserRecipeIngredientsVEntity> getRecipeIngredientsList(string iRecipeCD)
    {
        // Loads only when nothing is cached, so it uses the list loadRecipeAsyc assigned in this
        // session without rereading storage.
        if (TUserRecipeIngredientsVEntity.s_DataList == null) {
            TUserRecipeIngredientsVEntity.load();
        }
        var list = TUserRecipeIngredientsVEntity.s_DataList.Where(arg => arg.recipe_cd == iRecipeCD).ToList();
        return list;
    }

    /// <summary>
    /// エリアの取得
    /// </summary>
    public string getAreaName(int iAreaCD)
    {
        MAreaIdNameVEntity.load();
        // iAreaCD must match exactly one entry: none gives null and the next line throws, while
        // more than one throws here.
        var area = MAreaIdNameVEntity.s_DataList.Where(arg => arg.area_id == iAreaCD).SingleOrDefault();
        return area.area_name;
    }

    /// <summary>
    /// エリアリストの取得
    /// </summary>
    public List<TUserRecipeVEntity> getRecipeAreaList()
    {
        // ThenBy keeps area_id as the primary key, with recipe_cd breaking ties.
        var list = getRecipeList().OrderBy(arg => arg.area_id).ThenBy(arg => arg.recipe_cd).ToList();
        return list;
    }

    /// <summary> 
    /// タイプ名の取得
    /// </summary>
    public string getRecipeTypeName(string iCatecoryType)
    {
        MRecipeTypeVEntity.load();
        // iCatecoryType must match exactly one entry: none gives null and the next line throws,
        // while more than one throws here.
        var recipeType = MRecipeTypeVEntity.s_DataList.Where(arg => arg.recipe_type == iCatecoryType).SingleOrDefault();
        return recipeType.recipe_name;
    }

    /// <summary>
    /// タイプリストの取得
    /// </summary>
    public List<TUserRecipeVEntity> getRecipeTypeList()
    {
        // The later OrderBy decides: the result is sorted by recipe_type, with recipe_no and then
        // recipe_cd ordering ties, since both sorts are stable.
        var list = getRecipeList().OrderBy(arg => arg.recipe_no).OrderBy(arg => arg.recipe_type).ToList();
        return list;
    }

    /// <summary>
    /// 調理回数リストの取得
    /// </summary>
    public List<TUserRecipeVEntity> getCookNumList()
    {
        // Sorted by coock_num descending, with equal counts kept in recipe_no order. Example: (num
        // 3, no 2), (5, 1), (3, 1) becomes (5, 1), (3, 1), (3, 2).
        var list = getRecipeList().OrderBy(arg => arg.recipe_no).OrderByDescending(arg => arg.coock_num).ToList();
        return list;
    }

    /// <summary>
    /// Cook用
    /// </summary>
    public List<TUserRecipeVEntity> getCookTypeList()
    {
        var list = getRecipeList();
        // List.Sort is not stable, so recipes of equal recipe_type may lose their recipe_cd order,
        // and string.Compare follows the current culture.
        list.Sort((a1, a2) => string.Compare(a1.recipe_type, a2.recipe_type));
        return list;
    }

    /// <summary>
    /// 使用材料ヘルプリスト
    /// </summary>
    /// <returns></returns>
    public List<MIngredientsAreaVEntity> CookList()
    {
        // Reads the stored ingredient-area table; getIngredientsAreaList itself saves nothing.
        MIngredientsAreaVEntity.load();
        // The final order is by ingredient_cd, with area_id ordering ties.
        var list = MIngredientsAreaVEntity.s_DataList.OrderBy(arg => arg.area_id).OrderBy(arg => arg.ingredient_cd).ToList();
        return list;
    }


}
