// The stand-in device (not Unity API): the input that the host or a test gives, read by
// UnityEngine.Input. With nothing set, there is no input.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
	public static class Device
	{
		public static HashSet<string> keysHeld = new HashSet<string>();
		public static HashSet<string> keysDown = new HashSet<string>();
		public static HashSet<string> keysUp = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		public static bool[] mouseHeld = new bool[3];
		public static bool[] mouseDown = new bool[3];
		public static bool[] mouseUp = new bool[3];
		public static List<Touch> touches = new List<Touch>();
		public static bool locationEnabled;

		/// <summary>Presses a key for one frame (down this frame, then up).</summary>
		public static void Press(string key)
		{
			key = key.ToLowerInvariant();
			keysDown.Add(key);
			keysHeld.Add(key);
		}

		internal static void EndFrame()
		{
			keysUp.Clear();
			foreach (string k in keysDown) { keysHeld.Remove(k); keysUp.Add(k); }
			keysDown.Clear();
			for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
			mouseScrollDelta = Vector2.zero;
		}
	}
}
