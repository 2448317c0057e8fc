// Stands in for the Unity engine's prefab references: when AddComponent adds a script, each of its empty serialized
// fields of a GameObject or Component type gets a child object named after the field, carrying that component
// (engine internals; turned off with GameObject.Wiring).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SerializedWiring
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Wire(MonoBehaviour mb)
		{
			var go = mb.m_GameObject;
			for (var t = mb.GetType(); t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly) continue;   // the engine stand-in's own fields are not wired
				foreach (var f in t.GetFields(Declared))
				{
					if (!Cloner.IsSerializedField(f) || !ReferenceEquals(f.GetValue(mb), null)) continue;
					var type = f.FieldType;
					if (type == typeof(GameObject)) f.SetValue(mb, Child(go, f.Name));
					else if (typeof(Transform).IsAssignableFrom(type)) f.SetValue(mb, Child(go, f.Name).m_Transform);
					else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && !OnChain(go, type))
						f.SetValue(mb, Child(go, f.Name).AddComponent(type));
				}
			}
		}

		// As the engine's serializer leaves them: a serialized string, array, list or plain serializable class is never null.
		internal static void Defaults(object target, int depth = 0)
		{
			if (depth > 7) return;
			for (var t = target.GetType(); t is not null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					if (!Cloner.IsSerializedField(f) || !ReferenceEquals(f.GetValue(target), null)) continue;
					var type = f.FieldType;
					object value = null;
					if (type == typeof(string)) value = "";
					else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
					else if (type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
						&& type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) is not null)
					{
						value = Activator.CreateInstance(type);
						Defaults(value, depth + 1);
					}
					if (value is not null) f.SetValue(target, value);
				}
		}

		static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.m_Transform.SetParent(parent.m_Transform, false);
			return child;
		}

		// A component of that type on the object or one of its parents: the field stays empty, so wiring ends.
		static bool OnChain(GameObject go, Type type)
		{
			for (var t = go.m_Transform; t is not null; t = t.m_Parent)
				if (t.m_GameObject.GetComponent(type) is not null) return true;
			return false;
		}
	}
}
