using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A prefab referenced by its Resources path, loaded when first used; it can stand wherever a
	/// GameObject is expected.
	/// </summary>
	[Serializable]
	public class GameObjectRef : UWeakReference<GameObject>
	{
		public static implicit operator GameObject(GameObjectRef reference)
		{
			return reference == null ? null : reference.Object;
		}
	}
}
