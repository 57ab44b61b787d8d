// The frame of every test: a fresh game (the static state of the game and the stand-in engine
// reset as at a new start), a fresh persistent-data folder, a fresh game-server stand-in on a
// free loopback port, and the host's scene table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected GameServer.Server server;
	protected string data;
	protected List<string> log = new List<string>();

	protected GameTest()
	{
		data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Folder(data);
		server = new GameServer.Server();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("GAME_ACCOUNT", null);
		Restart();
	}

	/// <summary>A new start of the game on the same device: the game's and the engine's state is
	/// reset, the persistent-data folder and the server stand-in stay.</summary>
	protected void Restart()
	{
		foreach (Assembly a in new[] { typeof(UnityEngine.Object).Assembly, typeof(LoadGame).Assembly, typeof(ZPlayerPrefs).Assembly })
			Reset(a);
		Engine.Output = (text, type) => { lock (log) log.Add(text); };
		Scenes.Use();
		// The game's dice roll the same way in every run.
		UnityEngine.Random.InitState(1);
	}

	/// <summary>Sets every static field of the assembly back to its start value.</summary>
	static void Reset(Assembly assembly)
	{
		foreach (Type t in assembly.GetTypes())
		{
			if (t.ContainsGenericParameters) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			// The runtime runs a type initializer once; a call of its own runs it again.
			DynamicMethod again = new DynamicMethod("Reset", null, Type.EmptyTypes, t.Module, true);
			ILGenerator il = again.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			((Action)again.CreateDelegate(typeof(Action)))();
		}
	}

	/// <summary>Runs frames until the condition holds, or fails after the game-time limit.</summary>
	protected void Until(Func<bool> condition, float seconds = 120f, string what = "condition")
	{
		Assert.True(Engine.RunUntil(condition, seconds), what + " not reached; log tail:\n" + string.Join("\n", log.GetRange(Math.Max(0, log.Count - 30), Math.Min(30, log.Count))));
	}

	/// <summary>Starts the game as Unity does: the first scene, "load", built by the host's table.</summary>
	protected void Boot()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("load");
		Engine.Frame();
	}

	protected T Find<T>() where T : Component { return Engine.Find<T>(); }

	/// <summary>The persistent-data folder of the device the next start runs on.</summary>
	protected static void Folder(string folder)
	{
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
	}

	/// <summary>A returning player: the server's record of this id (which the caller may fill in) and
	/// a save past the first tutorial, in scene 1, at this stage of the menu tutorial (8: done), with
	/// what the caller adds.</summary>
	protected void ReturningPlayer(string id = "1000", int tutorialMenu = 0, Action<GameServer.Player> onServer = null, Action save = null)
	{
		lock (server.State)
		{
			GameServer.Player player = server.State.Player(id);
			onServer?.Invoke(player);
		}
		PlayerSave.SetString("PlayerID", id);
		PlayerSave.SetInt("PrivacyPolicy", 1);
		PlayerSave.SetInt("PanelBeta", 1);
		PlayerSave.SetString("AplicationVersion", Application.version);
		PlayerSave.SetInt("Tutorial", 1);
		PlayerSave.SetInt("SceneGamePlayer", 1);
		PlayerSave.SetInt("TutorialMenu", tutorialMenu);
		save?.Invoke();
		PlayerSave.Save();
	}

	/// <summary>The returning player (by default done with the menu tutorial) starts up to the main
	/// scene's menu.</summary>
	protected void Menu(Action<GameServer.Player> onServer = null, Action save = null, string id = "1000", int tutorialMenu = 8, float settle = 3)
	{
		ReturningPlayer(id, tutorialMenu, onServer, save);
		Boot();
		InMenu(settle);
	}

	/// <summary>The same device starts once more, up to the menu.</summary>
	protected void MenuAgain()
	{
		Restart();
		PlayerSave.Load();
		Boot();
		InMenu();
	}

	/// <summary>Waits until the main scene has loaded in Menu mode (the save, the all-data reply and
	/// the base upload read), then lets it run for the seconds given.</summary>
	protected void InMenu(float settle = 3)
	{
		Until(() => Engine.ActiveScene == "Scene_1" && ControlGame.instance != null && !ControlGame.instance.waitLoadSave && NetworkAsync.Profile.ProfilePlayer.allData != null && PlayerSave.GetInt("LoadBaseStart") == 1, 120, "menu entered");
		Engine.Run(settle);
	}

	/// <summary>How many requests the server stand-in received on paths that start so.</summary>
	protected int Requests(string path)
	{
		lock (server.State) return server.State.Received.Count(r => r.Path.StartsWith(path));
	}

	protected GameServer.Request Last(string path)
	{
		lock (server.State) return server.State.Received.Last(r => r.Path == path);
	}

	/// <summary>A serialized field of an object.</summary>
	protected static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	/// <summary>The OK button of the message panel.</summary>
	protected static void Ok()
	{
		PanelOk.Panel().transform.Find("ButtonYes").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
	}

	/// <summary>The text of a button's label.</summary>
	protected static string Label(GameObject button) { return button.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text; }

	public void Dispose()
	{
		string keep = Environment.GetEnvironmentVariable("GAME_TEST_LOG");
		if (!string.IsNullOrEmpty(keep)) File.WriteAllLines(keep, log);
		server.Dispose();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
