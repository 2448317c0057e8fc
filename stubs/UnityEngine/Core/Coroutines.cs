// Stands in for the Unity engine's coroutine scheduler (engine internals, not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Coroutine, Async }
		internal enum Phase { AfterUpdate, EndOfFrame, FixedUpdate }

		static readonly List<Coroutine> s_All = new List<Coroutine>();
		static long s_Seq;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (Object.IsNull(owner)) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { m_Owner = owner, m_MethodName = methodName };
			co.m_Stack.Push(routine);
			s_All.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine up to its next yield; a yielded IEnumerator runs nested at once.
		static void Step(Coroutine co)
		{
			while (!co.m_Done)
			{
				if (co.m_Stack.Count == 0) { Finish(new List<Coroutine> { co }); return; }
				var top = co.m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					PlayerLoop.LogException(e);
					Finish(new List<Coroutine> { co });
					return;
				}
				if (co.m_Done) return;
				if (!more) { co.m_Stack.Pop(); continue; }
				var y = top.Current;
				if (y is IEnumerator inner) { co.m_Stack.Push(inner); continue; }
				SetWait(co, y);
				return;
			}
		}

		static void SetWait(Coroutine co, object y)
		{
			co.m_WaitFrame = Time.s_FrameCount;
			co.m_WaitSeq = ++s_Seq;
			co.m_WaitingOn = null;
			co.m_Async = null;
			switch (y)
			{
				case WaitForSeconds w:
					co.m_Wait = Wait.Seconds;
					co.m_Until = Time.s_Time + w.m_Seconds;
					break;
				case WaitForEndOfFrame _:
					co.m_Wait = Wait.EndOfFrame;
					break;
				case WaitForFixedUpdate _:
					co.m_Wait = Wait.FixedUpdate;
					break;
				case Coroutine c when !c.m_Done && c != co:
					co.m_Wait = Wait.Coroutine;
					co.m_WaitingOn = c;
					c.m_Waiters.Add(co);
					break;
				case AsyncOperation a:
					co.m_Wait = Wait.Async;
					co.m_Async = a;
					break;
				default:
					co.m_Wait = Wait.Frame;
					break;
			}
		}

		// Ends the coroutines, then resumes at once those that waited for one of them.
		static void Finish(List<Coroutine> ended)
		{
			foreach (var co in ended)
			{
				co.m_Done = true;
				co.m_Stack.Clear();
				s_All.Remove(co);
			}
			foreach (var co in ended)
			{
				var waiters = co.m_Waiters.ToArray();
				co.m_Waiters.Clear();
				foreach (var w in waiters)
					if (!w.m_Done && w.m_Wait == Wait.Coroutine && w.m_WaitingOn == co) Step(w);
			}
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			var ended = s_All.FindAll(c => ReferenceEquals(c.m_Owner, owner) && match(c));
			if (ended.Count > 0) Finish(ended);
		}

		internal static void StopAll(MonoBehaviour owner) { Stop(owner, c => true); }

		// Resumes the coroutines whose wait is over at this point of the frame.
		internal static void Run(Phase phase)
		{
			long seq = s_Seq;
			int frame = Time.s_FrameCount;
			foreach (var co in s_All.ToArray())
			{
				if (co.m_Done || co.m_WaitSeq > seq) continue;
				if (Object.IsNull(co.m_Owner)) { Finish(new List<Coroutine> { co }); continue; }
				bool resume = false;
				switch (co.m_Wait)
				{
					case Wait.Frame: resume = phase == Phase.AfterUpdate && co.m_WaitFrame < frame; break;
					case Wait.Seconds: resume = phase == Phase.AfterUpdate && co.m_WaitFrame < frame && Time.s_Time + 1e-6 >= co.m_Until; break;
					case Wait.Async: resume = phase == Phase.AfterUpdate && co.m_WaitFrame < frame && co.m_Async.isDone; break;
					case Wait.EndOfFrame: resume = phase == Phase.EndOfFrame; break;
					case Wait.FixedUpdate: resume = phase == Phase.FixedUpdate; break;
				}
				if (resume) Step(co);
			}
		}

		internal static void Clear()
		{
			s_All.Clear();
			s_Seq = 0;
		}
	}
}
