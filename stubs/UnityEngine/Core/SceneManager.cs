// Stands in for the Unity engine's UnityEngine.SceneManagement: no scene is written here, so loading one
// destroys every root object not kept with DontDestroyOnLoad and loads nothing.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

		// The load happens at the end of the current frame.
		public static void LoadScene(int sceneBuildIndex) { Queue(-1); }

		// Done at the end of the next frame.
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(Time.s_FrameCount); }

		static AsyncOperation Queue(int startFrame)
		{
			var op = new AsyncOperation { m_StartFrame = startFrame };
			s_Pending.Add(op);
			return op;
		}

		internal static void EndOfFrame()
		{
			foreach (var op in s_Pending.ToArray())
			{
				if (op.m_StartFrame >= Time.s_FrameCount) continue;
				s_Pending.Remove(op);
				foreach (var go in Registry.Roots())
					if (!go.m_DontDestroyOnLoad) Lifecycle.DestroyNow(go);
				op.m_Progress = 1f;
				op.m_IsDone = true;
			}
		}

		internal static void Clear() { s_Pending.Clear(); }
	}
}
