// Stands in for the Unity engine's UnityEngine.SceneManagement: no scene is written here, so loading one
// destroys every root object not kept with DontDestroyOnLoad and loads nothing.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
		public string name { get; }
		public int buildIndex { get; }
	}

	public static class SceneManager
	{
		static Scene s_Active = new Scene("", 0);
		static readonly List<(AsyncOperation op, Scene scene, LoadSceneMode mode)> s_Pending = new List<(AsyncOperation, Scene, LoadSceneMode)>();

		public static Scene GetActiveScene() { return s_Active; }

		// The load happens at the end of the current frame.
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(new Scene(sceneName, -1), mode, true); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(new Scene("", sceneBuildIndex), mode, true); }

		// Done at the end of the next frame (held at progress 0.9 while allowSceneActivation is false).
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(new Scene(sceneName, -1), mode, false); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(new Scene("", sceneBuildIndex), mode, false); }

		static AsyncOperation Queue(Scene scene, LoadSceneMode mode, bool now)
		{
			var op = new AsyncOperation { m_StartFrame = now ? -1 : Time.s_FrameCount };
			s_Pending.Add((op, scene, mode));
			return op;
		}

		internal static void EndOfFrame()
		{
			foreach (var p in s_Pending.ToArray())
			{
				if (p.op.m_StartFrame >= Time.s_FrameCount) continue;
				if (!p.op.allowSceneActivation) { p.op.m_Progress = 0.9f; continue; }
				s_Pending.Remove(p);
				Load(p.scene, p.mode);
				p.op.m_Progress = 1f;
				p.op.m_IsDone = true;
			}
		}

		static void Load(Scene scene, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Registry.Roots())
					if (!go.m_DontDestroyOnLoad) Lifecycle.DestroyNow(go);
				s_Active = scene;
				Time.s_LevelLoadTime = Time.s_Time;
			}
		}

		internal static void Clear()
		{
			s_Pending.Clear();
			s_Active = new Scene("", 0);
		}
	}
}
