using System;
using System.Reflection;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A behaviour used as a part of another object's settings (a camera modifier, a damper, a
	/// target...), living on the same GameObject as its owner.
	/// </summary>
	public class ComponentMonoBehaviour : MonoBehaviour
	{
		/// <summary>
		/// A copy of this part on the same GameObject. Every serialized field is copied, and the
		/// parts held in those fields are copied in turn, so the copy shares no state with this one.
		/// </summary>
		public ComponentMonoBehaviour Instantiate()
		{
			ComponentMonoBehaviour copy = (ComponentMonoBehaviour)gameObject.AddComponent(GetType());
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = GetType(); type != typeof(ComponentMonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(flags))
				{
					if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
					{
						continue;
					}
					object value = field.GetValue(this);
					ComponentMonoBehaviour part = value as ComponentMonoBehaviour;
					if (part != null)
					{
						value = part.Instantiate();
					}
					field.SetValue(copy, value);
				}
			}
			return copy;
		}
	}
}
