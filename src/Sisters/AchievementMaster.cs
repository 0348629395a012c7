/*
 * Holds one immutable row of achievement_m and reads such rows from SQLite. LoadAll selects six
 * fixed columns, optionally narrowed by caller-supplied WHERE text. It lazily turns each reader
 * row into an AchievementMaster whose constructor copies the values into readonly fields. ToString
 * renders every field by name.
 */
using System.Collections.Generic;
using DataModel;

namespace Sisters
{
	public class AchievementMaster
	{
		/// <summary>
		/// The column order here fixes the ordinals LoadAll reads, 0 for achievement_m_id through 5
		/// for game_center_id; reordering columns means changing the reader indices too.
		/// </summary>
		private const string SELECT_STMT =
            "SELECT achievement_m_id, achievement_type, custom_value, incremental_value, google_play_id, game_center_id" +
			" FROM achievement_m";

		public readonly int achievement_m_id;
		/// <summary>
		/// Cast from the stored integer without range checking, so an undefined value loads as an
		/// unnamed AchievementType.
		/// </summary>
		public readonly AchievementType achievement_type;
		public readonly int custom_value;
		public readonly int incremental_value;
		public readonly string google_play_id;
		public readonly string game_center_id;

		public AchievementMaster(int achievement_m_id, AchievementType achievement_type, int custom_value, int incremental_value, string google_play_id, string game_center_id)
		{
			this.achievement_m_id = achievement_m_id;
			this.achievement_type = achievement_type;
			this.custom_value = custom_value;
			this.incremental_value = incremental_value;
			this.google_play_id = google_play_id;
			this.game_center_id = game_center_id;
		}

		/// <summary>
		/// Iterator method: no query runs until enumeration starts, and the reader is disposed when
		/// enumeration ends or when the enumerator is disposed early.
		/// </summary>
		public static IEnumerable<AchievementMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT achievement_m_id, achievement_type, custom_value, incremental_value, google_play_id, game_center_id" +
					" FROM achievement_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					yield return new AchievementMaster(
						achievement_m_id: reader.GetInt32(0),
						achievement_type: (AchievementType)reader.GetInt32(1),
						custom_value: reader.GetInt32(2),
						incremental_value: reader.GetInt32(3),
						google_play_id: reader.GetString(4),
						game_center_id: reader.GetString(5)
                        );
				}
			}
		}

		public override string ToString()
		{
			return "AchievementMaster(achievement_m_id=" +
				achievement_m_id +
				 ", " + "achievement_type=" +
				achievement_type +
				 ", " + "custom_value=" +
				custom_value +
				 ", " + "incremental_value=" +
				incremental_value +
				 ", " + "google_play_id=" +
				google_play_id +
				 ", " + "game_center_id=" +
				game_center_id +
				")";
		}
	}
}
