using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The server configuration and the choice of host. The master address comes from the setting
/// GAME_SERVER_URL; its host list is read and timed by an ObjPing, whose fastest game host is
/// added to hosts and chosen by valueHost. hosts[0] is the master address itself, used until
/// a ping has chosen. secretKey, the signing suffix, comes from getStart.php.
/// </summary>
public static class ServerData
{
	public static List<string> hosts = new List<string> { masterHost };
	public static int valueHost;
	public static string hostLeaderboard = string.Empty;
	public static string secretKey = string.Empty;
	public static bool localhost;
	public static bool debug;
	public static bool error;
	public static int attempt;

	static Action callback;

	/// <summary>
	/// The master server's address, from the setting GAME_SERVER_URL.
	/// </summary>
	public static string masterHost
	{
		get
		{
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			return string.IsNullOrEmpty(url) ? "http://game-server.invalid" : url.TrimEnd('/');
		}
	}

	/// <summary>
	/// Starts a ping of the hosts; the callback, when given, is kept for the answer, so that a
	/// repeated ping without one still reports to the first caller.
	/// </summary>
	public static void CheckPing(Action callback = null)
	{
		if (callback != null)
		{
			ServerData.callback = callback;
		}
		GameObject obj = new GameObject("Ping");
		UnityEngine.Object.DontDestroyOnLoad(obj);
		obj.AddComponent<ObjPing>().Set(masterHost + "/master/hosts.json", masterHost + "/master/hosts.json");
	}

	/// <summary>
	/// The answer of a ping: the fastest host's address, or "Error".
	/// </summary>
	public static void ReturnValuePing(string value)
	{
		error = value == "Error";
		if (!error)
		{
			hosts.Add(value.TrimEnd('/'));
			valueHost = hosts.Count - 1;
		}
		if (debug)
		{
			Debug.Log("Ping: " + value);
		}
		if (callback != null)
		{
			callback();
		}
	}
}
