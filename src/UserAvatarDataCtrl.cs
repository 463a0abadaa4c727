/*
 * Keeps the player's avatar collection in sync with the server and serves sorted and filtered
 * views of it. The coroutines post to short relative endpoints and parse each response with
 * MiniJSON. They then replace the static s_DataList of the matching entity type and call its save;
 * most of them do this only when return_cd is 0. The query methods reload those lists through load
 * before filtering, so they reflect only what a coroutine last stored. Every coroutine reads a
 * nested iterator's Current right after yielding it, so it must be driven by a runner that
 * executes a yielded IEnumerator before resuming.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UserAvatarDataCtrl : DataCtrl
{
    /// <summary>
    /// Singleton instance, created lazily by Instance.
    /// </summary>
    private static UserAvatarDataCtrl aInstance;
    /// <summary>
    /// Relative endpoint paths, each posted by one coroutine: cURL by loadCollectionAsyc, aURL by
    /// loadAsyc, sURL and fURL by saveAsyc, rURL by loadBtnRecipeList, uURL by setUserAvatar and
    /// tURL by setTapAvatar.
    /// </summary>
    private static readonly string cURL = "a/gmcl";
    private static readonly string aURL = "a/gmal";
    private static readonly string sURL = "a/snar";
    
    private static readonly string rURL = "a/garl";
    private static readonly string uURL = "a/sua";
    private static readonly string tURL = "a/sta";
    private static readonly string fURL = "a/suaf";

    /// <summary>
    /// Static, so every instance shares it; setUserAvatar hands it the user entity returned by the
    /// server.
    /// </summary>
    private static UserDataCtrl m_userDataCtrl = new UserDataCtrl();

    public static UserAvatarDataCtrl Instance
    {
        get
        {
            // Built on first access; every later access returns that same object.
            if (aInstance == null)
            {
                aInstance = new UserAvatarDataCtrl();
            }
            return aInstance;
        }
    }
    public IEnumerator loadCollectionAsyc()
    {
        // After the yield has run the post, Current is read as the response text.
        IEnumerator aIterator = POSTAsync(cURL);
        yield return aIterator;

        // The response must be a JSON object holding all four keys. A missing key makes the
        // indexer throw KeyNotFoundException, and any list saved before that point stays saved.
        Dictionary<string, object> json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aIterator.Current.ToString());

        List<TUserAvatarListVEntity> arEntities = deserializeToEntities<TUserAvatarListVEntity>((List<object>)json[TUserAvatarListVEntity.s_SaveKey]);
        TUserAvatarListVEntity.s_DataList = arEntities;
        TUserAvatarListVEntity.save();

        List<MAvatarCategoryTypeVEntity> acEntities = deserializeToEntities<MAvatarCategoryTypeVEntity>((List<object>)json[MAvatarCategoryTypeVEntity.s_SaveKey]);
        MAvatarCategoryTypeVEntity.s_DataList = acEntities;
        MAvatarCategoryTypeVEntity.save();

        List<TUserRecipeCdNameVEntity> rcEntities = deserializeToEntities<TUserRecipeCdNameVEntity>((List<object>)json[TUserRecipeCdNameVEntity.s_SaveKey]);
        TUserRecipeCdNameVEntity.s_DataList = rcEntities;
        TUserRecipeCdNameVEntity.save();

        List<MAvatarSkillTypeVEntity> stEntities = deserializeToEntities<MAvatarSkillTypeVEntity>((List<object>)json[MAvatarSkillTypeVEntity.s_SaveKey]);
        MAvatarSkillTypeVEntity.s_DataList = stEntities;
        MAvatarSkillTypeVEntity.save();

        yield return 0;
    }
    public IEnumerator loadBtnRecipeList(string iAvatarCD)
    {
        Dictionary<string, object> rOpenWith = new Dictionary<string, object>();
        rOpenWith.Add("avatar_cd", iAvatarCD);
        IEnumerator rIterator = POSTEntityAsync<MAvatarRecipeListVEntity>(rURL, rOpenWith);
        yield return rIterator;

        // The as cast gives null when Current is not that list type. The list is yielded last so
        // the caller can read it from Current.
        List<MAvatarRecipeListVEntity> aIterator = rIterator.Current as List<MAvatarRecipeListVEntity>;
        yield return aIterator;
    }
    public IEnumerator setUserAvatar(string iAvatarCD) 
    {
        Dictionary<string, object> uOpenWith = new Dictionary<string, object>();
        uOpenWith.Add("avatar_cd", iAvatarCD);
        IEnumerator uIterator = POSTAsync(uURL, uOpenWith);
        yield return uIterator;
        Dictionary<string, object> deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(uIterator.Current.ToString());
        // Yielded before the return_cd check, so the caller can inspect the raw response even when
        // the update is not applied.
        yield return deserialized;

        // Convert.ToInt32 is used rather than an (int) cast because a cast on a boxed long or
        // string would throw, while Convert accepts any numeric or numeric-text value.
        if (System.Convert.ToInt32(deserialized["return_cd"]) == 0)
        {
            TUserVEntity user = deserializeToEntity<TUserVEntity>(deserialized[TUserVEntity.s_SaveKey]);
            List<TUserAvatarListVEntity> entities = deserializeToEntities<TUserAvatarListVEntity>((List<object>)deserialized[TUserAvatarListVEntity.s_SaveKey]);
            TUserAvatarListVEntity.s_DataList = entities;
            TUserAvatarListVEntity.save();
            // The user is replaced only when an entity came back; the avatar list is stored either
            // way.
            if (user != null)
            {
                m_userDataCtrl.replaceUser(user);
            }
        }
        yield return null;
    }
    /// <summary>
    /// For iApiType 1, favorite_type is posted with iChangeValue1. For 2, only avatar_cd
    /// (iChangeValue) is posted. Any other value posts nothing and just yields null.
    /// </summary>
    public IEnumerator saveAsyc(int iApiType, string iChangeValue, string iChangeValue1) 
    {
        string aKey = string.Empty;
        switch (iApiType)
        {
            case 1:
                aKey = "favorite_type";
                yield return saveEntityAsync(fURL, aKey, iChangeValue, iChangeValue1);
                break;
            case 2:
                // aKey is still empty here, so saveEntityAsync adds no second field and the
                // default iChangeValue1 is ignored.
                yield return saveEntityAsync(sURL, aKey, iChangeValue);
                break;
            default:
                break;
        }
        yield return null;
    }
    private IEnumerator saveEntityAsync(string iURL, string iKey, string iChangeValue, string iChangeValue1 = "")
    {
        Dictionary<string, object> iOpenWith = new Dictionary<string, object>();
        iOpenWith.Add("avatar_cd", iChangeValue);
        // An empty key means the request carries avatar_cd alone.
        if (iKey != string.Empty)
        {
            iOpenWith.Add(iKey, iChangeValue1);
        }
        IEnumerator aIterator = POSTAsync(iURL, iOpenWith);
        yield return aIterator;
        Dictionary<string, object> deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(aIterator.Current.ToString());
        yield return deserialized;

        if (System.Convert.ToInt32(deserialized["return_cd"]) == 0)
        {
            List<TUserAvatarListVEntity> entities = deserializeToEntities<TUserAvatarListVEntity>((List<object>)deserialized[TUserAvatarListVEntity.s_SaveKey]);
            TUserAvatarListVEntity.s_DataList = entities;
            TUserAvatarListVEntity.save();
        }
        else
        {
            // On a non-zero return_cd the cached avatar list is left as it was.
            Debug.LogWarning("Not AvatarData");
        }
        yield return 0;
    }
    public IEnumerator setTapAvatar(string iAvatarCD, int iCount, string iTapPoint)
    {
        Dictionary<string, object> tOpenWith = new Dictionary<string, object>();
        tOpenWith.Add("avatar_cd", iAvatarCD);
        // tap_count goes out as an int and tap_point as a string.
        tOpenWith.Add("tap_count", iCount);
        tOpenWith.Add("tap_point", iTapPoint);
        IEnumerator tIterator = POSTAsync(tURL, tOpenWith);
        yield return tIterator;
        Dictionary<string, object> deserialized = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(tIterator.Current.ToString());
        yield return deserialized;

        if (System.Convert.ToInt32(deserialized["return_cd"]) == 0)
        {
            Debug.Log("通信完了");
        }
        yield return 0;
    }
    public IEnumerator loadAsyc(int iUserId)
    {
        string data = string.Empty;

        Dictionary<string, object> aOpenWith = new Dictionary<string, object>();
        aOpenWith.Add("user_id", iUserId);
        // The language field is fixed; iUserId is the only caller-supplied value.
        aOpenWith.Add("lang", "Japanese");

        IEnumerator aIterator = POSTAsync(aURL, aOpenWith);
        yield return aIterator;
        data = aIterator.Current.ToString();

        Dictionary<string, object> json = (Dictionary<string, object>)BR.MiniJSON.Json.Deserialize(data);

        var entities = new List<TUserAvatarListVEntity>();
        // Each element is re-serialized to JSON text and written by JsonUtility.FromJsonOverwrite
        // into a fresh ScriptableObject instance. Fields JsonUtility cannot map keep their
        // defaults.
        foreach (var one in (List<object>)json[TUserAvatarListVEntity.s_SaveKey])
        {
            var entity = ScriptableObject.CreateInstance<TUserAvatarListVEntity>();
            JsonUtility.FromJsonOverwrite(BR.MiniJSON.Json.Serialize(one), entity);
            entities.Add(entity);
        }
        TUserAvatarListVEntity.s_DataList = entities;
        TUserAvatarListVEntity.save();
    }
    #region アバター一覧.
    public int getMyCollectionMax()
    {
        // Counts every cached entry, whatever its lock_state_flg or avatar_num.
        TUserAvatarListVEntity.load();
        return TUserAvatarListVEntity.s_DataList.Count;
    }
    public int getMyCollectionUser()
    {
        List<TUserAvatarListVEntity> lData = getMyCollectionsList();
        // !(avatar_num < 1) means avatar_num >= 1. An entry with flag "1" and avatar_num 0 is not
        // counted. This is the same test getMyCollectionDetailList applies, so the count matches
        // that list's length.
        List<TUserAvatarListVEntity> aData = lData.Where(arg => (arg.lock_state_flg.Equals("1")) && (!(arg.avatar_num < 1))).ToList<TUserAvatarListVEntity>();
        return aData.Count;
    }
    public List<TUserAvatarListVEntity> getMyCollectionList()
    {
        TUserAvatarListVEntity.load();
        List<TUserAvatarListVEntity> aData = TUserAvatarListVEntity.s_DataList.OrderBy(arg => arg.avatar_no).ToList<TUserAvatarListVEntity>();
        return aData;
    }
    public List<TUserAvatarListVEntity> getMyCollectionsList()
    {
        List<TUserAvatarListVEntity> aData = getMyCollectionList();

        // The list holds the same objects as the cache, so this change also lands on
        // TUserAvatarListVEntity.s_DataList. It is not saved, and the next load replaces it.
        for (int i = 0; i < aData.Count; i++)
        {
            if (aData[i].recipe_cd == "RCP000")
            {
                aData[i].lock_state_flg = "1";
            }
        }
        return aData.OrderBy(arg => arg.avatar_no).ToList<TUserAvatarListVEntity>();
    }
    public List<TUserAvatarListVEntity> getMyCollectionDetailList()
    {
        List<TUserAvatarListVEntity> aData = getMyCollectionsList();

        // Keeps entries with at least one avatar and lock_state_flg "1", after the recipe_cd
        // adjustment above.
        var fData = from c in aData
                    where c.avatar_num > 0 && c.lock_state_flg == "1"
                    orderby c.avatar_no
                    select c;

        return fData.ToList<TUserAvatarListVEntity>();
    }

    public List<MAvatarSkillTypeVEntity> getSkill()
    {
        MAvatarSkillTypeVEntity.load();
        // Returns the cached list itself, not a copy.
        List<MAvatarSkillTypeVEntity> aData = MAvatarSkillTypeVEntity.s_DataList;
        return aData;
    }
    public string getSkillName(string iSkillType)
    {
        MAvatarSkillTypeVEntity.load();
        // FirstOrDefault gives null when nothing matches, so iSkillType must exist in the cached
        // skill list before skill_name is read.
        MAvatarSkillTypeVEntity aData = MAvatarSkillTypeVEntity.s_DataList.Where(arg => arg.skill_type == iSkillType).FirstOrDefault();
        return aData.skill_name;
    }
    public List<TUserAvatarListVEntity> getSkillList(List<TUserAvatarListVEntity> iDataList)
    {
        // OrderBy is stable, so this sorts by skill_type with ties kept in avatar_no order.
        // Example: (no 5, skill B), (no 2, skill B), (no 7, skill A) becomes 7, 2, 5.
        List<TUserAvatarListVEntity> aData = iDataList.OrderBy(arg => arg.avatar_no).OrderBy(arg => arg.skill_type).ToList<TUserAvatarListVEntity>();
        return aData;
    }
    public string getRecipeTypeName(string iCatecoryID)
    {
        MAvatarCategoryTypeVEntity.load();
        // SingleOrDefault throws when two categories share the id and yields null when none has
        // it. The id must appear exactly once before avatar_category_name is read.
        MAvatarCategoryTypeVEntity aData = MAvatarCategoryTypeVEntity.s_DataList.Where(arg => arg.avatar_category_type == iCatecoryID).SingleOrDefault();
        return aData.avatar_category_name;
    }
    public List<TUserAvatarListVEntity> getRecipeTypeList(List<TUserAvatarListVEntity> iDataList)
    {
        // Same stable two-key ordering as getSkillList: grouped by avatar_category_type, then by
        // avatar_no within each group.
        List<TUserAvatarListVEntity> aData = iDataList.OrderBy(arg => arg.avatar_no).OrderBy(arg => arg.avatar_category_type).ToList<TUserAvatarListVEntity>();
        return aData;
    }
    public List<TUserAvatarListVEntity> getEventList(List<TUserAvatarListVEntity> iDataList)
    {
        // Only entries whose avatar_event_type is "1" are kept, in avatar_no order.
        List<TUserAvatarListVEntity> aData = iDataList.Where(arg => arg.avatar_event_type == "1").OrderBy(arg => arg.avatar_no).ToList<TUserAvatarListVEntity>();
        return aData;
    }

    public int getAvatarDetailID(List<TUserAvatarListVEntity> iUADataList,string iAvatarName)
    {
        // The first entry with that name wins; a name missing from the list leaves aData null
        // before id is read.
        TUserAvatarListVEntity aData = iUADataList.Where( arg => arg.avatar_name == iAvatarName).FirstOrDefault();
        return aData.id;
    }

    public TUserAvatarListVEntity getAvatarDetail(List<TUserAvatarListVEntity> iUADataList, int iAvatarID)
    {
        // Null when no entry has that id.
        TUserAvatarListVEntity aData = iUADataList.Where(arg => arg.id == iAvatarID).FirstOrDefault();
        return aData;
    }
    public TUserAvatarListVEntity getSelectAvatar(List<TUserAvatarListVEntity> iUADataList)
    {
        // The first entry flagged "1" in the list's current order, or null when none is.
        TUserAvatarListVEntity aData = iUADataList.Where(arg => ( arg.my_avater_flg == "1")).FirstOrDefault();
        return aData;
    }
    public TUserAvatarListVEntity getSelectAvatarEvent()
    {
        // Same lookup as getSelectAvatar but over the freshly loaded and adjusted cache instead of
        // a caller-supplied list.
        List<TUserAvatarListVEntity> aData = getMyCollectionsList();
        TUserAvatarListVEntity bData = aData.Where(arg => (arg.my_avater_flg == "1")).FirstOrDefault();
        return bData;
    }
    #endregion

    public List<TUserAvatarListVEntity> getMyAvatar()
    {
        TUserAvatarListVEntity.load();
        // Unsorted and unadjusted, unlike getMyCollectionsList; callers get the shared cached
        // list.
        List<TUserAvatarListVEntity> aValue = TUserAvatarListVEntity.s_DataList;
        return aValue;
    }
    public string getAvatarImageName(string iAvatarCd)
    {
        // Inserts after the third character, so "ABC123" becomes "ABC_IMG_123". Codes shorter than
        // three characters make Insert throw.
        string aValue = iAvatarCd.Insert(3, "_IMG_");
        return aValue;
    }
}
