/*
 * Keeps the gift box list in step with the server and answers UI queries about it. loadAsyc
 * fetches the whole list and saves it through TUserPresentBoxVEntity. Claiming one gift or all
 * gifts posts the request, then replaces that same stored list and the local user with what the
 * server sends back, and reports the API type to the caller. The query methods reload the saved
 * list before they filter, so they read whatever the last save wrote. setUserBulkReturn posts a
 * settings request and reports whether the refreshed user's ap_auto_return equals "1".
 */
using UnityEngine.Events;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using BR;
using MiniJSON = BR.MiniJSON;

/// <summary>
/// Present data ctrl.
/// </summary>
public class PresentDataCtrl : DataCtrl
{
    /// <summary>
    /// Created on the first read of Instance. The constructor is public, so other instances can
    /// exist, and they all share the static entity list.
    /// </summary>
    private static PresentDataCtrl pInstance;

    public PresentDataCtrl() { }

    /// <summary>
    /// プロパティ
    /// </summary>
    public static PresentDataCtrl Instance
    {
        get
        {
            if (pInstance == null)
            {
                pInstance = new PresentDataCtrl();
            }
            return pInstance;
        }
    }



    /// <summary>
    /// 一覧取得
    /// </summary>
    private static readonly string pURL = "p/gpbl";


    /// <summary>
    /// 一覧取得
    /// </summary>
    public IEnumerator loadAsyc()
    {
        // A null parameter dictionary is passed, so the list request carries no fields of its own.
        IEnumerator iterator = POSTAsync(pURL, null);
        yield return iterator;

        Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize(iterator.Current.ToString());

        // The entry under s_SaveKey is cast to a JSON array, and s_DataList is overwritten as a
        // whole rather than merged.
        List<TUserPresentBoxVEntity> pxEntities = deserializeToEntities<TUserPresentBoxVEntity>((List<object>)json[TUserPresentBoxVEntity.s_SaveKey]);
        TUserPresentBoxVEntity.s_DataList = pxEntities;

        // APIから取得したデータを保存
        TUserPresentBoxVEntity.save();
    }


    /// <summary>
    /// プレゼント受け取り可能か
    /// </summary>
    public bool getPresentReleasable()
    {
        // ロード
        TUserPresentBoxVEntity.load();
        // A gift counts as claimable when its receipt_flg is "0". A null list and an empty list
        // both give false.
        return TUserPresentBoxVEntity.s_DataList == null ? false : TUserPresentBoxVEntity.s_DataList.Any(x => x.receipt_flg == "0");
    }

    /// <summary>
    /// データ保存
    /// </summary>
    public IEnumerator saveAsyc(int iApiType, int iPresentBoxID, UserDataCtrl userDataCtrl, UnityAction<int> iCallBack)
    {
        // プレゼント受け取り
        if (iApiType == 1)
        {
            // Yielding the nested coroutine makes the caller wait until the claim finishes. Types
            // other than 1 and 2 do nothing and never invoke the callback.
            yield return setPresentItem(iApiType, iPresentBoxID, userDataCtrl, iCallBack);
        }
        // プレゼント一括受け取り
        else if (iApiType == 2)
        {
            yield return setBulkPresentItem(iApiType, userDataCtrl, iCallBack);
        }
    }


    /// <summary>
    /// プレゼント受け取り
    /// </summary>
    private static readonly string sURL = "p/spi";


    /// <summary>
    /// プレゼント受け取り
    /// </summary>
    /// <returns>The present item.</returns>
    /// <param name="iApiType">I API type.</param>
    /// <param name="iPresentBoxID">I present box I.</param>
    /// <param name="userDataCtrl">User data ctrl.</param>
    /// <param name="iCallBack">I call back.</param>
    private IEnumerator setPresentItem(int iApiType, int iPresentBoxID, UserDataCtrl userDataCtrl, UnityAction<int> iCallBack)
    {
        Dictionary<string, object> sOpenWith = new Dictionary<string, object>();
        sOpenWith.Add("present_box_id", iPresentBoxID);

        IEnumerator sIterator = POSTAsync(sURL, sOpenWith);
        yield return sIterator;

        Dictionary<string, object> sJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(sIterator.Current.ToString());
        // In a Unity coroutine, yielding a plain object pauses one frame before the result is
        // handled.
        yield return sJson;

        // On a non-zero return_cd, only a warning is logged. The stored list and user stay as they
        // were, and the callback is not invoked.
        if (System.Convert.ToInt32(sJson["return_cd"]) == 0)
        {
            // ユーザー更新
            TUserVEntity aUserVEntity = deserializeToEntity<TUserVEntity>(sJson[TUserVEntity.s_SaveKey]);

            // デシリアライズ
            List<TUserPresentBoxVEntity> presentBoxList = deserializeToEntities<TUserPresentBoxVEntity>((List<object>)sJson[TUserPresentBoxVEntity.s_SaveKey]);
            // The server's list replaces the local one before save, so later load calls in the
            // query methods see it.
            TUserPresentBoxVEntity.s_DataList = presentBoxList;

            // APIから取得したデータを保存
            TUserPresentBoxVEntity.save();

            // デシリアライズで取得したユーザー情報をローカルデータセット
            if (aUserVEntity != null)
            {
                // If the response has no user, the local user stays as it was, but the list is
                // still replaced and the callback still runs.
                userDataCtrl.replaceUser(aUserVEntity);
            }

            // 呼び出し元へ値を戻し通信終了とする
            iCallBack.Invoke(iApiType);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Not PresentData");
        }

    }



    /// <summary>
    /// プレゼント一括受け取り
    /// </summary>
    private static readonly string bURL = "p/sbpi";

    private IEnumerator setBulkPresentItem(int iApiType, UserDataCtrl userDataCtrl, UnityAction<int> iCallBack)
    {
        // No parameters are sent; unlike the single claim, no gift ID goes with this request.
        IEnumerator bIterator = POSTAsync(bURL, null);
        yield return bIterator;
        Dictionary<string, object> bJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(bIterator.Current.ToString());
        yield return bJson;

        // Handled the same way as the single claim: on success the list and user are replaced and
        // the callback gets the API type; on failure only a warning is logged.
        if (System.Convert.ToInt32(bJson["return_cd"]) == 0)
        {

            // ユーザー更新
            TUserVEntity aUserVEntity = deserializeToEntity<TUserVEntity>(bJson[TUserVEntity.s_SaveKey]);
            List<TUserPresentBoxVEntity> presentBoxList = deserializeToEntities<TUserPresentBoxVEntity>((List<object>)bJson[TUserPresentBoxVEntity.s_SaveKey]);
            TUserPresentBoxVEntity.s_DataList = presentBoxList;

            // APIから取得したデータを保存
            TUserPresentBoxVEntity.save();

            // デシリアライズで取得したユーザー情報をローカルデータセット
            if (aUserVEntity != null)
            {
                userDataCtrl.replaceUser(aUserVEntity);
            }

            // 呼び出し元へ値を戻し通信終了とする
            iCallBack.Invoke(iApiType);
        }
        else
        {
            UnityEngine.Debug.LogWarning("Not PresentData");
        }
    }





    /// <summary>
    /// プレゼント受け取り設定
    /// </summary>
    private static readonly string uURL = "p/subr";


    /// <summary>
    /// ユーザー一括受け取り設定
    /// </summary>
    /// <returns>The user bulk return.</returns>
    /// <param name="userDataCtrl">User data ctrl.</param>
    /// <param name="iCallBack">I call back.</param>
    public IEnumerator setUserBulkReturn(UserDataCtrl userDataCtrl, UnityAction<bool> iCallBack)
    {
        // An empty dictionary is passed instead of null, so this request also carries no fields.
        Dictionary<string, object> uOpenWith = new Dictionary<string, object>();

        IEnumerator uIterator = POSTAsync(uURL, uOpenWith);
        yield return uIterator;
        Dictionary<string, object> uJson = (Dictionary<string, object>)MiniJSON.Json.Deserialize(uIterator.Current.ToString());
        yield return uJson;

        if (System.Convert.ToInt32(uJson["return_cd"]) == 0)
        {
            // ユーザー更新
            TUserVEntity aUserVEntity = deserializeToEntity<TUserVEntity>(uJson[TUserVEntity.s_SaveKey]);
            // デシリアライズで取得したユーザー情報をローカルデータセット

            if (aUserVEntity != null)
            {
                userDataCtrl.replaceUser(aUserVEntity);
            }

            // The callback runs only on success. It gets true when ap_auto_return is "1". If the
            // response had no user, the flag comes from the user that was already stored.
            iCallBack.Invoke(userDataCtrl.getUser().ap_auto_return.Equals("1"));
        }
    }

    /// <summary>
    /// Gets the present.
    /// </summary>
    /// <returns>The present.</returns>
    private List<TUserPresentBoxVEntity> getPresent()
    {
        TUserPresentBoxVEntity.load();
        return TUserPresentBoxVEntity.s_DataList;
    }

    /// <summary>
    /// Gets the present box list.
    /// </summary>
    /// <returns>The present box list.</returns>
    public List<TUserPresentBoxVEntity> getPresentBoxList(string iRecipeFlg)
    {
        List<TUserPresentBoxVEntity> aPresentBoxListAll = getPresent();

        if (aPresentBoxListAll != null)
        {
            // Example: if the stored gifts have IDs 7, 3 and 5, all flagged "0", asking for "0"
            // returns them in the order 3, 5, 7. If no list is stored, the result is null rather
            // than an empty list.
            return aPresentBoxListAll.Where(arg => arg.receipt_flg == iRecipeFlg).OrderBy(arg => arg.present_box_id).ToList();
        }

        return null;
    }

    public int getPresentNum()
    {
        TUserPresentBoxVEntity.load();
        // Counts every stored gift, claimed or not.
        return TUserPresentBoxVEntity.s_DataList == null ? 0 : TUserPresentBoxVEntity.s_DataList.Count;
    }


}
