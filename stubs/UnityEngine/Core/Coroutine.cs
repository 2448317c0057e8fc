// Stands in for the Unity engine's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, WaitForEndOfFrame,
// WaitForFixedUpdate, CustomYieldInstruction and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		// What it waits for now.
		internal Coroutines.Wait m_Wait;
		internal int m_WaitFrame;
		internal long m_WaitSeq;
		internal double m_Until;
		internal Coroutine m_WaitingOn;
		internal AsyncOperation m_Async;

		internal Coroutine() { }
	}

	// Waits that many seconds of game time (scaled by Time.timeScale) from the moment it is yielded.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	// A yield that keeps the coroutine waiting while keepWaiting is true (checked each frame after Update).
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	// The progress of a scene load started with SceneManager.LoadSceneAsync.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		internal int m_StartFrame;

		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_Progress; } }
	}
}
