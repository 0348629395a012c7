/*
 * Reads the arena_m table into immutable ArenaMaster objects, each holding an id,
 * masters_lose_point_coefficient and play_suspend_days. LoadAll streams one object per row and
 * adds the caller's WHERE text when it is non-empty. Nothing here picks a single row, so that
 * choice falls to callers.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ArenaMaster
	{
		private const string SELECT_STMT =
            "SELECT id, masters_lose_point_coefficient, play_suspend_days" +
			" FROM arena_m";

		public readonly int id;
		/// <summary>
		/// Stored as a plain int exactly as read; this class applies no scaling.
		/// </summary>
		public readonly int masters_lose_point_coefficient;
		public readonly int play_suspend_days;

		public ArenaMaster(int id, int masters_lose_point_coefficient, int play_suspend_days)
		{
			this.id = id;
			this.masters_lose_point_coefficient = masters_lose_point_coefficient;
			this.play_suspend_days = play_suspend_days;
		}

		public static IEnumerable<ArenaMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT id, masters_lose_point_coefficient, play_suspend_days" +
					" FROM arena_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new ArenaMaster(
						id: reader.GetInt32(0),
						masters_lose_point_coefficient: reader.GetInt32(1),
						play_suspend_days: reader.GetInt32(2)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "ArenaMaster(id=" +
				id +
				 ", " + "masters_lose_point_coefficient=" +
				masters_lose_point_coefficient +
				 ", " + "play_suspend_days=" +
				play_suspend_days +
				")";
		}
	}
}
