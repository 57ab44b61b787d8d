// Stand-in of Resources and AssetBundle: a file under the build output's Resources/ folder
// becomes a TextAsset; anything else is missing art, answered with a blank placeholder prefab
// or a blank asset. A bundle file holds no art: each asset asked for is blank, but a bundle file
// that is a JSON object holds data assets (stats tables): the entry named like the asset gives
// the values of its serialized fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public static class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.Name;
			if (loaded.TryGetValue(key, out Object found) && found) return found;
			Object result = null;
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (Directory.Exists(folder))
				foreach (string f in Directory.GetFiles(folder, file + ".*"))
					if (Path.GetFileNameWithoutExtension(f) == file) { result = new TextAsset(file, File.ReadAllBytes(f)); break; }
			// When no file matches, this stub returns a placeholder prefab or a blank asset,
			// unlike Unity, whose Resources.Load returns null for a missing path.
			if (result == null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)))
				result = Engine.Prefab(file);
			else if (result == null)
				result = Blank.Asset(systemTypeInstance, file);
			if (result != null && !systemTypeInstance.IsInstanceOfType(result)) result = null;
			loaded[key] = result;
			return result;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}

	public class AssetBundle : Object
	{
		static List<AssetBundle> open = new List<AssetBundle>();
		Dictionary<string, Object> assets = new Dictionary<string, Object>();
		string path;
		JsonElement data;

		internal static AssetBundle FromBytes(string name, byte[] bytes)
		{
			AssetBundle bundle = new AssetBundle { name = name };
			try
			{
				JsonElement root = JsonDocument.Parse(bytes).RootElement;
				if (root.ValueKind == JsonValueKind.Object) bundle.data = root;
			}
			catch (JsonException) { }
			return bundle;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest { done = true };
			if (File.Exists(path))
			{
				if (open.Exists(b => b.path == path))
					Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				else
				{
					request.bundle = FromBytes(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
					request.bundle.path = path;
					open.Add(request.bundle);
				}
			}
			else Debug.LogError("Unable to open archive file: " + path);
			return request;
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			string key = name + "|" + type.Name;
			if (!assets.TryGetValue(key, out Object asset) || !asset)
			{
				asset = type == typeof(GameObject) || type == typeof(Object) ? Engine.Prefab(name) : Blank.Asset(type, name);
				if (asset != null && !(asset is GameObject) && data.ValueKind == JsonValueKind.Object && data.TryGetProperty(name, out JsonElement values))
					Blank.Overwrite(asset, values);
				assets[key] = asset;
			}
			return asset;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { done = true, assetValue = LoadAsset(name, type) }; }

		/// <summary>
		/// Only assets already fetched through LoadAsset are returned here, unlike Unity, which
		/// returns every asset in the bundle.
		/// </summary>
		public T[] LoadAllAssets<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in assets.Values)
				if (o is T t) list.Add(t);
			return list.ToArray();
		}

		/// <summary>
		/// The argument is ignored and objects loaded from the bundle stay alive, unlike Unity,
		/// where true destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { open.Remove(this); }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle bundle;
		public AssetBundle assetBundle { get { return bundle; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object assetValue;
		public Object asset { get { return assetValue; } }
	}
}
