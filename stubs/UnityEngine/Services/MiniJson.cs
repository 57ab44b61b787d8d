// Stand-in of Unity IAP's UnityEngine.Purchasing.MiniJson: decodes JSON into
// Dictionary<string, object>, List<object>, string, long, double, bool or null; null when the
// text is not JSON.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public static class MiniJson
	{
		public static object JsonDecode(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Value(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) obj[p.Name] = Value(p.Value);
					return obj;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Value(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
