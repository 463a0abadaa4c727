/*
 * One button in the area list: it loads its ingredient picture from an asset bundle and exposes
 * the transform under which REISDetailCtrl places the text rows for that ingredient.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class REISButtonCtrl : MonoBehaviour {

    //-------------------------------------------------------------------------
	// Constants
	//-------------------------------------------------------------------------
	//-------------------------------------------------------------------------
	// Unity Functions
	//-------------------------------------------------------------------------

    //個材料取得
    IEnumerator setSprite(string spriteName)
    {
        // The ingredient code gets "_S" appended before loading from the ingredients folder;
        // whatever the load returns, including null, is assigned and then fitted.
        string iSpriteName = spriteName + "_S";
        var request = AssetBundles.AssetBundleManager.LoadAssetAsync<Sprite>(
            System.IO.Path.Combine(ResourcePath.commonTexture._ingredientsRoot, iSpriteName));

        yield return request;
        var asset = request.GetAsset<Sprite>();

        yield return asset;
        m_REISImage.sprite = asset;

        RectTransform rect = m_REISImage.rectTransform;
        ImageSizeFitter.Fit(m_REISImage, rect.sizeDelta.x, rect.sizeDelta.y);
    }

	//-------------------------------------------------------------------------
	// Public Functions
	//-------------------------------------------------------------------------
    //画像
    public void setREISImg(string iRecipeCD)
    {
        // The load runs as a coroutine on this object, so this returns before the sprite arrives.
        StartCoroutine(setSprite(iRecipeCD));
    }

    //ボタンの親取得
    public Transform setREISView()
    {
        // Only returns the serialized transform; REISDetailCtrl parents each text row to it.
        return m_REISParent;
    }
	//-------------------------------------------------------------------------
	// Private Functions
	//-------------------------------------------------------------------------
    //-------------------------------------------------------------------------
    // Variables
    //-------------------------------------------------------------------------    
    [SerializeField]
    private Image m_REISImage = null;
    [SerializeField]
    private Transform m_REISParent;

}
