using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh install for each test: empty player data, a new engine, the game-server stand-in.</summary>
public static class TestHost
{
	static string s_Server;

	public static void freshInstall()
	{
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
		Engine.reset();
		PlayerPrefs.Reload();
		Player.boot();
		Player.settle();
	}
}
