/*
 * Reads battle_ai_setting_m into immutable objects holding an id plus found_object_record_num and
 * found_object_record_time. LoadAll runs the three-column SELECT and appends WHERE text only for a
 * non-empty whereClause. It yields one object per row and keeps the reader open until enumeration
 * stops.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleAISettingMaster
	{
		private const string SELECT_STMT =
            "SELECT id, found_object_record_num, found_object_record_time" +
			" FROM battle_ai_setting_m";

		public readonly int id;
		/// <summary>
		/// Both values are plain ints as stored; this class does not fix their units.
		/// </summary>
		public readonly int found_object_record_num;
		public readonly int found_object_record_time;

		public BattleAISettingMaster(int id, int found_object_record_num, int found_object_record_time)
		{
			this.id = id;
			this.found_object_record_num = found_object_record_num;
			this.found_object_record_time = found_object_record_time;
		}

		public static IEnumerable<BattleAISettingMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT id, found_object_record_num, found_object_record_time" +
					" FROM battle_ai_setting_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinals 0, 1 and 2 follow id, found_object_record_num and
					// found_object_record_time in the SELECT.
					yield return new BattleAISettingMaster(
						id: reader.GetInt32(0),
						found_object_record_num: reader.GetInt32(1),
						found_object_record_time: reader.GetInt32(2)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "BattleAISettingMaster(id=" +
				id +
				 ", " + "found_object_record_num=" +
				found_object_record_num +
				 ", " + "found_object_record_time=" +
				found_object_record_time +
				")";
		}
	}
}
