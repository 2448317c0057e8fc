using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// Named save profiles. A profile keeps typed values under string keys; Save writes the active
	/// one as JSON to a file in Application.persistentDataPath, and Load reads it back, so a later
	/// start of the game finds what an earlier one saved. A value is stored as the engine would
	/// serialize it: its public and [SerializeField] fields.
	/// </summary>
	public static class Preference
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			WriteIndented = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFields } }
		};

		public static Profile ActiveProfile { get; private set; }

		/// <summary>
		/// Makes the named profile the active one (empty when it was never saved), then lets every
		/// live manager read its state from it.
		/// </summary>
		public static void Load(string name)
		{
			Profile profile = new Profile(name);
			if (File.Exists(profile.FilePath))
			{
				profile.values = JsonNode.Parse(File.ReadAllText(profile.FilePath)).AsObject();
			}
			ActiveProfile = profile;

			foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			{
				IProfileReader reader = behaviour as IProfileReader;
				if (reader != null)
				{
					reader.Deserialize();
				}
			}
		}

		/// <summary>
		/// Writes the active profile to its file.
		/// </summary>
		public static void Save()
		{
			File.WriteAllText(ActiveProfile.FilePath, ActiveProfile.values.ToJsonString(options));
		}

		/// <summary>
		/// An object is written as its serialized fields (public, or marked [SerializeField]; not
		/// readonly, [NonSerialized] or delegates), not its properties.
		/// </summary>
		static void SerializedFields(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
			{
				return;
			}
			info.Properties.Clear();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = info.Type; type != null && type != typeof(object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(flags))
				{
					if (field.IsNotSerialized || field.IsInitOnly || typeof(Delegate).IsAssignableFrom(field.FieldType)
						|| (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
					property.Get = field.GetValue;
					property.Set = field.SetValue;
					info.Properties.Add(property);
				}
			}
		}

		public class Profile
		{
			internal JsonObject values = new JsonObject();

			readonly string name;

			internal Profile(string name)
			{
				this.name = name;
			}

			internal string FilePath
			{
				get { return Path.Combine(Application.persistentDataPath, "Profile_" + name + ".json"); }
			}

			public bool HasKey(string key)
			{
				return values.ContainsKey(key);
			}

			/// <summary>
			/// A fresh copy of the stored value; default(T) when the key is not there.
			/// </summary>
			public T GetValue<T>(string key)
			{
				JsonNode node;
				if (!values.TryGetPropertyValue(key, out node) || node == null)
				{
					return default(T);
				}
				return node.Deserialize<T>(options);
			}

			/// <summary>
			/// Stores a copy of the value as it is now; later changes to the object are kept only
			/// when it is set again.
			/// </summary>
			public void SetValue<T>(string key, T value)
			{
				values[key] = value == null ? null : JsonSerializer.SerializeToNode(value, value.GetType(), options);
			}

			public void DeleteKey(string key)
			{
				values.Remove(key);
			}
		}
	}

	/// <summary>
	/// What Preference.Load calls on the live managers.
	/// </summary>
	internal interface IProfileReader
	{
		void Deserialize();
	}
}
