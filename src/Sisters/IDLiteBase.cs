using System;
using System.Collections.Generic;
using System.Globalization;

namespace Sisters
{
	/// <summary>
	/// Base of the idlite-generated messages. Each one is built from the Dictionary&lt;string, object&gt;
	/// that MiniJSON gives (long for integers, double for reals, bool, string, List&lt;object&gt;,
	/// Dictionary&lt;string, object&gt;) and writes itself back with Serialize() under the same keys.
	/// A missing or null entry gives 0, false or "" to the plain parsers, null to the nullable ones
	/// and an empty list to GetList.
	/// </summary>
	[Serializable]
	public abstract class IDLiteBase
	{
		public abstract Dictionary<string, object> Serialize();

		public static object GetItem(Dictionary<string, object> dict, string key)
		{
			object value;
			return dict.TryGetValue(key, out value) ? value : null;
		}

		public static int ParseInt(object o)
		{
			if(o == null) return 0;
			if(o is string) return int.Parse((string)o, CultureInfo.InvariantCulture);
			return Convert.ToInt32(o, CultureInfo.InvariantCulture);
		}

		public static long ParseLong(object o)
		{
			if(o == null) return 0L;
			if(o is string) return long.Parse((string)o, CultureInfo.InvariantCulture);
			return Convert.ToInt64(o, CultureInfo.InvariantCulture);
		}

		public static bool ParseBool(object o)
		{
			if(o == null) return false;
			if(o is bool) return (bool)o;
			var s = o as string;
			if(s != null) return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
			return Convert.ToInt64(o, CultureInfo.InvariantCulture) != 0L;
		}

		public static string ParseString(object o)
		{
			return ParseNullableString(o) ?? string.Empty;
		}

		public static string ParseNullableString(object o)
		{
			return o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		public static int? ParseNullableInt(object o)
		{
			return o == null ? (int?)null : ParseInt(o);
		}

		public static long? ParseNullableLong(object o)
		{
			return o == null ? (long?)null : ParseLong(o);
		}

		/// <summary>
		/// Builds each element of the list under key through parse.
		/// </summary>
		public static List<T> GetList<T>(Dictionary<string, object> dict, string key, Func<object, T> parse)
		{
			var result = new List<T>();
			var items = GetItem(dict, key) as System.Collections.IList;
			if(items != null) {
				foreach(object item in items) {
					result.Add(parse(item));
				}
			}
			return result;
		}

		public static List<object> SerializeList<T>(List<T> list) where T : IDLiteBase
		{
			if(list == null) return null;
			return list.ConvertAll<object>(item => item == null ? null : item.Serialize());
		}

		// Some generated classes call the parsers as this.ParseX(o) or base.ParseX(o). With a
		// receiver C# 7.3 drops the static methods above and takes these; without one the
		// non-generic static methods win.
		protected int ParseInt<T>(T o) { return IDLiteBase.ParseInt(o); }
		protected long ParseLong<T>(T o) { return IDLiteBase.ParseLong(o); }
		protected bool ParseBool<T>(T o) { return IDLiteBase.ParseBool(o); }
		protected string ParseString<T>(T o) { return IDLiteBase.ParseString(o); }
		protected long? ParseNullableLong<T>(T o) { return IDLiteBase.ParseNullableLong(o); }
	}
}
