using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BaseSaveSystem.Class;
using UnityEngine;

/// <summary>
/// The server copy of the base save. It is the same BinaryFormatter blob of BaseSaveFile.DataPlayer
/// as saveBase.dat: sent to setBaseNew.php, read back from getBaseNew.php into
/// ProfileBase.cloudData, and loaded by BaseSaveControl.Load(byte[]) and LoadAsync.
/// </summary>
public static class BaseSaveCloud
{
	/// <summary>
	/// Sends the base as BaseSave.Save has just left it, with the object counts of
	/// ControlGame.AboutBase that the enemy list shows. The request runs on cg. Once the server
	/// holds the base, LoadBaseStart 1 makes later starts and the editor's discard load it from there,
	/// and the editor's save ends.
	/// </summary>
	public static void SaveCloud(string playerId, ControlGame cg)
	{
		if (playerId == string.Empty)
		{
			return;
		}
		using (MemoryStream Out = new MemoryStream())
		{
			new BinaryFormatter().Serialize(Out, BaseSaveFile.dataPlayer);
			cg.StartCoroutine(Send(playerId, Out.ToArray(), cg.AboutBase()));
		}
	}

	static IEnumerator Send(string playerId, byte[] data, string aboutBase)
	{
		WWWForm form = new WWWForm();
		form.AddField("idPlayer", playerId);
		form.AddField("data", Convert.ToBase64String(data));
		form.AddField("AboutBase", aboutBase);

		WWW hs_post = new WWW(ServerData.hosts[ServerData.valueHost] + "/Replica/Saves/setBaseNew.php?", form);
		yield return hs_post;

		// The base editor waits behind its loading panel for this answer: it closes on success and
		// stays open with the edits on an error.
		bool editor = ControlGame._typeGame == ControlGame.TypeGame.ChangeBase && PositionObject.instance != null;
		if (hs_post.error != null || hs_post.text != "true")
		{
			Debug.Log("There was an error saving the base to the server: " + (hs_post.error ?? hs_post.text));
			if (editor)
			{
				PositionObject.instance.ServerSaveError();
			}
			yield break;
		}
		PlayerSave.SetInt("LoadBaseStart", 1, true);
		if (editor)
		{
			PositionObject.instance.LoadAnsewerServer(false);
		}
	}

	/// <summary>
	/// Reads a downloaded blob into BaseSaveFile.dataPlayer; the caller then runs LoadData. A blob
	/// that is empty or not a base save throws.
	/// </summary>
	public static void ReadByte(byte[] data)
	{
		using (MemoryStream In = new MemoryStream(data))
		{
			BaseSaveFile.dataPlayer = (BaseSaveFile.DataPlayer)new BinaryFormatter { Binder = new BaseSaveFile.SaveBinder() }.Deserialize(In);
		}
	}
}
