// Stand-in of Unity's runtime services: Application (isEditor false, platform Android, the
// persistent-data folder from the GAME_DATA_PATH setting, OpenURL recorded), Time (fixed
// steps from StandIn.Engine), Debug (console output and logMessageReceived), Screen,
// SystemInfo, PlayerPrefs (kept in a file under the persistent-data folder) and Input (what
// StandIn.Device holds).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static List<string> openedUrls = new List<string>();
		public static bool quitRequested;

		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		/// <summary>
		/// version and productName are fixed strings here, whereas Unity reports the values from
		/// the player settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Game"; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
				Directory.CreateDirectory(path);
				return path.TrimEnd('/', '\\');
			}
		}

		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Debug.Log("[engine] OpenURL " + url);
		}

		public static void Quit()
		{
			quitRequested = true;
			Debug.Log("[engine] Application.Quit");
		}

		internal static void RaiseLog(string text, string stack, LogType type) { logMessageReceived?.Invoke(text, stack, type); }
	}

	public static class Time
	{
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledDeltaTime { get { return Engine.Step; } }
		public static float fixedDeltaTime { get { return Engine.Step; } }
		public static float time { get { return Engine.time; } }
		public static float unscaledTime { get { return Engine.unscaledTime; } }
		/// <summary>
		/// This returns the same value as unscaledTime here, unlike Unity, where
		/// realtimeSinceStartup follows the real clock and can change within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return Engine.unscaledTime; } }
		public static int frameCount { get { return Engine.FrameCount; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			Engine.Output?.Invoke(text, type);
			// The stack trace passed to logMessageReceived is always empty in this stub, unlike
			// Unity, which can pass the call stack.
			Application.RaiseLog(text, "", type);
		}

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn"; } }
		public static string deviceName { get { return "stand-in"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		public static int systemMemorySize { get { return 4096; } }
		public static string operatingSystem { get { return "Android OS (stand-in)"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string deviceUniqueIdentifier { get { return "standin-device"; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values)); }

		/// <summary>
		/// Every value is stored as a string, so a key set with SetInt also reads back through
		/// GetString, unlike Unity, which keeps a type per key and returns the default on a
		/// mismatch.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, E = 101, O = 111, P = 112, Q = 113 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude { get; set; }
		public float longitude { get; set; }
	}

	public class LocationService
	{
		LocationServiceStatus state = LocationServiceStatus.Stopped;
		public bool isEnabledByUser { get { return Device.locationEnabled; } }
		public LocationServiceStatus status { get { return state; } }
		public LocationInfo lastData { get { return new LocationInfo(); } }
		/// <summary>
		/// Start goes straight to Running or Failed in this stub, unlike Unity, where the status
		/// passes through Initializing first; lastData is always zero here.
		/// </summary>
		public void Start() { state = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
		public void Stop() { state = LocationServiceStatus.Stopped; }
	}

	public static class Input
	{
		static LocationService locationService = new LocationService();

		static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

		public static LocationService location { get { return locationService; } }
		public static Vector3 mousePosition { get { return Device.mousePosition; } }
		public static Vector2 mouseScrollDelta { get { return Device.mouseScrollDelta; } }
		public static int touchCount { get { return Device.touches.Count; } }
		public static Touch[] touches { get { return Device.touches.ToArray(); } }
		public static Touch GetTouch(int index) { return Device.touches[index]; }
		public static bool GetMouseButton(int button) { return Device.mouseHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return Device.mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return Device.mouseUp[button]; }
		public static bool GetKey(string name) { return Device.keysHeld.Contains(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(string name) { return Device.keysDown.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(string name) { return Device.keysUp.Contains(name.ToLowerInvariant()); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }
		/// <summary>
		/// An axis that is not set up gives 0 here, unlike Unity, which throws; GetAxisRaw returns
		/// the same value as GetAxis, with none of Unity's smoothing.
		/// </summary>
		public static float GetAxis(string name) { return Device.axes.TryGetValue(name, out float v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
	}
}
