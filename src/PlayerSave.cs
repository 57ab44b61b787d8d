using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// The player's key/value store, shaped like BaseSaveSystem.BaseSave. Writes are buffered in
/// memory; a set with saveNow, or Save, writes the file savePlayer.dat in the persistent-data
/// folder. A get with loadFile reads the file first when nothing unsaved is pending. A missing
/// key reads 0, 0f, "" or an empty list. PlayerSaveCloud copies the file to and from the server.
/// </summary>
public static class PlayerSave
{
	[Serializable]
	public class DataPlayer
	{
		public Dictionary<string, int> _int = new Dictionary<string, int>();
		public Dictionary<string, float> _float = new Dictionary<string, float>();
		public Dictionary<string, string> _string = new Dictionary<string, string>();
		public Dictionary<string, List<float>> _arrayFloat = new Dictionary<string, List<float>>();
	}

	static DataPlayer data = new DataPlayer();
	static bool changed;

	/// <summary>
	/// Counts the times the store was replaced by a load or a delete, so that copies kept
	/// elsewhere (EncriptValue) know to read it again.
	/// </summary>
	public static int generation;

	public static string saveFile
	{
		get { return Application.persistentDataPath + "/savePlayer.dat"; }
	}

	#region File

	public static void Save(bool saveNow = false)
	{
		using (Stream Out = File.Open(saveFile, FileMode.Create))
		{
			new BinaryFormatter().Serialize(Out, data);
		}
		changed = false;
	}

	public static void Load()
	{
		changed = false;
		generation++;
		if (!File.Exists(saveFile))
		{
			data = new DataPlayer();
			return;
		}
		using (Stream In = File.Open(saveFile, FileMode.Open))
		{
			data = (DataPlayer)new BinaryFormatter { Binder = new BaseSaveSystem.Class.BaseSaveFile.SaveBinder() }.Deserialize(In);
		}
	}

	static void Read(bool loadFile)
	{
		if (loadFile && !changed)
		{
			Load();
		}
	}

	static void Write(bool saveNow)
	{
		changed = true;
		if (saveNow)
		{
			Save(true);
		}
	}

	public static void AllDelete()
	{
		data = new DataPlayer();
		changed = false;
		generation++;
		if (File.Exists(saveFile))
		{
			File.Delete(saveFile);
		}
	}

	#endregion

	#region Values

	public static void SetInt(string key, int value, bool saveNow = false)
	{
		data._int[key] = value;
		Write(saveNow);
	}

	public static int GetInt(string key, bool loadFile = false)
	{
		Read(loadFile);
		int value;
		return data._int.TryGetValue(key, out value) ? value : 0;
	}

	public static void SetFloat(string key, float value, bool saveNow = false)
	{
		data._float[key] = value;
		Write(saveNow);
	}

	public static float GetFloat(string key, bool loadFile = false)
	{
		Read(loadFile);
		float value;
		return data._float.TryGetValue(key, out value) ? value : 0f;
	}

	public static void SetString(string key, string value, bool saveNow = false)
	{
		data._string[key] = value ?? string.Empty;
		Write(saveNow);
	}

	public static string GetString(string key, bool loadFile = false)
	{
		Read(loadFile);
		string value;
		return data._string.TryGetValue(key, out value) ? value : string.Empty;
	}

	#endregion

	#region Position

	/// <summary>
	/// A position is kept as the floats key + "x", "y" and "z", as BaseSave does.
	/// </summary>
	public static void SetPosition(string key, Vector3 pos)
	{
		SetFloat(key + "x", pos.x);
		SetFloat(key + "y", pos.y);
		SetFloat(key + "z", pos.z);
	}

	public static Vector3 GetPosition(string key)
	{
		return new Vector3(GetFloat(key + "x"), GetFloat(key + "y"), GetFloat(key + "z"));
	}

	#endregion

	#region Array Float

	public static void SetArrayFloat(string key, List<float> array)
	{
		data._arrayFloat[key] = new List<float>(array);
		Write(false);
	}

	/// <summary>
	/// Returns a copy, so a caller changes the stored list only through SetArrayFloat.
	/// </summary>
	public static List<float> GetArrayFloat(string key)
	{
		List<float> value;
		return data._arrayFloat.TryGetValue(key, out value) ? new List<float>(value) : new List<float>();
	}

	public static void RemoveArrayFloat(string key)
	{
		if (data._arrayFloat.Remove(key))
		{
			Write(false);
		}
	}

	#endregion
}
