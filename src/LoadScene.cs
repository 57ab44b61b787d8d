/*
 * Load unloads the previous scene bundle together with its objects, then opens the bundle named by
 * nameLoad in lowercase. It waits half a second and then starts loading the scene asynchronously
 * under nameLoad.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {
	public static string nameLoad;
	public static AssetBundle bundleScene;
	
	public void Load () {
		StartCoroutine(_load());
	}
	
	IEnumerator _load () {
		if (bundleScene != null) {
			bundleScene.Unload(true);
		}
		AssetBundleCreateRequest bundle = AssetBundle.LoadFromFileAsync(Application.persistentDataPath + "/AssetData/" + nameLoad.ToLower() + ".is");
		yield return bundle;
		bundleScene = bundle.assetBundle;
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadSceneAsync(nameLoad);
	}
}
