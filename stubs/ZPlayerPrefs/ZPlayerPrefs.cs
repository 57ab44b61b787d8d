// Stand-in for the ZPlayerPrefs script (encrypted PlayerPrefs), a replacement written for this
// project over UnityEngine.PlayerPrefs: the password and salt that the game passes derive an AES
// key (PBKDF2); each key is stored as its keyed hash and each value as AES-encrypted base64 text.
// A missing key reads 0 or "".
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
	static byte[] key;

	public static void Initialize(string newPassword, string newSalt)
	{
		key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(newPassword), Encoding.UTF8.GetBytes(newSalt), 10000, HashAlgorithmName.SHA256, 32);
	}

	static byte[] Key
	{
		get
		{
			if (key == null) throw new InvalidOperationException("ZPlayerPrefs.Initialize was not called");
			return key;
		}
	}

	static string Name(string name) { return Convert.ToHexString(HMACSHA256.HashData(Key, Encoding.UTF8.GetBytes(name))); }

	public static void SetString(string name, string value)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			byte[] iv = RandomNumberGenerator.GetBytes(16);
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value ?? ""), iv);
			byte[] stored = new byte[16 + cipher.Length];
			iv.CopyTo(stored, 0);
			cipher.CopyTo(stored, 16);
			PlayerPrefs.SetString(Name(name), Convert.ToBase64String(stored));
		}
	}

	public static string GetString(string name)
	{
		string stored = PlayerPrefs.GetString(Name(name), "");
		if (stored.Length == 0) return "";
		byte[] data = Convert.FromBase64String(stored);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Key;
			return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
		}
	}

	public static void SetInt(string name, int value) { SetString(name, value.ToString(CultureInfo.InvariantCulture)); }

	public static int GetInt(string name)
	{
		string text = GetString(name);
		return text.Length == 0 ? 0 : int.Parse(text, CultureInfo.InvariantCulture);
	}

	public static void Save() { PlayerPrefs.Save(); }
}
