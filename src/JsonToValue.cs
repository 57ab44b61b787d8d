using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Safe lookups on LitJson objects, which throw on a missing key: error markers such as
/// "false", "bad_hash" or "error", absent or null entries, and the keys of an object in order.
/// </summary>
public static class JsonToValue
{
	/// <summary>
	/// True when jd is an object that has the key.
	/// </summary>
	public static bool Key(JsonData jd, string key)
	{
		return jd != null && jd.IsObject && ((IDictionary)jd).Contains(key);
	}

	public static bool JsonDataContainsKey(JsonData jd, string key)
	{
		return Key(jd, key);
	}

	/// <summary>
	/// True when the key is absent or holds null.
	/// </summary>
	public static bool JsonNull(JsonData jd, string key)
	{
		return !Key(jd, key) || jd[key] == null;
	}

	public static IList<string> KeyInList(JsonData jd)
	{
		return new List<string>(jd.Keys);
	}

	/// <summary>
	/// True for an empty reply or the text "null".
	/// </summary>
	public static bool Null(string text)
	{
		return text == null || text.Trim() == string.Empty || text.Trim() == "null";
	}
}
