/*
 * Loads objective_group_unlock_m rows as immutable records yielded lazily by LoadAll. Each row
 * ties an ObjectiveGroup value to the integer id of a required objective.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ObjectiveGroupUnlockMaster
	{
		private const string SELECT_STMT = "SELECT id, requires_objective_id FROM objective_group_unlock_m";

		/// <summary>
		/// Set by casting column 0's integer to ObjectiveGroup. The cast accepts values the enum
		/// does not declare, and ToString then prints the number.
		/// </summary>
		public readonly ObjectiveGroup id;
		public readonly int requires_objective_id;

		public ObjectiveGroupUnlockMaster(ObjectiveGroup id, int requires_objective_id)
		{
			this.id = id;
			this.requires_objective_id = requires_objective_id;
		}

		public static IEnumerable<ObjectiveGroupUnlockMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ObjectiveGroupUnlockMaster(
						(ObjectiveGroup)reader.GetInt32(0),
						reader.GetInt32(1));
				}
			}
		}

		public override string ToString()
		{
			return "ObjectiveGroupUnlockMaster(id=" + id + ", requires_objective_id=" + requires_objective_id + ")";
		}
	}
}
