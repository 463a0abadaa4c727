using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh install for each test: empty player data, a new engine, the game-server stand-in.</summary>
public static class TestHost
{
	static string s_Server;

	public static void freshInstall()
	{
		// The running app ends first, so what it saves on the way out stays with its own install.
		Player.quit();
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));
		restart();
	}

	/// <summary>The app closed and opened again on the same install.</summary>
	public static void restart()
	{
		if (s_Server == null)
		{
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", Path.Combine(Path.GetTempPath(), "game-test-server-" + Guid.NewGuid().ToString("N")));
			s_Server = GameServer.start();
		}
		Environment.SetEnvironmentVariable("GAME_SERVER", s_Server);
		Player.quit();
		PlayerPrefs.Reload();
		// A new process starts with no entity lists in memory.
		foreach (Type t in typeof(Player).Assembly.GetTypes())
			if (t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(BaseVEntity<>))
				typeof(EntityBase<>).MakeGenericType(t).GetField("s_DataList").SetValue(null, null);
		Player.boot();
		Player.settle();
	}

	/// <summary>The folder of the install now running, to come back to it with reopen.</summary>
	public static string install()
	{
		return Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
	}

	/// <summary>The app opened again on an earlier install (a folder install gave), on the same server.</summary>
	public static void reopen(string iInstall)
	{
		Player.quit();
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", iInstall);
		restart();
	}

	/// <summary>On the title of a fresh install: register, load and play the first-play tutorial through to its end, at home.</summary>
	public static void home(string iName)
	{
		register(iName);
		Player.command("tap _btnOK");
		playTutorial();
	}

	/// <summary>What the player does after a tutorial page's OK until the next page shows: the stage (a jump over its pot) and its result, a dish, an avatar.</summary>
	static readonly Dictionary<string, string[]> s_TutorialSteps = new Dictionary<string, string[]>
	{
		{ "TT171", new[] { "frames 10", "tap m_BtnJump", "frames 60", "tap _btnOK", "tap _btnOK", "tap _btnOK", "tap m_BtnToSelectStage" } },
		{ "TT208", new[] { "tap m_Button Rolled omelette", "tap _btnChef0" } },
		{ "TT211", new[] { "tap m_Button Omelette" } },
	};

	/// <summary>Plays the first-play tutorial on from the page shown to its end (or up to the page of iUntil); gives each page passed as "scene: text".</summary>
	public static List<string> playTutorial(string iUntil = null)
	{
		var pages = new List<string>();
		string[] steps;
		while (SceneCtrl.GetInstance()._tutorial.isActive())
		{
			string code = SceneCtrl.GetInstance()._currentTutorialCd, shown = Player.show();
			pages.Add(sceneName() + ": " + shown.Substring(shown.LastIndexOf("_message: ") + 10).Split('\n')[0].Trim());
			if (code == iUntil) break;
			Player.command("tap _btnOK");
			if (s_TutorialSteps.TryGetValue(code, out steps)) foreach (string step in steps) Player.command(step);
		}
		return pages;
	}

	/// <summary>Runs the steps with every reply of the server carrying the return code, then lets it answer as usual again.</summary>
	public static void serverAnswering(int iReturnCd, Action iSteps)
	{
		GameServer.forceReturnCd = iReturnCd;
		try
		{
			iSteps();
		}
		finally
		{
			GameServer.forceReturnCd = null;
		}
	}

	public static string sceneName()
	{
		return AppSceneManager.GetInstance().getCurrentSceneBase().GetType().Name;
	}

	/// <summary>On the title of a fresh install: accept the terms, start and type a name.</summary>
	public static void register(string iName)
	{
		Player.command("tap _btnAccept");
		Player.command("tap onClickBtnToLoading");
		Player.command("type _textInput " + iName);
		Player.command("tap _btnOK");
	}
}
