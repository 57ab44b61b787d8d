using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The protected numbers (Gold, Crypto, Info and the raid totals). In memory each value is kept
/// masked with this run's keyChange, so the plain number is not found there, and read again
/// after PlayerSave loads; it is stored in PlayerSave under "EncriptValue_" + key and saved with it. A missing key reads 0. Ints and
/// doubles share one store, so GetInt reads a double key cut to its whole part.
/// </summary>
public static class EncriptValue
{
	public static string keyChange = string.Empty;

	static Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();
	static string maskKey = string.Empty;
	static int generation = -1;

	static void Check()
	{
		if (maskKey != keyChange || generation != PlayerSave.generation)
		{
			values.Clear();
			maskKey = keyChange;
			generation = PlayerSave.generation;
		}
	}

	static byte[] Mask(byte[] data)
	{
		byte[] key = Encoding.UTF8.GetBytes(keyChange.Length > 0 ? keyChange : "-");
		byte[] result = new byte[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			result[i] = (byte)(data[i] ^ key[i % key.Length]);
		}
		return result;
	}

	public static double GetDouble(string key)
	{
		Check();
		byte[] masked;
		if (!values.TryGetValue(key, out masked))
		{
			string stored = PlayerSave.GetString("EncriptValue_" + key);
			double value = stored == string.Empty ? 0 : double.Parse(stored, CultureInfo.InvariantCulture);
			values[key] = Mask(BitConverter.GetBytes(value));
			return value;
		}
		return BitConverter.ToDouble(Mask(masked), 0);
	}

	public static void SetDouble(string key, double value)
	{
		Check();
		values[key] = Mask(BitConverter.GetBytes(value));
		PlayerSave.SetString("EncriptValue_" + key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	public static void AddDouble(string key, double value)
	{
		SetDouble(key, GetDouble(key) + value);
	}

	public static int GetInt(string key)
	{
		return (int)GetDouble(key);
	}

	public static void SetInt(string key, int value)
	{
		SetDouble(key, value);
	}

	public static void AddInt(string key, int value)
	{
		SetDouble(key, GetInt(key) + value);
	}

	public static void MinusInt(string key, int value)
	{
		SetDouble(key, GetInt(key) - value);
	}
}
