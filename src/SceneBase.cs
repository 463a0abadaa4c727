/*
 * Base of every scene controller. AppSceneManager instantiates a scene's prefab, runs its
 * onInitialize coroutine before the change finishes and its onTerminate coroutine before the scene
 * is destroyed. The inspector values tell SceneCtrl whether the scene shows the footer banner and
 * a scene label on the back button, and which scene back returns to ("Default": the history).
 * getState tells whether the scene is still initializing, active or terminating.
 */
using System.Collections;
using UnityEngine;

public enum SceneState
{
	Initializing,
	Active,
	Terminating
}

public class SceneBase : MonoBehaviour
{
	private SceneState m_State = SceneState.Initializing;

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

	/// <summary>Initializing until onInitialize ends, Active until onTerminate begins.</summary>
	public SceneState getState()
	{
		return m_State;
	}

	public IEnumerator initializeAsync()
	{
		yield return onInitialize();
		m_State = SceneState.Active;
	}

	public IEnumerator terminateAsync()
	{
		m_State = SceneState.Terminating;
		yield return onTerminate();
	}
}
