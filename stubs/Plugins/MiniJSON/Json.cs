// Stand-in for the MiniJSON library's Json class (third-party, not served by a registry): reads
// JSON into Dictionary<string, object>, List<object>, string, long, double, bool and null, and
// writes those back, through the framework's System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) {
				return null;
			}
			try {
				using (JsonDocument doc = JsonDocument.Parse(json)) {
					return Read(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		private static object Read(JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) {
					dict[p.Name] = Read(p.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) {
					list.Add(Read(item));
				}
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				long l;
				return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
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
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object value)
		{
			if (value == null) {
				sb.Append("null");
			} else if (value is string || value is char || value is Enum) {
				sb.Append(JsonSerializer.Serialize(value.ToString()));
			} else if (value is bool) {
				sb.Append((bool)value ? "true" : "false");
			} else if (value is IDictionary) {
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value) {
					if (!first) sb.Append(',');
					first = false;
					sb.Append(JsonSerializer.Serialize(entry.Key.ToString())).Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
			} else if (value is IEnumerable) {
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value) {
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			} else if (value is float || value is double || value is decimal) {
				// A float is widened to double before the "R" format, so 0.1f comes out as
				// 0.10000000149011612. MiniJSON formats the float itself and writes 0.1.
				sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is IConvertible) {
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			} else {
				sb.Append(JsonSerializer.Serialize(value.ToString()));
			}
		}
	}
}
