// The frame of every test: a fresh game (the static state of the game and the stand-in engine
// reset as at a new start), a fresh persistent-data folder, a fresh game-server stand-in on a
// free loopback port, and the host's scene table.
using System;
using System.Collections.Generic;
using System.IO;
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
		Directory.CreateDirectory(data);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", data);
		server = new GameServer.Server();
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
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

	public void Dispose()
	{
		string keep = Environment.GetEnvironmentVariable("GAME_TEST_LOG");
		if (!string.IsNullOrEmpty(keep)) File.WriteAllLines(keep, log);
		server.Dispose();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}
}
