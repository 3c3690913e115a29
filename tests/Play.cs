// Test helper: begins a scene afresh through the host's builders and loop, with its own data folder, and drives it
// with the same typed commands a person uses.
using System;
using System.IO;
using System.Text;
using Host;
using UnityEngine;

public static class Play
{
	public static string dataFolder;

	/// <summary>Begins scene afresh; with keepData the data folder (PlayerPrefs, saved files) of the last run stays.</summary>
	public static void Begin(string scene, bool keepData = false)
	{
		if (!keepData || dataFolder == null)
		{
			dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataFolder);
		}
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataFolder);
		PhotonNetwork.ResetServer();
		PlayFab.PlayFabStandInServer.Clear();
		SteamManager.Initialized = false;
		EngineLoop.Reset();
		Game.Start(scene);
	}

	/// <summary>Runs the typed commands in order and returns what they printed.</summary>
	public static string Do(params string[] commands)
	{
		StringBuilder output = new StringBuilder();
		foreach (string command in commands)
			output.Append(Game.Execute(command));
		return output.ToString();
	}

	public static string Screen()
	{
		return Game.Screen();
	}
}
