/*
 * Maps rows of the battle_tutorial_m table to immutable objects, one per row. LoadAll builds the
 * SELECT, runs it on the given connection and passes each row's columns by ordinal to the
 * constructor, so the column list, the ordinals and the constructor parameters must stay in the
 * same order. Only the two ids are required; every other column may be NULL, and then the field
 * holds null rather than a default.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleTutorialMaster
	{
		/// <summary>
		/// The column order here fixes the ordinals 0 to 16 read in LoadAll, so adding or moving a
		/// column means updating those indices and the constructor call together.
		/// </summary>
		private const string SELECT_STMT = "SELECT battle_tutorial_id, tutorial_id, battle_map_id, fog_enable, initial_battle_resource, battle_resource_add_interval, time_limit_sec, player_civ, player_age, player_deck_id, player_technology_pack_id, player_garrison_hp, enemy_civ, enemy_age, enemy_deck_id, enemy_technology_pack_id, enemy_garrison_hp FROM battle_tutorial_m";

		public readonly int battle_tutorial_id;
		public readonly int tutorial_id;
		/// <summary>
		/// The fields from battle_map_id down hold null when the row's column is NULL, so callers
		/// must check HasValue before using them.
		/// </summary>
		public readonly int? battle_map_id;
		public readonly bool? fog_enable;
		public readonly int? initial_battle_resource;
		public readonly int? battle_resource_add_interval;
		public readonly int? time_limit_sec;
		public readonly int? player_civ;
		public readonly int? player_age;
		public readonly int? player_deck_id;
		public readonly int? player_technology_pack_id;
		public readonly int? player_garrison_hp;
		public readonly int? enemy_civ;
		public readonly int? enemy_age;
		public readonly int? enemy_deck_id;
		public readonly int? enemy_technology_pack_id;
		public readonly int? enemy_garrison_hp;

		public BattleTutorialMaster(int battle_tutorial_id, int tutorial_id, int? battle_map_id, bool? fog_enable, int? initial_battle_resource, int? battle_resource_add_interval, int? time_limit_sec, int? player_civ, int? player_age, int? player_deck_id, int? player_technology_pack_id, int? player_garrison_hp, int? enemy_civ, int? enemy_age, int? enemy_deck_id, int? enemy_technology_pack_id, int? enemy_garrison_hp)
		{
			this.battle_tutorial_id = battle_tutorial_id;
			this.tutorial_id = tutorial_id;
			this.battle_map_id = battle_map_id;
			this.fog_enable = fog_enable;
			this.initial_battle_resource = initial_battle_resource;
			this.battle_resource_add_interval = battle_resource_add_interval;
			this.time_limit_sec = time_limit_sec;
			this.player_civ = player_civ;
			this.player_age = player_age;
			this.player_deck_id = player_deck_id;
			this.player_technology_pack_id = player_technology_pack_id;
			this.player_garrison_hp = player_garrison_hp;
			this.enemy_civ = enemy_civ;
			this.enemy_age = enemy_age;
			this.enemy_deck_id = enemy_deck_id;
			this.enemy_technology_pack_id = enemy_technology_pack_id;
			this.enemy_garrison_hp = enemy_garrison_hp;
		}

		/// <summary>
		/// This is a lazy iterator. The query runs on the first MoveNext rather than at the call,
		/// and it runs again on each new enumeration. The reader is disposed when the loop ends or
		/// the enumerator is disposed, so a foreach that stops early still releases it.
		/// </summary>
		public static IEnumerable<BattleTutorialMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A non-empty whereClause is appended after WHERE as written. For example,
			// "tutorial_id = 3" gives "... FROM battle_tutorial_m WHERE tutorial_id = 3", and the
			// default empty string selects the whole table.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Ordinals 0 and 1 are read directly. Ordinals 2 to 16 pass through IsDBNull
					// first, so a NULL column becomes null, and ordinal 3 is read as a bool.
					yield return new BattleTutorialMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2),
						reader.IsDBNull(3) ? (bool?)null : reader.GetBoolean(3),
						reader.IsDBNull(4) ? (int?)null : reader.GetInt32(4),
						reader.IsDBNull(5) ? (int?)null : reader.GetInt32(5),
						reader.IsDBNull(6) ? (int?)null : reader.GetInt32(6),
						reader.IsDBNull(7) ? (int?)null : reader.GetInt32(7),
						reader.IsDBNull(8) ? (int?)null : reader.GetInt32(8),
						reader.IsDBNull(9) ? (int?)null : reader.GetInt32(9),
						reader.IsDBNull(10) ? (int?)null : reader.GetInt32(10),
						reader.IsDBNull(11) ? (int?)null : reader.GetInt32(11),
						reader.IsDBNull(12) ? (int?)null : reader.GetInt32(12),
						reader.IsDBNull(13) ? (int?)null : reader.GetInt32(13),
						reader.IsDBNull(14) ? (int?)null : reader.GetInt32(14),
						reader.IsDBNull(15) ? (int?)null : reader.GetInt32(15),
						reader.IsDBNull(16) ? (int?)null : reader.GetInt32(16));
				}
			}
		}

		public override string ToString()
		{
			// Null fields print as nothing, so a row with no map shows "battle_map_id=," in the
			// output. A set fog_enable prints True or False.
			return "BattleTutorialMaster(battle_tutorial_id=" + battle_tutorial_id + ", tutorial_id=" + tutorial_id + ", battle_map_id=" + battle_map_id + ", fog_enable=" + fog_enable + ", initial_battle_resource=" + initial_battle_resource + ", battle_resource_add_interval=" + battle_resource_add_interval + ", time_limit_sec=" + time_limit_sec + ", player_civ=" + player_civ + ", player_age=" + player_age + ", player_deck_id=" + player_deck_id + ", player_technology_pack_id=" + player_technology_pack_id + ", player_garrison_hp=" + player_garrison_hp + ", enemy_civ=" + enemy_civ + ", enemy_age=" + enemy_age + ", enemy_deck_id=" + enemy_deck_id + ", enemy_technology_pack_id=" + enemy_technology_pack_id + ", enemy_garrison_hp=" + enemy_garrison_hp + ")";
		}
	}
}
