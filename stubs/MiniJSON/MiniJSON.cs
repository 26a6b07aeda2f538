// Stand-in for the MiniJSON script and the Deserializer that LevelSelect calls beside it: both
// hand the work on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Parses JSON text into dictionaries, lists, strings, numbers (long or double) and bools.
		/// </summary>
		public static object Deserialize(string json)
		{
			using (var document = JsonDocument.Parse(json))
			{
				return ToObject(document.RootElement);
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
				case JsonValueKind.Array:
					return element.EnumerateArray().Select(ToObject).ToList();
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					return element.TryGetInt64(out var l) ? (object)l : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}

	public static class Deserializer
	{
		/// <summary>
		/// Fills the public fields of T, nested classes and lists included, from what
		/// Json.Deserialize gave.
		/// </summary>
		public static T Deserialize<T>(object obj)
		{
			var options = new JsonSerializerOptions { IncludeFields = true };
			return JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(obj), options);
		}
	}
}
