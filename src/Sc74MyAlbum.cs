/*
 * A scene that adds nothing to its base class; each lifecycle override only calls the base
 * implementation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Sc74MyAlbum : SceneBase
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
}
