/*
 * Opens scenes. changeScene lets each interrupt handler rewrite the requested index, tells the
 * listeners a change started (with the scene being left), terminates and destroys that scene,
 * instantiates the new scene's prefab, tells the listeners it exists, runs its initialization and
 * then tells them the change finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppSceneManager : BR.SingletonMonoBehaviour<AppSceneManager>
{
	/// <summary>
	/// Stays -1 until the first change reaches instantiation. It is set before the new scene's
	/// initializeAsync runs, so instantiated listeners already see the new index.
	/// </summary>
	private int m_CurrentScene = -1;
	/// <summary>
	/// Null before the first change, so the first started notification passes null.
	/// </summary>
	private SceneBase m_CurrentSceneBase;
	private Action<SceneBase> m_OnChangeSceneStarted;
	private Action<SceneBase> m_OnSceneInstantiated;
	private Action<SceneBase> m_OnChangeSceneFinished;
	/// <summary>
	/// Interrupts run in the order they were added, and each one receives the previous one's
	/// result. For example, handlers mapping 3 to 4 and then 4 to 6 make a request for 3 open 6.
	/// </summary>
	private List<Func<int, int>> m_InterruptChangeScene = new List<Func<int, int>>();

	public int getCurrentScene()
	{
		return m_CurrentScene;
	}

	public SceneBase getCurrentSceneBase()
	{
		return m_CurrentSceneBase;
	}

	public void changeScene(int iSceneIndex)
	{
		// Returns at once; the change completes over later frames inside the coroutine.
		StartCoroutine(changeSceneAsync(iSceneIndex));
	}

	private IEnumerator changeSceneAsync(int iSceneIndex)
	{
		// Iterates over a copy, so a handler may add or remove interrupts while the chain runs.
		foreach (var interrupt in m_InterruptChangeScene.ToArray())
		{
			iSceneIndex = interrupt(iSceneIndex);
		}
		if (m_OnChangeSceneStarted != null) m_OnChangeSceneStarted(m_CurrentSceneBase);

		if (m_CurrentSceneBase != null)
		{
			// The old scene finishes its terminate steps before its object is destroyed.
			yield return m_CurrentSceneBase.terminateAsync();
			Destroy(m_CurrentSceneBase.gameObject);
		}

		// The index is a position in BuildScenes' order; for example, 4 loads the prefab at
		// "Scenes/Sc06Home".
		BuildScene tBuildScene = BuildScenes.instance.getBuildScene(iSceneIndex);
		GameObject tScene = Instantiate(Resources.Load<GameObject>(tBuildScene._resourcePath));
		m_CurrentScene = iSceneIndex;
		m_CurrentSceneBase = tScene.GetComponent<SceneBase>();
		if (m_OnSceneInstantiated != null) m_OnSceneInstantiated(m_CurrentSceneBase);

		yield return m_CurrentSceneBase.initializeAsync();
		if (m_OnChangeSceneFinished != null) m_OnChangeSceneFinished(m_CurrentSceneBase);
	}

	public void addOnChangeSceneStarted(Action<SceneBase> iAction) { m_OnChangeSceneStarted += iAction; }
	public void removeOnChangeSceneStarted(Action<SceneBase> iAction) { m_OnChangeSceneStarted -= iAction; }
	public void addOnSceneInstantiated(Action<SceneBase> iAction) { m_OnSceneInstantiated += iAction; }
	public void removeOnSceneInstantiated(Action<SceneBase> iAction) { m_OnSceneInstantiated -= iAction; }
	public void addOnChangeSceneFinished(Action<SceneBase> iAction) { m_OnChangeSceneFinished += iAction; }
	public void removeOnChangeSceneFinished(Action<SceneBase> iAction) { m_OnChangeSceneFinished -= iAction; }
	public void addInterruptChangeScene(Func<int, int> iInterrupt) { m_InterruptChangeScene.Add(iInterrupt); }
	public void removeInterruptChangeScene(Func<int, int> iInterrupt) { m_InterruptChangeScene.Remove(iInterrupt); }
}
