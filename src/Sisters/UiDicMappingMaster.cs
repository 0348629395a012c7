/*
 * Loads ui_key and dic_key pairs from ui_dic_mapping_m through LoadAll, and DicKey gives dic_key
 * translated by Localizer.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class UiDicMappingMaster
	{
		private const string SELECT_STMT = "SELECT ui_key, dic_key FROM ui_dic_mapping_m";

		public readonly string ui_key;
		public readonly string dic_key;

		public UiDicMappingMaster(string ui_key, string dic_key)
		{
			this.ui_key = ui_key;
			this.dic_key = dic_key;
		}

		public static IEnumerable<UiDicMappingMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new UiDicMappingMaster(
						reader.GetString(0),
						reader.GetString(1));
				}
			}
		}

		public override string ToString()
		{
			return "UiDicMappingMaster(ui_key=" + ui_key + ", dic_key=" + dic_key + ")";
		}

		/// <summary>
		/// Localizer.Translate runs on every read and nothing is cached here, while dic_key keeps
		/// the raw key.
		/// </summary>
		public string DicKey { get { return Localizer.Translate(dic_key); } }
	}
}
