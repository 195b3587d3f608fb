// Stand-in for Unity's SceneManager: loading a scene makes it the active one, destroys every
// object not kept by DontDestroyOnLoad and raises sceneLoaded, where a host builds its content;
// the scene's objects get Awake and OnEnable once it is built.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}

	public static class SceneManager
	{
		internal static Scene active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return active;
		}

		/// <summary>As in Unity, a load asked for during a frame (or during another load) happens at the end of the frame.</summary>
		public static void LoadScene(string sceneName)
		{
			if (Engine.inFrame || Engine.loading)
			{
				Engine.pendingScene = sceneName;
				return;
			}
			foreach (var go in Engine.objects.ToArray())
				if (go.transform.parent == null && !go.keptOnLoad && !go.IsPrefab && !go.destroyed)
					go.DestroyNow();
			Engine.loading = true;
			active = new Scene(sceneName);
			try
			{
				sceneLoaded?.Invoke(active, LoadSceneMode.Single);
			}
			finally
			{
				Engine.loading = false;
			}
			foreach (var go in Engine.objects.ToArray())
				if (go.transform.parent == null)
					Engine.Refresh(go);
		}
	}
}
