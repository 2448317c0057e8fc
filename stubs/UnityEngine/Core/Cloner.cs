// Stands in for the Unity engine's Object.Instantiate: a deep copy of a GameObject hierarchy with all components,
// their serialized fields copied and references into the copied hierarchy remapped to the copies (engine internals).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxDepth = 10;

		static readonly Assembly s_Engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			switch (original)
			{
				case GameObject go:
					return CloneGameObject(go, parent, worldStays, position, rotation, out _);
				case Component c:
					CloneGameObject(c.m_GameObject, parent, worldStays, position, rotation, out var map);
					return map[c];
				default:
					return CloneAsset(original);
			}
		}

		static GameObject CloneGameObject(GameObject src, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component, Component)>();
			var root = Build(src, null, map, pairs);
			root.m_Name = src.m_Name + "(Clone)";
			foreach (var (from, to) in pairs)
			{
				CopyFields(from, to, map, 0);
				if (from is Behaviour b) ((Behaviour)to).m_Enabled = b.m_Enabled;
			}

			var t = root.m_Transform;
			if (position.HasValue)
			{
				if (parent != null) t.SetParent(parent, false);
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent != null)
			{
				t.SetParent(parent, false);
				if (worldStays)
				{
					var s = src.m_Transform;
					t.position = s.position;
					t.rotation = s.rotation;
					var ls = s.lossyScale; var ps = parent.lossyScale;
					t.m_LocalScale = new Vector3(ps.x == 0 ? ls.x : ls.x / ps.x, ps.y == 0 ? ls.y : ls.y / ps.y, ps.z == 0 ? ls.z : ls.z / ps.z);
				}
			}
			// Built inactive; now it wakes (Awake / OnEnable on every script) if it is active in the hierarchy.
			root.SetActive(src.m_ActiveSelf);
			return root;
		}

		static GameObject Build(GameObject src, GameObject parentClone, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.m_Name);
			go.m_ActiveSelf = parentClone == null ? false : src.m_ActiveSelf;
			go.tag = src.tag;
			go.layer = src.layer;
			var st = src.m_Transform;
			var gt = go.m_Transform;
			gt.m_LocalPosition = st.m_LocalPosition;
			gt.m_LocalRotation = st.m_LocalRotation;
			gt.m_LocalScale = st.m_LocalScale;
			if (parentClone != null)
			{
				gt.m_Parent = parentClone.m_Transform;
				parentClone.m_Transform.m_Children.Add(gt);
			}
			map[src] = go;
			map[st] = gt;
			pairs.Add((st, gt));
			foreach (var c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				var copy = Lifecycle.Attach(go, c.GetType());
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in st.m_Children)
				Build(child.m_GameObject, go, map, pairs);
			return go;
		}

		// A copy of an asset (ScriptableObject, Material, ...): its fields copied; a ScriptableObject wakes.
		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [original] = copy };
			CopyFields(original, copy, map, 0);
			copy.m_Name = original.m_Name + "(Clone)";
			if (copy is ScriptableObject)
			{
				Messages.Send(copy, "Awake");
				Messages.Send(copy, "OnEnable");
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(from.GetType()))
				f.SetValue(to, CloneValue(f.GetValue(from), map, depth));
		}

		// The fields the engine copies: those Unity serializes on the game's classes; on the engine stand-in's own
		// classes every field that holds serializable data (not [NonSerialized], not delegates).
		static FieldInfo[] Fields(Type type)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(type, out var cached)) return cached;
				var list = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
					&& t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				{
					bool engine = t.Assembly == s_Engine;
					foreach (var f in t.GetFields(Declared))
					{
						if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
						if (!engine && !IsSerializedField(f)) continue;
						if (!IsSerializableType(f.FieldType)) continue;
						list.Add(f);
					}
				}
				return s_Fields[type] = list.ToArray();
			}
		}

		// Public, or marked [SerializeField]; not static, not [NonSerialized], not readonly.
		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (f.IsPublic) return true;
			// Only [SerializeField] is looked for, so a private field marked only with
			// [SerializeReference] is skipped. Interface-typed fields are refused by
			// IsSerializableType, even where Unity would serialize them by reference under that
			// attribute.
			foreach (var a in f.GetCustomAttributesData())
				if (a.AttributeType.Name == "SerializeField") return true;
			return false;
		}

		static bool IsSerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsPointer || type == typeof(object)) return false;
			// Arrays of arrays pass this check, and so do lists of lists at the next line, though
			// Unity serializes neither.
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
			if (typeof(IDictionary).IsAssignableFrom(type)) return type.Namespace == null || !type.Namespace.StartsWith("System");
			if (type.Assembly == s_Engine) return true;
			if (type.Namespace != null && type.Namespace.StartsWith("System")) return false;
			return type.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null stays null in the copy here. Unity's serializer instead gives a null field of
			// a [Serializable] plain class a new default instance.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (var item in list) copy.Add(CloneValue(item, map, depth));
				return copy;
			}
			if (type.IsValueType && type.Assembly == s_Engine) return value;
			if (depth >= MaxDepth) return null;
			if (value is IDictionary dictionary)
			{
				var copy = (IDictionary)Activator.CreateInstance(type, true);
				foreach (DictionaryEntry e in dictionary) copy[CloneValue(e.Key, map, depth + 1)] = CloneValue(e.Value, map, depth + 1);
				return copy;
			}
			object clone;
			if (type.IsValueType) clone = value;   // already a boxed copy
			else
			{
				try { clone = Activator.CreateInstance(type, true); }
				catch (MissingMethodException) { clone = RuntimeHelpers.GetUninitializedObject(type); }
			}
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}
	}
}
