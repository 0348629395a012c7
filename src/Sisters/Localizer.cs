using System.Collections.Generic;

namespace Sisters
{
	/// <summary>
	/// Texts of the dictionary master (dic_m: dic_key and one column a language, named as
	/// LanguageCode), read once for the device language. Master rows name their texts by these
	/// keys.
	/// </summary>
	public static class Localizer
	{
		private static Dictionary<string, string> texts = new Dictionary<string, string>();

		/// <summary>
		/// Reads the column of the language; runs on the master setup thread before any text is
		/// shown from the masters.
		/// </summary>
		public static void Initialize(SqliteConnection conn, LanguageCode lang)
		{
			var loaded = new Dictionary<string, string>();
			// The column name comes from the enum, never from outside input.
			using (SqliteReader reader = conn.ExecuteQuery("SELECT dic_key, " + lang.ToString() + " FROM dic_m"))
			{
				while (reader.Read())
				{
					loaded[reader.GetString(0)] = reader.IsDBNull(1) ? string.Empty : reader.GetString(1);
				}
			}
			texts = loaded;
		}

		/// <summary>
		/// Text of a dictionary key; anything that is no key comes back unchanged, and null as an
		/// empty text.
		/// </summary>
		public static string Translate(string key)
		{
			if (key == null) { return string.Empty; }
			string text;
			return texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
