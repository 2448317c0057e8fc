/*
 * Keeps a Guid as its text so it can be serialized; the explicit cast to Guid reads a null object
 * or empty text as Guid.Empty, and equality, hashing and ToString all go through that cast, so an
 * unset value and Guid.Empty compare equal.
 */
using System;

namespace Framework
{
	/// <summary>
	/// A Guid kept as text so that it can be serialized. An unset one equals Guid.Empty.
	/// </summary>
	[Serializable]
	public class SerializableGuid
	{
		public string Value;

		public SerializableGuid()
		{
		}

		public SerializableGuid(Guid guid)
		{
			Value = guid.ToString();
		}

		public static implicit operator SerializableGuid(Guid guid)
		{
			return new SerializableGuid(guid);
		}

		public static explicit operator Guid(SerializableGuid id)
		{
			// ReferenceEquals is used because the overloaded == calls this cast and would recurse.
			if (ReferenceEquals(id, null) || string.IsNullOrEmpty(id.Value))
			{
				return Guid.Empty;
			}
			// Text that is not a Guid makes this constructor throw a FormatException.
			return new Guid(id.Value);
		}

		public static bool operator ==(SerializableGuid a, SerializableGuid b)
		{
			return (Guid)a == (Guid)b;
		}

		public static bool operator !=(SerializableGuid a, SerializableGuid b)
		{
			return (Guid)a != (Guid)b;
		}

		public override bool Equals(object obj)
		{
			if (obj is Guid)
			{
				return (Guid)this == (Guid)obj;
			}
			return obj is SerializableGuid && this == (SerializableGuid)obj;
		}

		public override int GetHashCode()
		{
			return ((Guid)this).GetHashCode();
		}

		public override string ToString()
		{
			return ((Guid)this).ToString();
		}
	}
}
