/*
 * A scene that adds nothing to its base class except a handler that changes to the Sc30Cocking
 * scene by its build index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Sc73UserItemDetail : SceneBase
{

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator onInitialize()
    {
        return base.onInitialize();
    }

    protected override IEnumerator onTerminate()
    {
        return base.onTerminate();
    }

    public void onClickBtnToCocking()
    {
        AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc30Cocking")._index);
    }
}
