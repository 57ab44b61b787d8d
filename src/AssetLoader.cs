using System.Collections;
using UnityEngine;

public class AssetLoader : MonoBehaviour
{
    // Put the files YourAssetBundleFile inside Assets/StreamingAssets folder on Editor.
    // Then builds your project to see it is working, including platforms Android/iOS, etc.
    // Asynchronously load the bundled file from StreamingAssets.
    IEnumerator  LoadBundle ()
	 {
		  string path = Application.streamingAssetsPath + "/YourAssetBundleName.unity3d";
		  WWW test = new WWW (path.Contains ("://") ? path : "file://" + path);
		  yield return test;
		  Debug.Log (test + " WWW Test");
		  AssetBundle bundle = test.assetBundle;
		  Debug.Log (bundle + " BUNDLE");
		  AssetBundleRequest request = bundle.LoadAssetAsync ("your_game_object", typeof(GameObject));
		  
		  yield return request;
		  
		  GameObject obj = request.asset as GameObject;
		  // Unload(false) keeps already loaded assets alive while freeing the bundle data.
		  bundle.Unload (false);    
		  test.Dispose ();
	 }

    private void Awake()
    {
        StartCoroutine(LoadBundle());
    }
}
