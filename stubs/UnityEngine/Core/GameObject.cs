// Stands in for the Unity engine's UnityEngine.GameObject: components, activation, tags, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Turned off by a loader while it builds an object from data (no serialized wiring in AddComponent then).
		public static bool Wiring = true;

		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_DontDestroyOnLoad;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name;
			// Every object gets a RectTransform here, so GetComponent<RectTransform>() finds one
			// on any object; Unity gives objects that are not UI elements a plain Transform, and
			// that call returns null there.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Registry.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_Transform; t is not null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return !m_Destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) Lifecycle.Activate(this);
			else if (was && !now) Lifecycle.Deactivate(this);
		}

		/// <summary>
		/// The tag is compared as a plain string. Unity reports an error when the tag is not in the
		/// project's tag list, and this stub never does.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(componentType)) return m_Transform;
			if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType) || componentType == typeof(Component)
				|| componentType == typeof(Behaviour) || componentType == typeof(MonoBehaviour) || componentType == typeof(Collider))
			{
				Console.Error.WriteLine("AddComponent: cannot add " + componentType.FullName);
				return null;
			}
			Lifecycle.AddRequired(this, componentType);
			var c = Lifecycle.Attach(this, componentType);
			if (c is MonoBehaviour) SerializedWiring.Defaults(c);
			if (Wiring && c is MonoBehaviour mb) SerializedWiring.Wire(mb);
			Lifecycle.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (var c in m_Components)
				for (var t = c.GetType(); t is not null; t = t.BaseType)
					if (t.Name == type || t.FullName == type) return c;
			return null;
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			var c = GetComponent(type);
			if (c is not null) return c;
			foreach (var child in m_Transform.m_Children.ToArray())
			{
				var found = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (found is not null) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in m_Components)
				if (type.IsInstanceOfType(c)) list.Add(c);
			foreach (var child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(type, includeInactive, list);
		}

		public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
		public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }

		public Component GetComponentInParent(Type type, bool includeInactive)
		{
			for (var t = m_Transform; t is not null; t = t.m_Parent)
			{
				if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
				var c = t.m_GameObject.GetComponent(type);
				if (c is not null) return c;
			}
			return null;
		}

		static T[] Cast<T>(Component[] components)
		{
			var result = new T[components.Length];
			for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
			return result;
		}

		// An active object by name; "a/b" names a path of parent and child names ("/a/b": a is a root object).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split('/');
			foreach (var go in Registry.Objects())
			{
				if (!go.activeInHierarchy) continue;
				if (Matches(go.m_Transform, parts, rooted)) return go;
			}
			return null;
		}

		static bool Matches(Transform t, string[] parts, bool rooted)
		{
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t is null || t.m_GameObject.m_Name != parts[i]) return false;
				t = t.m_Parent;
			}
			return !rooted || t is null;
		}
	}
}
