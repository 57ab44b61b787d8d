// Stand-in of UnityEngine.SceneManagement: a load unloads what is not kept and asks the host's
// scene table (StandIn.Engine.SceneTable) for the new scene's content at the end of the frame.
using StandIn;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
		public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
	}
}
