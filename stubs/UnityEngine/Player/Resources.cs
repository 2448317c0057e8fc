// Stand-in for Unity's Resources, ScriptableObject and TextAsset: assets and prefabs are read from the JSON files in the
// game's Resources folder (copied beside the program); art that is not there is a blank placeholder of the asked type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			SerializedWiring.Defaults(so);
			Messages.Send(so, "Awake");
			Messages.Send(so, "OnEnable");
			return so;
		}
	}

	public static class Resources
	{
		// The folder the assets are read from; src/Resources is copied beside the program.
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static GameObject holder;

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type type)
		{
			var asset = LoadAsset(path);
			// For an art type, a missing asset gives a blank placeholder named by the asked path
			// in this stub, whereas Unity's Resources.Load returns null when nothing is found at
			// the path.
			if (asset == null)
				return IsArt(type) ? Placeholder(path, type) : null;
			return As(asset, type);
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();

		public static Object[] LoadAll(string path, Type type)
		{
			var found = new List<Object>();
			var single = LoadAsset(path);
			if (single != null && As(single, type) != null)
				found.Add(As(single, type));
			var dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
				{
					var rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
					var asset = As(LoadAsset(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length)), type);
					if (asset != null) found.Add(asset);
				}
			// When nothing matches, an art type still yields a one-element array holding a blank
			// placeholder in this stub, whereas Unity's Resources.LoadAll returns an empty array.
			if (found.Count == 0 && IsArt(type))
				found.Add(Placeholder(path, type));
			return found.ToArray();
		}

		/// <summary>
		/// This stub returns null, whereas Unity returns an AsyncOperation that a caller can yield
		/// on or poll through isDone.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => null;

		// Forgets what was loaded, as a fresh start of the program does.
		public static void Clear()
		{
			cache.Clear();
			holder = null;
		}

		static Object As(Object asset, Type type)
		{
			if (asset == null || type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		// Art: what a blank placeholder can stand for when its file is not shipped.
		static bool IsArt(Type type) =>
			type != typeof(Object) && !type.IsAbstract && !typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type)
			&& !typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(TextAsset);

		static Object Placeholder(string path, Type type)
		{
			var art = (Object)Activator.CreateInstance(type, true);
			art.name = path;
			return art;
		}

		static Object LoadAsset(string path)
		{
			if (cache.TryGetValue(path, out var cached) && cached != null) return cached;
			Object asset = null;
			var json = Path.Combine(Root, path + ".json");
			if (File.Exists(json))
			{
				var text = File.ReadAllText(json);
				using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				{
					var root = doc.RootElement;
					if (root.ValueKind != JsonValueKind.Object)
						asset = new TextAsset(text);
					else if (root.TryGetProperty("$type", out _))
						asset = BuildAsset(root, FindType(root.GetProperty("$type").GetString()), path);
					else if (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _))
					{
						// The data is the prefab: what it leaves empty stays empty, as in an unassigned prefab field.
						var wiring = GameObject.Wiring;
						GameObject.Wiring = false;
						try { asset = BuildPrefab(root, Holder().transform); }
						finally { GameObject.Wiring = wiring; }
					}
					else
						asset = new TextAsset(text);
				}
			}
			else
			{
				foreach (var ext in new[] { ".txt", ".bytes", ".csv", ".xml" })
					if (File.Exists(Path.Combine(Root, path + ext)))
					{
						asset = new TextAsset(File.ReadAllText(Path.Combine(Root, path + ext)));
						break;
					}
			}
			if (asset == null) return null;
			if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
			cache[path] = asset;
			return asset;
		}

		// Loaded prefabs live under an inactive object kept across scenes: not part of the running game until instantiated.
		static GameObject Holder()
		{
			if (holder == null)
			{
				holder = new GameObject("Resources");
				holder.SetActive(false);
				Object.DontDestroyOnLoad(holder);
			}
			return holder;
		}

		// An asset file is known by its path before its fields are read, so assets that name each other meet.
		static Object BuildAsset(JsonElement e, Type type, string path = null)
		{
			if (type == null) throw new InvalidOperationException("Unknown asset type " + e.GetProperty("$type").GetString());
			var asset = (Object)Activator.CreateInstance(type, true);
			if (path != null)
			{
				asset.name = Path.GetFileName(path);
				cache[path] = asset;
			}
			SerializedWiring.Defaults(asset);
			if (asset is ScriptableObject) Messages.Send(asset, "Awake");
			Populate(asset, e, null);
			if (asset is ScriptableObject) Messages.Send(asset, "OnEnable");
			return asset;
		}

		// The whole hierarchy with its components is made first, then the fields are read, so that a "./" reference
		// finds a component that the data lists later.
		static GameObject BuildPrefab(JsonElement e, Transform parent)
		{
			var fields = new List<(Component, JsonElement)>();
			var go = BuildPrefab(e, parent, fields);
			foreach (var (component, c) in fields)
				Populate(component, c, go);
			return go;
		}

		static GameObject BuildPrefab(JsonElement e, Transform parent, List<(Component, JsonElement)> fields)
		{
			var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
			go.transform.SetParent(parent, false);
			if (e.TryGetProperty("children", out var children))
				foreach (var child in children.EnumerateArray())
					BuildPrefab(child, go.transform, fields);
			if (e.TryGetProperty("components", out var components))
				foreach (var c in components.EnumerateArray())
				{
					var type = FindType(c.GetProperty("$type").GetString());
					if (type == null) throw new InvalidOperationException("Unknown component type " + c.GetProperty("$type").GetString());
					fields.Add((go.GetComponent(type) ?? go.AddComponent(type), c));
				}
			if (e.TryGetProperty("active", out var active) && active.ValueKind == JsonValueKind.False)
				go.SetActive(false);
			return go;
		}

		internal static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				var t = asm.GetType(name, false);
				if (t != null) return t;
			}
			return AllTypes().FirstOrDefault(x => x.Name == name);
		}

		// Every type of the loaded assemblies.
		internal static IEnumerable<Type> AllTypes() =>
			AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } });

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static FieldInfo FindField(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Fields);
				if (f != null) return f;
			}
			return null;
		}

		static void Populate(object target, JsonElement e, GameObject root)
		{
			foreach (var p in e.EnumerateObject())
			{
				if (p.Name == "$type") continue;
				var field = FindField(target.GetType(), p.Name);
				if (field != null) { field.SetValue(target, Convert(p.Value, field.FieldType, root)); continue; }
				var prop = target.GetType().GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
				if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(p.Value, prop.PropertyType, root)); continue; }
				throw new InvalidOperationException(target.GetType().Name + " has no field " + p.Name);
			}
		}

		static object Convert(JsonElement e, Type type, GameObject root)
		{
			if (e.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			if (type.IsEnum)
				return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
			if (type.IsPrimitive || type == typeof(decimal))
				return System.Convert.ChangeType(e.ValueKind switch
				{
					JsonValueKind.True => true,
					JsonValueKind.False => false,
					JsonValueKind.String => e.GetString(),
					_ => (object)e.GetDouble()
				}, type, System.Globalization.CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (e.ValueKind == JsonValueKind.Object)
					return BuildAsset(e, e.TryGetProperty("$type", out var t) ? FindType(t.GetString()) : type);
				var path = e.GetString();
				if (path.StartsWith("./") && root != null)
				{
					var local = path == "./" ? root.transform : root.transform.Find(path.Substring(2));
					if (local == null) throw new InvalidOperationException("No child " + path + " in " + root.name);
					return type == typeof(GameObject) ? local.gameObject : type == typeof(Transform) ? local : (object)local.GetComponent(type);
				}
				return Load(path, type);
			}
			if (type.IsArray)
			{
				var items = e.EnumerateArray().Select(x => Convert(x, type.GetElementType(), root)).ToArray();
				var array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
				return array;
			}
			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				var dict = (IDictionary)Activator.CreateInstance(type, true);
				var args = DictionaryArgs(type);
				foreach (var p in e.EnumerateObject())
					dict[Key(p.Name, args[0])] = Convert(p.Value, args[1], root);
				return dict;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var x in e.EnumerateArray()) list.Add(Convert(x, type.GetGenericArguments()[0], root));
				return list;
			}
			var actual = e.TryGetProperty("$type", out var sub) ? FindType(sub.GetString()) : type;
			var value = actual.IsValueType || actual.GetConstructor(Type.EmptyTypes) != null || actual.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(actual, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(actual);
			if (!actual.IsValueType) SerializedWiring.Defaults(value);
			Populate(value, e, root);
			return value;
		}

		static Type[] DictionaryArgs(Type type)
		{
			for (var t = type; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return t.GetGenericArguments();
			return new[] { typeof(string), typeof(object) };
		}

		static object Key(string text, Type type) =>
			type.IsEnum ? Enum.Parse(type, text, true) : System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}
