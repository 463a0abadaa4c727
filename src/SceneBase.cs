/*
 * Base of every scene controller. AppSceneManager instantiates a scene's prefab, runs its
 * onInitialize coroutine before the change finishes and its onTerminate coroutine before the scene
 * is destroyed. The inspector values tell SceneCtrl whether the scene shows the footer banner and
 * a scene label on the back button, and which scene back returns to ("Default": the history).
 */
using System.Collections;
using UnityEngine;

public class SceneBase : MonoBehaviour
{
	public bool _useFooter = true;
	public bool _useSceneLabel = true;
	public LocalizedString _localizedSceneLabel = new LocalizedString();
	public string _backScene = "Default";

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
	}

	/// <summary>
	/// 表示し始めだけで呼ばれる初期化処理. The base starts the scene's BGM.
	/// </summary>
	protected virtual IEnumerator onInitialize()
	{
		playBGM();
		yield break;
	}

	/// <summary>
	/// 終了し始めだけで呼ばれる後始末処理.
	/// </summary>
	protected virtual IEnumerator onTerminate()
	{
		yield break;
	}

	/// <summary>
	/// Scenes with their own music override this; the others keep what is playing.
	/// </summary>
	protected virtual void playBGM()
	{
	}

	public IEnumerator initializeAsync()
	{
		return onInitialize();
	}

	public IEnumerator terminateAsync()
	{
		return onTerminate();
	}
}
