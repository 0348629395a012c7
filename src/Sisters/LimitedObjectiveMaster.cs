/*
 * Reads the limited_objective_m table into immutable LimitedObjectiveMaster records, one per row,
 * through LoadAll's lazy iterator. Columns are read by position, so SELECT_STMT and the ordinals
 * in LoadAll must stay in the same order. Name and Description return the stored keys passed
 * through Localizer.Translate on each read.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class LimitedObjectiveMaster
	{
		private const string SELECT_STMT = "SELECT id, limited_objective_term_m_id, name, objective_group, group_sort_id, description, criterion, reward_pack_id, title_id, visible_progress FROM limited_objective_m";

		public readonly int id;
		public readonly int limited_objective_term_m_id;
		public readonly string name;
		public readonly LimitedObjectiveGroup objective_group;
		public readonly int group_sort_id;
		public readonly string description;
		public readonly int criterion;
		public readonly int? reward_pack_id;
		public readonly int? title_id;
		public readonly bool visible_progress;

		public LimitedObjectiveMaster(int id, int limited_objective_term_m_id, string name, LimitedObjectiveGroup objective_group, int group_sort_id, string description, int criterion, int? reward_pack_id, int? title_id, bool visible_progress)
		{
			this.id = id;
			this.limited_objective_term_m_id = limited_objective_term_m_id;
			this.name = name;
			this.objective_group = objective_group;
			this.group_sort_id = group_sort_id;
			this.description = description;
			this.criterion = criterion;
			this.reward_pack_id = reward_pack_id;
			this.title_id = title_id;
			this.visible_progress = visible_progress;
		}

		public static IEnumerable<LimitedObjectiveMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// An empty whereClause selects the whole table. Otherwise the text becomes the WHERE
			// condition verbatim, e.g. "limited_objective_term_m_id = 5".
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// reward_pack_id and title_id are the only columns checked for NULL here. NULL
					// becomes a null int?, which ToString prints as nothing, e.g. "title_id=,".
					// The objective_group cast does not check that the integer is a declared
					// LimitedObjectiveGroup member.
					yield return new LimitedObjectiveMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						(LimitedObjectiveGroup)reader.GetInt32(3),
						reader.GetInt32(4),
						reader.GetString(5),
						reader.GetInt32(6),
						reader.IsDBNull(7) ? (int?)null : reader.GetInt32(7),
						reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8),
						reader.GetBoolean(9));
				}
			}
		}

		public override string ToString()
		{
			return "LimitedObjectiveMaster(id=" + id + ", limited_objective_term_m_id=" + limited_objective_term_m_id + ", name=" + name + ", objective_group=" + objective_group + ", group_sort_id=" + group_sort_id + ", description=" + description + ", criterion=" + criterion + ", reward_pack_id=" + reward_pack_id + ", title_id=" + title_id + ", visible_progress=" + visible_progress + ")";
		}

		public string Name { get { return Localizer.Translate(name); } }
		public string Description { get { return Localizer.Translate(description); } }
	}
}
