// Stand-in of Unity Analytics (UnityEngine.Analytics.Analytics): nothing is sent; each event is
// recorded in `events` and logged.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static int userBirthYear;

		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			List<string> fields = new List<string>();
			if (eventData != null)
				foreach (KeyValuePair<string, object> p in eventData) fields.Add(p.Key + "=" + p.Value);
			Debug.Log("[analytics] " + customEventName + (fields.Count > 0 ? " {" + string.Join(", ", fields) + "}" : ""));
			// Always Ok in this stub, unlike Unity, whose CustomEvent can also report failures
			// such as analytics being disabled or not initialized.
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserBirthYear(int birthYear)
		{
			userBirthYear = birthYear;
			Debug.Log("[analytics] birth year " + birthYear);
			return AnalyticsResult.Ok;
		}
	}
}
