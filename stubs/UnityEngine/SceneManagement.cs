// Stand-in for Unity's scene loading (UnityEngine.SceneManagement): scenes are not files here.
// A load takes effect at the start of the next frame: every object is destroyed and sceneLoaded
// is raised, where the host builds the scene.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static string pending;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			pending = sceneName;
		}

		internal static void LoadPending()
		{
			if (pending == null)
			{
				return;
			}
			Scene scene = new Scene();
			scene.name = pending;
			pending = null;
			EngineHost.DestroyAll();
			if (sceneLoaded != null)
			{
				sceneLoaded(scene, LoadSceneMode.Single);
			}
		}
	}
}
