// The start of the game outside Unity. It does the engine's part and no more: it starts the
// game-server stand-in on a free loopback port, points the game's server setting at it, uses
// the persistent-data folder of the setting GAME_DATA_PATH (or --data), keeps the server's state
// in a file between runs (--server, default ./server.json), names the account that the Play
// Games stand-in signs in as (GAME_ACCOUNT or --account; else none), loads the first scene,
// `load` (or the one of --scene), through the stand-in engine and runs frames, doing the
// player's taps given as arguments when they are reached, until the game waits for the player
// or the time limit passes (with --seconds, until it passes). It prints the game's log and,
// at the end, the active scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using StandIn;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = 600f;
		bool timed = false;
		string state = "server.json", scene = "load";
		List<string> taps = new List<string>();
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath(args[++i]));
			else if (args[i] == "--account") Environment.SetEnvironmentVariable("GAME_ACCOUNT", args[++i]);
			else if (args[i] == "--server") state = args[++i];
			else if (args[i] == "--seconds") { seconds = float.Parse(args[++i], CultureInfo.InvariantCulture); timed = true; }
			else if (args[i] == "--scene") scene = args[++i];
			else taps.Add(args[i]);
		}
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH")))
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.GetFullPath("data"));
		using (GameServer.Server server = new GameServer.Server())
		{
			server.State = GameServer.State.Load(state);
			server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			Console.WriteLine("[host] server stand-in at " + server.Url + ", data in " + Environment.GetEnvironmentVariable("GAME_DATA_PATH"));
			Scenes.Use();
			SceneManager.LoadScene(scene);
			try { Taps.Run(taps, seconds, timed); }
			finally
			{
				UnityEngine.PlayerPrefs.Save();
				lock (server.State) server.State.Save(state);
			}
		}
		Console.WriteLine("[host] active scene: " + Engine.ActiveScene + " after " + UnityEngine.Time.unscaledTime.ToString("0", CultureInfo.InvariantCulture) + " s");
		return 0;
	}
}
