using System;
using System.Collections.Generic;

namespace Framework.Core
{
	/// <summary>
	/// A Dictionary that can be a serialized field; closed subclasses give it a concrete type.
	/// </summary>
	[Serializable]
	public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
