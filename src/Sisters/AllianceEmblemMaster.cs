/*
 * Loads alliance emblem definitions from alliance_emblem_m into immutable objects. LoadAll selects
 * six columns, appends the caller's WHERE text when it is non-empty, and yields objects lazily as
 * the reader advances. Name and Description translate the stored keys on each access, while the
 * raw fields keep the untranslated keys.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AllianceEmblemMaster
	{
		private const string SELECT_STMT =
            "SELECT id, name, description, graphic, obtain_type, alliance_level" +
			" FROM alliance_emblem_m";

		public readonly int id;
		public readonly string name;
		public readonly string description;
		public readonly string graphic;
		/// <summary>
		/// Read as an integer and cast without validation to AllianceEmblemObtainType.
		/// </summary>
		public readonly AllianceEmblemObtainType obtain_type;
		public readonly int alliance_level;

		public AllianceEmblemMaster(int id, string name, string description, string graphic, AllianceEmblemObtainType obtain_type, int alliance_level)
		{
			this.id = id;
			this.name = name;
			this.description = description;
			this.graphic = graphic;
			this.obtain_type = obtain_type;
			this.alliance_level = alliance_level;
		}

		public static IEnumerable<AllianceEmblemMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			// Only an empty string selects the unfiltered query; any other text, including
			// whitespace, is placed verbatim after WHERE.
			if(whereClause != string.Empty)
				query = "SELECT id, name, description, graphic, obtain_type, alliance_level" +
					" FROM alliance_emblem_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AllianceEmblemMaster(
						id: reader.GetInt32(0),
						name: reader.GetString(1),
						description: reader.GetString(2),
						graphic: reader.GetString(3),
						obtain_type: (AllianceEmblemObtainType)reader.GetInt32(4),
						alliance_level: reader.GetInt32(5)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AllianceEmblemMaster(id=" +
				id +
				 ", " + "name=" +
				name +
				 ", " + "description=" +
				description +
				 ", " + "graphic=" +
				graphic +
				 ", " + "obtain_type=" +
				obtain_type +
				 ", " + "alliance_level=" +
				alliance_level +
				")";
		}

		/// <summary>
		/// Not cached: every read calls Localizer.Translate on name again.
		/// </summary>
		public string Name
		{
			get { return Localizer.Translate(name); }
		}

		public string Description
		{
			get { return Localizer.Translate(description); }
		}
	}
}
