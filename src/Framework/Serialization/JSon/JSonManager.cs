using System.Text.Json;

namespace Framework.Serialization.JSon
{
	/// <summary>
	/// Reads JSON into the game's plain data classes, whose public fields carry the JSON names.
	/// </summary>
	public static class JSonManager
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static T ToObject<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}
	}
}
