/*
 * Shows the splash scene. While it initialises, it resets the title scene's login state and sound
 * setup, then after three seconds it moves to the notice scene.
 */
using System.Collections;
using System.Collections.Generic;
using BR;
using CriWare;
using UnityEngine;
using UnityEngine.UI;

// シーンスプラッシュ.
public class Sc01Splash : SceneBase {

	private FooterCtrl m_footerCtrl{
		get{
			return SceneCtrl.GetInstance()._sharedUI._footerCtrl;
		}
	}


	#region Public methods
	public Sc01Splash() {
	}
	#endregion



	#region Property methods
	#endregion



	#region Event methods
	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();
	}
	#endregion




	#region Coroutine methods
    /// <summary>
    /// 表示し始めだけで呼ばれる初期化処理.
    /// </summary>
    protected override IEnumerator onInitialize() {

        SceneCtrl.GetInstance()._processingFlag = false;
        yield return base.onInitialize();

		Sc03Title.Instance.resetLogIn();
		
		Sc03Title.Instance.settingSound();

		// The shared UI is switched off and straight back on, so whatever setEnable does on each
		// switch runs once here.
		SceneCtrl.GetInstance()._sharedUI.setEnable(false);

        SceneCtrl.GetInstance()._sharedUI.setEnable(true);
		
		// Started by name, so the coroutine name must stay in step with the method
		// NextToAttention.
		StartCoroutine("NextToAttention");
		yield break;
	}

	/// <summary>
	/// 終了し始めだけで呼ばれる後始末処理.
	/// </summary>
	protected override IEnumerator onTerminate() {
		return base.onTerminate();
	}
	#endregion



	IEnumerator NextToAttention()
	{
		// Three seconds of scaled game time, since WaitForSeconds follows Time.timeScale.
		yield return new WaitForSeconds(3);
		AppSceneManager.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc02Attention")._index);
	}
}
