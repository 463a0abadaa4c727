/*
 * Looks up asset records in the resource master list. The constructor loads that list, and both
 * lookups then read MResourceVEntity.s_DataList.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Resource data control.
/// </summary>
public class ResourceDataCtrl : DataCtrl
{

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ResourceDataCtrl()
    {
        MResourceVEntity.load();
    }


    /// <summary>
    /// Gets the resource data.
    /// </summary>
    /// <returns>The resource data.</returns>
    /// <param name="iAssetBundleName">I asset bundle name.</param>
    /// <param name="iAssetName">I asset name.</param>
    public MResourceVEntity getResourceData(string iAssetBundleName, string iAssetName)
    {
        // Both the asset name and the bundle path must match. The first match is returned, or null
        // when nothing matches.
        return MResourceVEntity.s_DataList.Where(arg => arg.res_nm == iAssetName && arg.res_path == iAssetBundleName).FirstOrDefault();
    }

    /// <summary>
    /// Gets the asset bundle name.
    /// </summary>
    /// <returns>The asset bundle name.</returns>
    /// <param name="iAssetName">I asset name.</param>
    public string getAssetBundleName(string iAssetName)
    {
        MResourceVEntity aRes = MResourceVEntity.s_DataList.Where(node => node.res_nm == iAssetName).FirstOrDefault();
        if (aRes == null)
        {
            // An unknown name gives an empty string rather than null. If the same name appears in
            // several bundles, the path of the first listed record is returned.
            return string.Empty;
        }

        return aRes.res_path;
    }
}
