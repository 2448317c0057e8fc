// Stands in for the Unity engine's object lifecycle: the scene's object registry, Awake / OnEnable / Start on
// creation and activation, OnDisable on deactivation, OnDestroy on destruction (engine internals).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Registry
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Collider> s_Colliders = new List<Collider>();

		internal static void Add(GameObject go) { s_Objects.Add(go); }
		internal static void Add(Component c)
		{
			if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
			else if (c is Collider col) s_Colliders.Add(col);
		}

		internal static GameObject[] Objects() { return s_Objects.FindAll(o => !o.m_Destroyed).ToArray(); }
		internal static MonoBehaviour[] Behaviours() { return s_Behaviours.FindAll(b => !b.m_Destroyed).ToArray(); }
		internal static Collider[] Colliders() { return s_Colliders.FindAll(c => !c.m_Destroyed).ToArray(); }

		internal static GameObject[] Roots() { return s_Objects.FindAll(o => !o.m_Destroyed && o.m_Transform.m_Parent is null).ToArray(); }

		// Drops what was destroyed (once a frame).
		internal static void Compact()
		{
			s_Objects.RemoveAll(o => o.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Colliders.RemoveAll(c => c.m_Destroyed);
		}

		internal static void Clear()
		{
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Colliders.Clear();
		}
	}

	internal static class Lifecycle
	{
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();

		// Creates the component on the object (no messages yet).
		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			Registry.Add(c);
			return c;
		}

		// After AddComponent: a script on an active object wakes at once.
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb && c.m_GameObject.activeInHierarchy) Awaken(mb);
		}

		// [RequireComponent(typeof(X), ...)] on the class or a base class: X is added first when missing.
		internal static void AddRequired(GameObject go, Type type)
		{
			for (var t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var a in t.GetCustomAttributesData())
				{
					if (a.AttributeType.Name != "RequireComponent") continue;
					foreach (var arg in a.ConstructorArguments)
						if (arg.Value is Type required && !required.IsAbstract && go.GetComponent(required) is null)
							go.AddComponent(required);
				}
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				s_PendingStart.Add(mb);
				Messages.Send(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_EnableCalled = true;
				Messages.Send(mb, "OnEnable");
			}
		}

		static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled) return;
			mb.m_EnableCalled = false;
			Messages.Send(mb, "OnDisable");
		}

		// The object and its active children became active in the hierarchy: each script wakes (Awake once, OnEnable).
		internal static void Activate(GameObject go)
		{
			var list = new List<GameObject>();
			Collect(go, list, true);
			foreach (var o in list)
			{
				if (!o.activeInHierarchy) continue;
				foreach (var c in o.m_Components.ToArray())
					if (c is MonoBehaviour mb && !mb.m_Destroyed && o.activeInHierarchy) Awaken(mb);
			}
		}

		// The object and its children left the hierarchy's active part: OnDisable, and their coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			var list = new List<GameObject>();
			Collect(go, list, true);
			foreach (var o in list)
				foreach (var c in o.m_Components.ToArray())
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						Coroutines.StopAll(mb);
					}
		}

		static void Collect(GameObject go, List<GameObject> list, bool activeOnly)
		{
			list.Add(go);
			foreach (var child in go.m_Transform.m_Children)
				if (!activeOnly || child.m_GameObject.m_ActiveSelf) Collect(child.m_GameObject, list, activeOnly);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy) return;
			if (mb.m_Enabled) Awaken(mb);
			else Disable(mb);
		}

		// Start once, before the script's first Update, when it is enabled on an active object.
		internal static void RunStarts()
		{
			var pending = s_PendingStart.ToArray();
			s_PendingStart.Clear();
			foreach (var mb in pending)
			{
				if (mb.m_Destroyed || mb.m_Started) continue;
				if (!mb.isActiveAndEnabled) { s_PendingStart.Add(mb); continue; }
				mb.m_Started = true;
				if (Messages.Send(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			switch (obj)
			{
				case GameObject go: DestroyGameObject(go); break;
				// Like Unity, this stub refuses to destroy a Transform and leaves the object
				// alone, but it writes the error to standard error, where Unity reports it in its
				// own log.
				case Transform _: Console.Error.WriteLine("Destroying the transform component is not allowed."); break;
				case Component c: DestroyComponent(c); break;
				default:
					if (obj is ScriptableObject)
					{
						Messages.Send(obj, "OnDisable");
						Messages.Send(obj, "OnDestroy");
					}
					obj.m_Destroyed = true;
					break;
			}
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) Deactivate(go);
			var all = new List<GameObject>();
			Collect(go, all, false);
			foreach (var o in all)
				foreach (var c in o.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
			go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
			go.m_Transform.m_Parent = null;
			all.Clear();
			Collect(go, all, false);
			foreach (var o in all)
			{
				foreach (var c in o.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				}
				o.m_Destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				if (mb.m_Awoken) Messages.Send(mb, "OnDestroy");
				Coroutines.StopAll(mb);
			}
			c.m_GameObject.m_Components.Remove(c);
			c.m_Destroyed = true;
		}

		internal static void Clear() { s_PendingStart.Clear(); }
	}
}
