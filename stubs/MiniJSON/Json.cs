// Stand-in for MiniJSON (the small JSON reader/writer for Unity): Deserialize gives
// Dictionary<string, object>, List<object>, long, double, string, bool or null; Serialize writes
// dictionaries, lists, strings, numbers and booleans. The text is read and written by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Parses the text; null when it is null or not valid JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (var document = JsonDocument.Parse(json))
				{
					return ToObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					var dictionary = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToObject(property.Value);
					}
					return dictionary;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var item in element.EnumerateArray())
					{
						list.Add(ToObject(item));
					}
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long number;
					if (element.TryGetInt64(out number))
					{
						return number;
					}
					return element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Write(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null) { writer.WriteNullValue(); }
			else if (value is string) { writer.WriteStringValue((string)value); }
			else if (value is bool) { writer.WriteBooleanValue((bool)value); }
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				var dictionary = (IDictionary)value;
				foreach (object key in dictionary.Keys)
				{
					writer.WritePropertyName(key.ToString());
					Write(writer, dictionary[key]);
				}
				writer.WriteEndObject();
			}
			else if (value is IList)
			{
				writer.WriteStartArray();
				foreach (object item in (IList)value)
				{
					Write(writer, item);
				}
				writer.WriteEndArray();
			}
			else if (value is char) { writer.WriteStringValue(value.ToString()); }
			else if (value is float) { writer.WriteRawValue(((float)value).ToString("R", CultureInfo.InvariantCulture), true); }
			else if (value is double || value is decimal) { writer.WriteRawValue(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture), true); }
			else if (value is int || value is uint || value is long || value is sbyte || value is byte || value is short || value is ushort || value is ulong)
			{
				writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture), true);
			}
			else { writer.WriteStringValue(value.ToString()); }
		}
	}
}
