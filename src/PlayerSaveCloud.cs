using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The server copy of the player save: the bytes of PlayerSave.saveFile go to setSave.php with the
/// platform id and a UTC time stamp, and come back from getSave.php by player id. Statics cannot
/// run coroutines, so each request runs on an object of its own that outlives scene loads and
/// removes itself when the request is done.
/// </summary>
public static class PlayerSaveCloud
{
	/// <summary>
	/// The save that the last download brought, written out by SaveFile; null after a failed one.
	/// </summary>
	static byte[] cloudData;

	static string Host(string file)
	{
		return ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/" + file + "?";
	}

	public static void SaveCloud(string playerId)
	{
		if (playerId == string.Empty)
		{
			return;
		}
		Request.Run(Upload(playerId));
	}

	/// <summary>
	/// The stamp is stored in the save before it is read, so the server copy carries its own time.
	/// LoadGame restores the server copy at start when its time differs from DateLastSave, which
	/// is true only on a device that holds neither that copy nor a later one.
	/// </summary>
	static IEnumerator Upload(string playerId)
	{
		string last = PlayerSave.GetString("DateLastSave");
		string time = UtcToTime.Timestamp(DateTime.UtcNow).ToString();
		PlayerSave.SetString("DateLastSave", time, true);

		WWWForm form = new WWWForm();
		form.AddField("idPlayer", playerId);
		form.AddField("idPlatform", PlayerSave.GetString("idPlatform"));
		form.AddField("data", Convert.ToBase64String(File.ReadAllBytes(PlayerSave.saveFile)));
		form.AddField("time", time);

		WWW hs_post = new WWW(Host("setSave.php"), form);
		yield return hs_post;

		if (hs_post.error != null || hs_post.text != "true")
		{
			Debug.Log("There was an error saving the player to the server: " + (hs_post.error ?? hs_post.text));
			// The server still has the older copy, so the stamp goes back to its time unless a
			// later save has stamped the file since.
			if (PlayerSave.GetString("DateLastSave") == time)
			{
				PlayerSave.SetString("DateLastSave", last, true);
			}
		}
	}

	static IEnumerator Download(string playerId)
	{
		cloudData = null;
		WWWForm form = new WWWForm();
		form.AddField("id", playerId);

		WWW hs_get = new WWW(Host("getSave.php"), form);
		yield return hs_get;

		if (hs_get.error != null || hs_get.bytes.Length == 0)
		{
			Debug.Log("There was an error getting the player save: " + hs_get.error);
			yield break;
		}
		cloudData = hs_get.bytes;
	}

	/// <summary>
	/// Downloads the save of playerId and hands on to RestoreSave. With auto the restore goes on by
	/// itself; otherwise the player confirms it in PanelOk (RestoreSave.Restore left it waiting).
	/// Either way LoadGame.Start, which stopped for the restore, runs again.
	/// </summary>
	public static void LoadCloud(string playerId, bool auto)
	{
		Request.Run(Load(playerId, auto));
	}

	static IEnumerator Load(string playerId, bool auto)
	{
		yield return Download(playerId);

		RestoreSave restore = RestoreSave.instance;
		if (cloudData == null)
		{
			if (auto)
			{
				restore.OkError();
			}
			else
			{
				PanelOk.Open(LocalizationManager.GetWord("NotConnection"), restore.OkError, null);
			}
		}
		else if (auto)
		{
			restore.OkSaveAuto();
		}
		else
		{
			PanelOk.Open(LocalizationManager.GetWord("LoadGame_0"), restore.OkSave, restore.OkError);
		}
	}

	/// <summary>
	/// Makes the downloaded save the local player save.
	/// </summary>
	public static void SaveFile()
	{
		if (cloudData == null)
		{
			return;
		}
		File.WriteAllBytes(PlayerSave.saveFile, cloudData);
		PlayerSave.Load();
	}

	/// <summary>
	/// MainMenu's RestartGame: the game starts again from this player's server copy, which
	/// replaces the local save before the "load" scene opens the player's base scene.
	/// </summary>
	public static void CloudSaveFile()
	{
		PanelOk.Open(string.Empty, true);
		Request.Run(Restart(PlayerSave.GetString("PlayerID")));
	}

	static IEnumerator Restart(string playerId)
	{
		yield return Download(playerId);

		if (cloudData == null)
		{
			PanelOk.Open(LocalizationManager.GetWord("NotConnection"));
			yield break;
		}
		SaveFile();
		PanelOk.Close();
		ControlGame._typeGame = ControlGame.TypeGame.Menu;
		LoadScene.nameLoad = "Scene_" + PlayerSave.GetInt("SceneGamePlayer");
		SceneManager.LoadSceneAsync("load");
	}

	/// <summary>
	/// Runs one request and removes its object afterwards.
	/// </summary>
	class Request : MonoBehaviour
	{
		public static void Run(IEnumerator routine)
		{
			Request request = new GameObject("PlayerSaveCloud").AddComponent<Request>();
			DontDestroyOnLoad(request.gameObject);
			request.StartCoroutine(request.Finish(routine));
		}

		IEnumerator Finish(IEnumerator routine)
		{
			yield return routine;
			Destroy(gameObject);
		}
	}
}
