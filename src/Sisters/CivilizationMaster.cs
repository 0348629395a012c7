/*
 * Loads civilization_m, one row per civilization, with its name, three description keys, graphic
 * and jingle references, and a sort value. Text fields are stored as keys and only turned into
 * display text through Localizer.Translate when the matching property is read. The raw fields stay
 * available for ToString and for callers that need the key itself.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class CivilizationMaster
	{
		/// <summary>
		/// Eight columns, whose positions 0 to 7 the reader calls below follow exactly.
		/// </summary>
		private const string SELECT_STMT = "SELECT civilization_m_id, name, feature_description, details_description, startup_description, graphic, jingle, sort FROM civilization_m";

		public readonly int civilization_m_id;
		public readonly string name;
		public readonly string feature_description;
		public readonly string details_description;
		public readonly string startup_description;
		public readonly string graphic;
		public readonly string jingle;
		public readonly int sort;

		public CivilizationMaster(int civilization_m_id, string name, string feature_description, string details_description, string startup_description, string graphic, string jingle, int sort)
		{
			this.civilization_m_id = civilization_m_id;
			this.name = name;
			this.feature_description = feature_description;
			this.details_description = details_description;
			this.startup_description = startup_description;
			this.graphic = graphic;
			this.jingle = jingle;
			this.sort = sort;
		}

		public static IEnumerable<CivilizationMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// The six string columns are read with GetString and stored untranslated; sort
					// is only stored, since LoadAll imposes no ordering.
					yield return new CivilizationMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.GetString(2),
						reader.GetString(3),
						reader.GetString(4),
						reader.GetString(5),
						reader.GetString(6),
						reader.GetInt32(7));
				}
			}
		}

		public override string ToString()
		{
			return "CivilizationMaster(civilization_m_id=" + civilization_m_id + ", name=" + name + ", feature_description=" + feature_description + ", details_description=" + details_description + ", startup_description=" + startup_description + ", graphic=" + graphic + ", jingle=" + jingle + ", sort=" + sort + ")";
		}

		/// <summary>
		/// Read-only alias of civilization_m_id.
		/// </summary>
		public int ID { get { return civilization_m_id; } }
		/// <summary>
		/// Translated anew on each access rather than cached at load.
		/// </summary>
		public string Name { get { return Localizer.Translate(name); } }
		/// <summary>
		/// The feature, details and startup descriptions follow the same per-access translation as
		/// Name; graphic and jingle have no translating property.
		/// </summary>
		public string FeatureDescription { get { return Localizer.Translate(feature_description); } }
		public string DetailsDescription { get { return Localizer.Translate(details_description); } }
		public string StartupDescription { get { return Localizer.Translate(startup_description); } }
	}
}
