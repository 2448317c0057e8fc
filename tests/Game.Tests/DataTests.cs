using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The shipped data as the game reads it: every asset and prefab under Resources loads through the engine
	/// stand-in's loader (which throws on a field the type does not have), and every reference the data names
	/// comes back as an object, so a renamed field, a wrong type or a broken path fails here.
	/// </summary>
	public class DataTests
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		[Fact]
		public void EveryShippedAssetAndPrefabLoadsWithItsReferencesResolved()
		{
			// The loader finds the types named in the data among the loaded assemblies: the game's is one of them.
			Assert.NotNull(typeof(IXSARIA.GameManager).Assembly);
			var root = UnityEngine.Resources.Root;
			var problems = new List<string>();
			var files = Directory.GetFiles(root, "*.json", SearchOption.AllDirectories);
			Assert.NotEmpty(files);
			foreach (var file in files.OrderBy(f => f, StringComparer.Ordinal))
			{
				var path = Path.GetRelativePath(root, file).Replace('\\', '/');
				path = path.Substring(0, path.Length - ".json".Length);
				using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
				{
					var json = doc.RootElement;
					if (json.ValueKind != JsonValueKind.Object || !(json.TryGetProperty("$type", out _) || json.TryGetProperty("components", out _)))
						continue;  // a text table
					try
					{
						var loaded = UnityEngine.Resources.Load(path);
						if (loaded == null) problems.Add(path + ": did not load");
						else if (json.TryGetProperty("$type", out _)) CheckFields(loaded, json, path, problems);
						else CheckPrefab(((UnityEngine.GameObject)loaded).transform, json, path, problems);
					}
					catch (Exception e)
					{
						problems.Add(path + ": " + (e.InnerException ?? e).Message);
					}
				}
			}
			Assert.True(problems.Count == 0, string.Join("\n", problems));
		}

		static void CheckPrefab(UnityEngine.Transform go, JsonElement json, string where, List<string> problems)
		{
			if (json.TryGetProperty("components", out var components))
				foreach (var c in components.EnumerateArray())
				{
					var type = go.GetComponents<UnityEngine.Component>().Select(x => x.GetType())
						.FirstOrDefault(t => t.FullName == c.GetProperty("$type").GetString() || t.Name == c.GetProperty("$type").GetString());
					if (type == null) problems.Add(where + ": no component " + c.GetProperty("$type").GetString());
					else CheckFields(go.GetComponent(type), c, where + "/" + type.Name, problems);
				}
			if (json.TryGetProperty("children", out var children))
			{
				int i = 0;
				foreach (var child in children.EnumerateArray())
					CheckPrefab(go.GetChild(i++), child, where + "/" + child.GetProperty("name").GetString(), problems);
			}
		}

		static void CheckFields(object target, JsonElement json, string where, List<string> problems)
		{
			foreach (var p in json.EnumerateObject())
			{
				if (p.Name == "$type") continue;
				FieldInfo field = null;
				for (var t = target.GetType(); t != null && field == null; t = t.BaseType)
					field = t.GetField(p.Name, Fields | BindingFlags.DeclaredOnly);
				if (field == null) continue;  // a property the loader set
				CheckValue(field.GetValue(target), field.FieldType, p.Value, where + "." + p.Name, problems);
			}
		}

		static void CheckValue(object value, Type type, JsonElement json, string where, List<string> problems)
		{
			if (json.ValueKind == JsonValueKind.Null) return;
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (value as Object == null) problems.Add(where + ": " + json + " does not resolve");
				else if (json.ValueKind == JsonValueKind.Object) CheckFields(value, json, where, problems);
				return;
			}
			if (json.ValueKind == JsonValueKind.Array && value is IList list)
			{
				var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				int i = 0;
				foreach (var item in json.EnumerateArray())
				{
					CheckValue(list[i], element, item, where + "[" + i + "]", problems);
					i++;
				}
				return;
			}
			if (json.ValueKind != JsonValueKind.Object || value == null) return;
			if (value is IDictionary dictionary)
			{
				var d = dictionary.GetType();
				while (!(d.IsGenericType && d.GetGenericTypeDefinition() == typeof(Dictionary<,>))) d = d.BaseType;
				var valueType = d.GetGenericArguments()[1];
				foreach (DictionaryEntry entry in dictionary)
					foreach (var p in json.EnumerateObject().Where(p => string.Equals(p.Name, entry.Key.ToString(), StringComparison.OrdinalIgnoreCase)))
						CheckValue(entry.Value, valueType, p.Value, where + "." + p.Name, problems);
				return;
			}
			// A weak reference to a prefab or asset (not art, which is a placeholder when absent) must find it.
			var weak = value.GetType();
			while (weak != null && !(weak.IsGenericType && weak.GetGenericTypeDefinition().Name == "UWeakReference`1")) weak = weak.BaseType;
			if (weak != null && json.TryGetProperty("path", out var path) && !string.IsNullOrEmpty(path.GetString())
				&& weak.GetProperty("Object").GetValue(value) as Object == null)
				problems.Add(where + ": " + path.GetString() + " does not resolve");
			CheckFields(value, json, where, problems);
		}
	}
}
