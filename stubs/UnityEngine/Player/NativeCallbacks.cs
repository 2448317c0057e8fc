// Stands in for a native plugin's messages back to the game (UnitySendMessage): queued, then raised on the main thread in the next Update.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	class NativeCallbacks : MonoBehaviour
	{
		static NativeCallbacks instance;
		readonly List<Action> pending = new List<Action>();

		internal static void Post(Action callback)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("NativeCallbacks");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<NativeCallbacks>();
			}
			instance.pending.Add(callback);
		}

		void Update()
		{
			if (pending.Count == 0)
				return;
			Action[] callbacks = pending.ToArray();
			pending.Clear();
			foreach (Action callback in callbacks)
				callback();
		}
	}
}
