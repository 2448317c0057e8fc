// Stand-in for UnityEngine.Events: UnityEvent (with 0 or 1 argument), UnityEventBase, the UnityAction delegates and PersistentListenerMode.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }

	// The argument that the editor gave a listener, used by its mode.
	[Serializable]
	class ArgumentCache
	{
		public Object m_ObjectArgument;
		public string m_ObjectArgumentAssemblyTypeName;
		public int m_IntArgument;
		public float m_FloatArgument;
		public string m_StringArgument;
		public bool m_BoolArgument;
	}

	// A listener set in the editor: a method of the script named m_TargetAssemblyTypeName on the target's object (or of
	// the target itself when no type is named), taking the event's arguments (a dynamic call) or none, or the one
	// argument that m_Mode picks from m_Arguments (an object argument is the component of the type it names).
	[Serializable]
	class PersistentCall
	{
		public Object m_Target;
		public string m_TargetAssemblyTypeName;
		public string m_MethodName;
		public PersistentListenerMode m_Mode;
		public ArgumentCache m_Arguments;

		public void Run(params object[] args)
		{
			object target = Named(m_Target, m_TargetAssemblyTypeName);
			if (target == null || (target is Object o && o == null)) return;
			var given = m_Arguments ?? new ArgumentCache();
			switch (m_Mode)
			{
				case PersistentListenerMode.Void: args = new object[0]; break;
				case PersistentListenerMode.Object: args = new[] { Named(given.m_ObjectArgument, given.m_ObjectArgumentAssemblyTypeName) }; break;
				case PersistentListenerMode.Int: args = new object[] { given.m_IntArgument }; break;
				case PersistentListenerMode.Float: args = new object[] { given.m_FloatArgument }; break;
				case PersistentListenerMode.String: args = new object[] { given.m_StringArgument }; break;
				case PersistentListenerMode.Bool: args = new object[] { given.m_BoolArgument }; break;
			}
			var types = Array.ConvertAll(args, a => a?.GetType() ?? typeof(object));
			var method = target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public, null, types, null);
			if (method != null) { method.Invoke(target, args); return; }
			method = target.GetType().GetMethod(m_MethodName, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (method != null) method.Invoke(target, null);
		}

		static object Named(Object obj, string typeName)
		{
			var go = obj is Component c ? c.gameObject : obj as GameObject;
			return !string.IsNullOrEmpty(typeName) && go != null ? go.GetComponent(typeName.Split(',')[0].Trim()) : obj;
		}
	}

	[Serializable]
	class PersistentCallGroup
	{
		public List<PersistentCall> m_Calls = new List<PersistentCall>();
	}

	// Listeners added from code are not serialized, so a copied object starts with none, as in Unity; those set in
	// the editor (m_PersistentCalls, from the prefab's data) are copied and run first.
	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField] PersistentCallGroup m_PersistentCalls;
		[NonSerialized] List<Delegate> calls;

		protected List<Delegate> Calls => calls ??= new List<Delegate>();

		protected void Add(Delegate call)
		{
			if (call != null) Calls.Add(call);
		}

		// A listener added or removed during Invoke counts from the next Invoke on.
		protected Delegate[] Snapshot() => Calls.ToArray();

		protected void InvokePersistent(params object[] args)
		{
			if (m_PersistentCalls != null)
				foreach (var call in m_PersistentCalls.m_Calls.ToArray()) call.Run(args);
		}

		public void RemoveAllListeners() => Calls.Clear();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void Invoke()
		{
			var snapshot = Snapshot();
			InvokePersistent();
			foreach (UnityAction call in snapshot) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void Invoke(T0 arg0)
		{
			var snapshot = Snapshot();
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in snapshot) call(arg0);
		}
	}
}
