/*
 * Converts between JSON text and the loose object trees that server replies and local caches are
 * held in. Decode parses the text with JsonDocument, and ToObject walks the parsed tree
 * recursively, turning objects into Hashtable, arrays into ArrayList and every number into double.
 * Encode streams into memory through a Utf8JsonWriter. WriteValue picks a JSON form by the value's
 * runtime type and recurses into dictionaries and sequences.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CustomPlugins
{
	/// <summary>
	/// JSON for the server replies and the local caches. Decode gives Hashtable, ArrayList, string,
	/// double, bool or null; Encode writes dictionaries with their keys as strings.
	/// </summary>
	public class Json
	{
		private static readonly JsonWriterOptions sWriterOptions = new JsonWriterOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		/// <summary>
		/// Returns null when the text is not JSON.
		/// </summary>
		public static object Decode(string json)
		{
			if (json == null)
			{
				return null;
			}
			// Only JsonException is caught, so malformed text gives null, the same result as the
			// literal null.
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public static string Encode(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, sWriterOptions))
				{
					WriteValue(writer, obj);
				}
				// The inner using disposes and so flushes the writer before the stream is read;
				// read earlier, the buffer could be incomplete.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static object ToObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					// A repeated key keeps its last value.
					table[property.Name] = ToObject(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				// Every number becomes a double, so 3 decodes as 3.0 and callers must cast;
				// integers beyond 2^53 lose precision.
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}

		private static void WriteValue(Utf8JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNullValue();
			}
			else if (value is string)
			{
				writer.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (value is char)
			{
				writer.WriteStringValue(value.ToString());
			}
			else if (value is Enum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (value is double || value is float || value is decimal)
			{
				double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				// The writer rejects NaN and infinities, so they are written as null.
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					writer.WriteNullValue();
				}
				else if (value is float)
				{
					// The float is written from its own value so it keeps its short form: 0.1f
					// gives 0.1, not the widened 0.10000000149011612.
					writer.WriteNumberValue((float)value);
				}
				else
				{
					writer.WriteNumberValue(d);
				}
			}
			else if (value is ulong)
			{
				// This test comes first because IsInteger excludes UInt64, and Convert.ToInt64
				// overflows above long.MaxValue.
				writer.WriteNumberValue((ulong)value);
			}
			else if (value is IConvertible && IsInteger((IConvertible)value))
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (value is WorseInt || value is CWorseInt)
			{
				writer.WriteNumberValue(value is WorseInt ? (int)(WorseInt)value : (int)(CWorseInt)value);
			}
			else if (value is WorseFloat || value is CWorseFloat)
			{
				writer.WriteNumberValue(value is WorseFloat ? (float)(WorseFloat)value : (float)(CWorseFloat)value);
			}
			else if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					// Keys become invariant strings, so an int key 5 is written as "5" and decodes
					// back as a string key.
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					WriteValue(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				// Strings were caught above, so they are never written as arrays of characters.
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					WriteValue(writer, item);
				}
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static bool IsInteger(IConvertible value)
		{
			switch (value.GetTypeCode())
			{
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
				return true;
			default:
				return false;
			}
		}
	}
}
