using System;
using System.Reflection;
using UnityEngine;

namespace Framework
{
	// Inspector markers carried by the game's fields and classes. They tell the editor how to show
	// a field; at run time only DefaultPrefab does anything (see Apply).

	/// <summary>
	/// Shows a member in the inspector, optionally only while the named method returns
	/// conditionResult, and ordered by Priority.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
	public class InspectAttribute : Attribute
	{
		public int Priority;

		public InspectAttribute(string condition = null, bool conditionResult = true)
		{
		}
	}

	/// <summary>
	/// The name and description shown for a class or member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
	public class DescriptorAttribute : Attribute
	{
		public string Name;
		public string Description;
	}

	/// <summary>
	/// Lets the inspector create any class derived from the field's type for this field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CreateDerivedAttribute : Attribute
	{
	}

	/// <summary>
	/// Shows a list with one entry per value of the enum, each labelled with its name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CollectionAttribute : Attribute
	{
		public CollectionAttribute(Type enumType)
		{
		}
	}

	/// <summary>
	/// Edits a number with a slider between min and max.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RangeValueAttribute : Attribute
	{
		public RangeValueAttribute(float min, float max)
		{
		}
	}

	/// <summary>
	/// Shows a serialized field without letting it be edited.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ReadOnlyAttribute : Attribute
	{
	}

	/// <summary>
	/// Draws the class with the advanced inspector.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class AdvancedInspectorAttribute : Attribute
	{
	}

	/// <summary>
	/// The prefab, by Resources path, that a GameObject field takes when none is assigned.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DefaultPrefabAttribute : Attribute
	{
		public readonly string Path;

		public DefaultPrefabAttribute(string path)
		{
			Path = path;
		}

		/// <summary>
		/// Gives each unassigned field of the behaviour that carries this attribute its default
		/// prefab.
		/// </summary>
		internal static void Apply(MonoBehaviour behaviour)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (FieldInfo field in behaviour.GetType().GetFields(flags))
			{
				DefaultPrefabAttribute attribute = (DefaultPrefabAttribute)GetCustomAttribute(field, typeof(DefaultPrefabAttribute));
				if (attribute != null && field.GetValue(behaviour) as GameObject == null)
				{
					field.SetValue(behaviour, Resources.Load<GameObject>(attribute.Path));
				}
			}
		}
	}
}
