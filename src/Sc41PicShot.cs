/*
 * Photo scene that hides its return button in Awake and shows it again three seconds after Start,
 * so the user can go back to decoration only after that delay.
 */
#region Usings
using UnityEngine;
using System.Collections;
#endregion

/// <summary>
/// Sc41_写真シーンクラス
/// </summary>
public class Sc41PicShot : SceneBase {

    [SerializeField]private GameObject _button;

    /// <summary>
    /// Awake ()
    /// </summary>
    protected override void Awake ()
    {
        base.Awake ();

        // GameObject.Find matches only active objects by exact name, so the button must be active
        // in the loaded scene when Awake runs.
        _button = GameObject.Find("BtnToDecoration");
        _button.SetActive(false);

    }
    protected override void Start()
    {
        base.Start();
        // The coroutine is started by its method name, so this string must match NextToDecoration
        // exactly.
        StartCoroutine("NextToDecoration");
    }

    protected override IEnumerator onInitialize ()
    {
        return base.onInitialize ();
    }

    protected override IEnumerator onTerminate ()
    {
        return base.onTerminate ();
    }

    private IEnumerator NextToDecoration ()
    {
        yield return new WaitForSeconds(3.0f);
        _button.SetActive(true);
    }

    /// <summary>
    /// Sc40Decorationシーンへ遷移
    /// </summary>
    public void onClickBtnToDecoration ()
    {
        AppSceneManager.GetInstance().changeScene (BuildScenes.instance.getBuildScene ("Sc40Decoration")._index);
    }

}
