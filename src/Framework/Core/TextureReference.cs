using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A texture referenced by its Resources path, loaded when first used; it can stand wherever a
	/// Texture is expected.
	/// </summary>
	[Serializable]
	public class TextureReference : UWeakReference<Texture2D>
	{
		public static implicit operator Texture(TextureReference reference)
		{
			return reference == null ? null : reference.Object;
		}
	}
}
