using System;
using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// A reference to an asset by its Resources path. The asset is loaded the first time Object is
	/// read and kept from then on; an empty path gives null.
	/// </summary>
	[Serializable]
	public class UWeakReference<T> where T : UnityEngine.Object
	{
		[SerializeField]
		string path;

		T asset;

		public T Object
		{
			get
			{
				if (asset == null && !string.IsNullOrEmpty(path))
				{
					asset = Resources.Load<T>(path);
				}
				return asset;
			}
		}
	}
}
