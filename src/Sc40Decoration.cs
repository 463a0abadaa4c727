/*
 * Decoration scene that keeps the base scene lifecycle unchanged and adds one button handler
 * leading to the photo scene.
 */
#region Usings
using UnityEngine;
using System.Collections;
#endregion


/// <summary>
/// Sc40_装飾シーンクラス
/// </summary>
public class Sc40Decoration : SceneBase
{
    /// <summary>
    /// Awake()
    /// </summary>
    protected override void Awake ()
    {
        base.Awake();
    }
    /// <summary>
    /// Start()
    /// </summary>
    protected override void Start ()
    {
        base.Start();
    }
    protected override IEnumerator onInitialize ()
    {
        return base.onInitialize ();
    }
    protected override IEnumerator onTerminate ()
    {
        return base.onTerminate ();
    }

    /// <summary>
    /// Sc41PicShotシーンへ遷移
    /// </summary>
    public void onClickBtnToPicShot ()
    {
        // The target index is looked up by build scene name, so this name must match a registered
        // scene.
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc41PicShot")._index);
    }
}
