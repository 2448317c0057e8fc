// Stands in for the Unity engine's player loop: one call runs one frame of the game, in Unity's order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// Raised at the start of each frame, after Time advanced (Input rolls its key state here).
		public static event Action FrameStarted;

		// Where exceptions thrown by the game's scripts go; the frame goes on, as in Unity.
		public static Action<Exception> ExceptionLogger = e => Console.Error.WriteLine(e);

		sealed class PendingDestroy { public Object Target; public double Due; }

		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static double s_FixedTime;
		const double MaximumFixedTime = 1.0 / 3.0;   // at most a third of a second of FixedUpdate steps per frame, as Unity's default

		internal static void LogException(Exception e) { ExceptionLogger?.Invoke(e); }

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_Destroys.Add(new PendingDestroy { Target = obj, Due = Time.s_Time + t });
		}

		// One frame: time, Start, FixedUpdate, Update, coroutines, LateUpdate, trigger contacts,
		// destroys, scene loads, end-of-frame coroutines.
		public static void RunFrame()
		{
			Time.Advance();
			FrameStarted?.Invoke();

			Lifecycle.RunStarts();
			s_FixedTime = Math.Min(s_FixedTime + Time.s_DeltaTime, MaximumFixedTime);
			while (s_FixedTime + 1e-6 >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				s_FixedTime -= Time.fixedDeltaTime;
				Time.s_InFixedUpdate = true;
				try { Send("FixedUpdate"); }
				finally { Time.s_InFixedUpdate = false; }
				Coroutines.Run(Coroutines.Phase.FixedUpdate);
			}

			Lifecycle.RunStarts();
			Send("Update");
			Coroutines.Run(Coroutines.Phase.AfterUpdate);
			Send("LateUpdate");

			Contacts.Run();
			RunDestroys();
			SceneManagement.SceneManager.EndOfFrame();
			Coroutines.Run(Coroutines.Phase.EndOfFrame);
			RunDestroys();
			Registry.Compact();
		}

		// Update, LateUpdate or FixedUpdate on each started, enabled script of an active object.
		static void Send(string message)
		{
			foreach (var mb in Registry.Behaviours())
				if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled && Messages.Has(mb, message))
					Messages.Send(mb, message);
		}

		static void RunDestroys()
		{
			foreach (var d in s_Destroys.ToArray())
			{
				if (Time.s_Time + 1e-6 < d.Due) continue;
				s_Destroys.Remove(d);
				if (!Object.IsNull(d.Target)) Lifecycle.DestroyNow(d.Target);
			}
		}

		// Sends a message (OnApplicationQuit, OnApplicationPause(bool), ...) to every script of the active objects.
		public static void Broadcast(string message, params object[] args)
		{
			foreach (var mb in Registry.Behaviours())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Messages.Send(mb, message, args);
		}

		// Destroys every object and clears the engine's state (scene, time, coroutines), so a game can start afresh.
		public static void Reset()
		{
			foreach (var go in Registry.Roots())
			{
				try { Lifecycle.DestroyNow(go); }
				catch (Exception e) { LogException(e); }
			}
			s_Destroys.Clear();
			s_FixedTime = 0;
			Coroutines.Clear();
			Lifecycle.Clear();
			Contacts.Clear();
			Registry.Clear();
			SceneManagement.SceneManager.Clear();
			Time.Reset();
			GameObject.Wiring = true;
		}
	}
}
