/*
 * Loads per-level alliance data (level, max_member, need_exp) from alliance_level_m as immutable
 * objects. LoadAll yields one object per row in whatever order the query returns, because the
 * fixed text adds no ORDER BY. Callers that want level order must sort the objects themselves.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class AllianceLevelMaster
	{
		private const string SELECT_STMT =
            "SELECT level, max_member, need_exp" +
			" FROM alliance_level_m";

		public readonly int level;
		public readonly int max_member;
		public readonly int need_exp;

		public AllianceLevelMaster(int level, int max_member, int need_exp)
		{
			this.level = level;
			this.max_member = max_member;
			this.need_exp = need_exp;
		}

		/// <summary>
		/// Passing an empty whereClause, the default, reads the whole table.
		/// </summary>
		public static IEnumerable<AllianceLevelMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT level, max_member, need_exp" +
					" FROM alliance_level_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AllianceLevelMaster(
						level: reader.GetInt32(0),
						max_member: reader.GetInt32(1),
						need_exp: reader.GetInt32(2)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AllianceLevelMaster(level=" +
				level +
				 ", " + "max_member=" +
				max_member +
				 ", " + "need_exp=" +
				need_exp +
				")";
		}
	}
}
