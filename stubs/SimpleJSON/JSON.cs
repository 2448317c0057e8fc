// Stands in for the SimpleJSON library (SimpleJSON.JSON, JSONNode): parsing handed to System.Text.Json.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		// Empty text gives null, as SimpleJSON does; malformed text throws.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			return new JSONNode(JsonNode.Parse(aJSON), true);
		}
	}

	/// <summary>
	/// A value of a parsed document. Like SimpleJSON, a missing key or index gives a node that
	/// equals null and reads as a null string, so chains of lookups do not throw.
	/// </summary>
	public class JSONNode
	{
		readonly JsonNode node;
		readonly bool exists;

		internal JSONNode(JsonNode node, bool exists)
		{
			this.node = node;
			this.exists = exists;
		}

		static readonly JSONNode missing = new JSONNode(null, false);

		public JSONNode this[string aKey]
		{
			get
			{
				JsonObject obj = node as JsonObject;
				JsonNode child;
				if (obj != null && obj.TryGetPropertyValue(aKey, out child))
					return new JSONNode(child, true);
				return missing;
			}
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				JsonArray array = node as JsonArray;
				if (array != null && aIndex >= 0 && aIndex < array.Count)
					return new JSONNode(array[aIndex], true);
				return missing;
			}
		}

		public int Count
		{
			get
			{
				if (node is JsonArray array) return array.Count;
				if (node is JsonObject obj) return obj.Count;
				return 0;
			}
		}

		// A string gives its text, a number or bool its JSON text; missing and null give null.
		string Value
		{
			get
			{
				JsonValue value = node as JsonValue;
				if (value == null)
					return null;
				if (value.GetValueKind() == JsonValueKind.String)
					return value.GetValue<string>();
				return value.ToJsonString();
			}
		}

		public static implicit operator string(JSONNode d)
		{
			return ReferenceEquals(d, null) ? null : d.Value;
		}

		// Missing values and JSON nulls equal null, as in SimpleJSON.
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.node == null;
			JSONNode other = b as JSONNode;
			bool bNull = b == null || (!ReferenceEquals(other, null) && other.node == null);
			if (aNull || bNull)
				return aNull && bNull;
			return !ReferenceEquals(other, null) && ReferenceEquals(a.node, other.node);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return node == null ? 0 : node.GetHashCode();
		}

		// The node as JSON text.
		public override string ToString()
		{
			if (!exists)
				return "";
			return node == null ? "null" : node.ToJsonString();
		}
	}
}
