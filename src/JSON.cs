/*
 * JSON text to and from plain collections: an object gives a Hashtable, an array an ArrayList, a
 * number a double, and strings, booleans and null as themselves. System.Text.Json does the
 * reading and writing.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSON {

	public static object JsonDecode(string json) {
		using (JsonDocument doc = JsonDocument.Parse(json)) {
			return toValue(doc.RootElement);
		}
	}

	public static string JsonEncode(object value) {
		using (MemoryStream stream = new MemoryStream()) {
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) {
				writeValue(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static object toValue(JsonElement e) {
		switch (e.ValueKind) {
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject()) {
				table[p.Name] = toValue(p.Value);
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in e.EnumerateArray()) {
				list.Add(toValue(item));
			}
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			return e.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	private static void writeValue(Utf8JsonWriter writer, object value) {
		if (value == null) {
			writer.WriteNullValue();
		} else if (value is string) {
			writer.WriteStringValue((string)value);
		} else if (value is bool) {
			writer.WriteBooleanValue((bool)value);
		} else if (value is IDictionary) {
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value) {
				writer.WritePropertyName(entry.Key.ToString());
				writeValue(writer, entry.Value);
			}
			writer.WriteEndObject();
		} else if (value is IEnumerable) {
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value) {
				writeValue(writer, item);
			}
			writer.WriteEndArray();
		} else if (isNumber(value)) {
			writer.WriteNumberValue(Convert.ToDouble(value));
		} else {
			writer.WriteStringValue(value.ToString());
		}
	}

	private static bool isNumber(object value) {
		TypeCode code = Type.GetTypeCode(value.GetType());
		return code >= TypeCode.SByte && code <= TypeCode.Decimal;
	}
}
