// Stand-in for Unity (UnityEngine.SceneManagement): LoadScene unloads the scene objects, builds the new one via UnityHost.SceneBuilder next frame, fires sceneLoaded.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_Name;
		internal int m_BuildIndex;
		public string name { get { return m_Name; } }
		public string path { get { return "Assets/Scenes/" + m_Name + ".unity"; } }
		public int buildIndex { get { return m_BuildIndex; } }
		public bool isLoaded { get { return m_Name != null; } }
		public bool IsValid() { return m_Name != null; }
		public GameObject[] GetRootGameObjects()
		{
			System.Collections.Generic.List<GameObject> r = new System.Collections.Generic.List<GameObject>();
			foreach (Transform t in UnityHost.Roots()) if (!t.m_GameObject.m_Destroyed) r.Add(t.m_GameObject);
			return r.ToArray();
		}
		public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
		public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
		public override bool Equals(object o) { return o is Scene && ((Scene)o).m_Name == m_Name; }
		public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
	}

	public static class SceneManager
	{
		static Scene s_Active = new Scene { m_Name = "FTK_main", m_BuildIndex = 0 };
		static string s_Pending;
		static int s_PendingIndex;

		// Stand-in-only: scene names by build index, and every scene load asked for.
		public static string[] BuildScenes = { "FTK_main" };
		public static readonly System.Collections.Generic.List<string> LoadedScenes = new System.Collections.Generic.List<string>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return BuildScenes.Length; } }
		public static Scene GetActiveScene() { return s_Active; }
		public static Scene GetSceneAt(int index) { return s_Active; }
		public static bool SetActiveScene(Scene scene) { return scene == s_Active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			s_Pending = sceneName;
			s_PendingIndex = Array.IndexOf(BuildScenes, sceneName);
			LoadedScenes.Add(sceneName);
		}
		public static void LoadScene(int sceneBuildIndex) { LoadScene(BuildScenes[sceneBuildIndex], LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { LoadScene(sceneName); return new AsyncOperation(); }

		internal static void DoPendingLoad()
		{
			if (s_Pending == null) return;
			Scene old = s_Active;
			s_Active = new Scene { m_Name = s_Pending, m_BuildIndex = s_PendingIndex };
			s_Pending = null;
			UnityHost.UnloadScene();
			if (sceneUnloaded != null) sceneUnloaded(old);
			Time.LevelLoaded();
			if (UnityHost.SceneBuilder != null)
			{
				try { UnityHost.SceneBuilder(s_Active.name); }
				catch (Exception e) { Debug.LogException(e); }
			}
			if (sceneLoaded != null) sceneLoaded(s_Active, LoadSceneMode.Single);
			if (activeSceneChanged != null) activeSceneChanged(old, s_Active);
		}
		internal static void ResetState()
		{
			s_Active = new Scene { m_Name = BuildScenes.Length > 0 ? BuildScenes[0] : "FTK_main", m_BuildIndex = 0 };
			s_Pending = null;
			LoadedScenes.Clear();
		}
	}
}
