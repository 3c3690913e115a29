// Stand-in for Unity's SceneManager and Scene: a scene is what the host's builder (EngineLoop.sceneBuilder)
// makes for a name; loading one unloads every object not kept by DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string sceneName;

		internal Scene(string name)
		{
			sceneName = name;
		}

		public string name
		{
			get { return sceneName; }
		}

		public bool IsValid()
		{
			return sceneName != null;
		}
	}

	public static class SceneManager
	{
		static Scene active;

		public static Scene GetActiveScene()
		{
			return active;
		}

		internal static void SetActiveScene(string name)
		{
			active = new Scene(name);
		}

		// Loads at the end of the running frame, or at once when no frame is running.
		public static void LoadScene(string sceneName)
		{
			Engine.LoadScene(sceneName, null);
		}

		// Loads at the end of a frame once allowSceneActivation is true; the operation is done after the load.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.LoadScene(sceneName, op);
			return op;
		}
	}
}
