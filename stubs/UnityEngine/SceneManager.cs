// Stand-in for the host engine's UnityEngine.SceneManagement: scenes are the builders the start registered with Host, by name.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly int m_handle;

		internal Scene(int handle) { m_handle = handle; }

		public string name { get { return Host.SceneName(m_handle); } }
		public bool isLoaded { get { return Host.SceneName(m_handle) != null; } }
		public bool IsValid() { return isLoaded; }

		public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
		public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
		public override bool Equals(object other) { return other is Scene s && s.m_handle == m_handle; }
		public override int GetHashCode() { return m_handle; }
	}

	public static class SceneManager
	{
		// Fires after the new scene's objects had Awake and OnEnable, before their Start.
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) { sceneLoaded?.Invoke(scene, mode); }
		internal static void ClearEvents() { sceneLoaded = null; }

		public static Scene GetActiveScene() { return new Scene(Host.s_activeScene); }

		// The load happens at the end of the current frame, as on the device.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.QueueSceneLoad(sceneName, mode); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Host.QueueSceneLoad(Host.SceneNameByIndex(sceneBuildIndex), mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Host.QueueSceneLoad(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Host.QueueSceneLoad(Host.SceneNameByIndex(sceneBuildIndex), mode); }
	}
}
