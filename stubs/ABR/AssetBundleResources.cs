// Replacement, written for this project, of the small asset-bundle downloader the game calls
// (ABR.AssetBundleResources): it asks the check URL which bundles exist and in which version,
// and fetches the new or missing ones into persistentDataPath/AssetData/<name>.is.
using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;

namespace ABR
{
	public static class AssetBundleResources
	{
		public static bool isDone = true;

		public static void Download(string checkUrl, string baseUrl, string[] names)
		{
			isDone = false;
			GameObject go = new GameObject("AssetBundleResources");
			Object.DontDestroyOnLoad(go);
			Downloader d = go.AddComponent<Downloader>();
			d.StartCoroutine(d.Run(checkUrl, baseUrl, names));
		}

		class Downloader : MonoBehaviour
		{
			public IEnumerator Run(string checkUrl, string baseUrl, string[] names)
			{
				string folder = Application.persistentDataPath + "/AssetData/";
				Directory.CreateDirectory(folder);
				WWWForm form = new WWWForm();
				form.AddField("names", string.Join(",", names));
				WWW check = new WWW(checkUrl, form);
				yield return check;
				if (check.error != null)
				{
					Debug.Log("Asset bundles: check failed: " + check.error);
				}
				else
				{
					JsonData versions = JsonMapper.ToObject(check.text);
					foreach (string name in names)
					{
						if (!((IDictionary)versions).Contains(name)) continue;
						string version = versions[name].ToString();
						string file = folder + name + ".is";
						if (File.Exists(file) && PlayerPrefs.GetString("AssetBundle_" + name) == version) continue;
						WWW get = new WWW(baseUrl + name);
						yield return get;
						if (get.error != null)
						{
							Debug.Log("Asset bundles: " + name + ": " + get.error);
							continue;
						}
						File.WriteAllBytes(file, get.bytes);
						PlayerPrefs.SetString("AssetBundle_" + name, version);
					}
					PlayerPrefs.Save();
				}
				isDone = true;
				Destroy(gameObject);
			}
		}
	}
}
