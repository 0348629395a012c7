/*
 * Loads arena class definitions from arena_class_m into immutable objects carrying a class type,
 * point thresholds, rank-change counters and an optional reward pack id. LoadAll maps each row by
 * position and turns a NULL arena_reward_pack_id into a null int?. NextClassType gives the class
 * that follows this row's type, and Name translates the stored name key.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class ArenaClassMaster
	{
		private const string SELECT_STMT =
            "SELECT arena_m_id, arena_class_type, name, fluctuation_point, upper_point, rank_up_battle_count, rank_up_win_count, rank_down_battle_count, rank_down_lose_count, arena_reward_pack_id" +
			" FROM arena_class_m";

		public readonly int arena_m_id;
		public readonly ArenaClassType arena_class_type;
		public readonly string name;
		public readonly int fluctuation_point;
		public readonly int upper_point;
		public readonly int rank_up_battle_count;
		public readonly int rank_up_win_count;
		public readonly int rank_down_battle_count;
		public readonly int rank_down_lose_count;
		/// <summary>
		/// Nullable: a NULL column yields null rather than 0, so callers must check HasValue before
		/// using it.
		/// </summary>
		public readonly int? arena_reward_pack_id;

		public ArenaClassMaster(int arena_m_id, ArenaClassType arena_class_type, string name, int fluctuation_point, int upper_point, int rank_up_battle_count, int rank_up_win_count, int rank_down_battle_count, int rank_down_lose_count, int? arena_reward_pack_id)
		{
			this.arena_m_id = arena_m_id;
			this.arena_class_type = arena_class_type;
			this.name = name;
			this.fluctuation_point = fluctuation_point;
			this.upper_point = upper_point;
			this.rank_up_battle_count = rank_up_battle_count;
			this.rank_up_win_count = rank_up_win_count;
			this.rank_down_battle_count = rank_down_battle_count;
			this.rank_down_lose_count = rank_down_lose_count;
			this.arena_reward_pack_id = arena_reward_pack_id;
		}

		public static IEnumerable<ArenaClassMaster> LoadAll(SqliteConnection conn, string whereClause="")
        {
			string query;
			if(whereClause != string.Empty)
				query = "SELECT arena_m_id, arena_class_type, name, fluctuation_point, upper_point, rank_up_battle_count, rank_up_win_count, rank_down_battle_count, rank_down_lose_count, arena_reward_pack_id" +
					" FROM arena_class_m" + " WHERE " + whereClause;
			else
				query = SELECT_STMT;
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Only column 9 is tested with IsDBNull; the other nine columns are read
					// directly as non-null values.
					yield return new ArenaClassMaster(
						arena_m_id: reader.GetInt32(0),
						arena_class_type: (ArenaClassType)reader.GetInt32(1),
						name: reader.GetString(2),
						fluctuation_point: reader.GetInt32(3),
						upper_point: reader.GetInt32(4),
						rank_up_battle_count: reader.GetInt32(5),
						rank_up_win_count: reader.GetInt32(6),
						rank_down_battle_count: reader.GetInt32(7),
						rank_down_lose_count: reader.GetInt32(8),
						arena_reward_pack_id: reader.IsDBNull(9) ? (int?) null : reader.GetInt32(9)
                        );
				}
			}
		}

		/// <summary>
		/// A null arena_reward_pack_id concatenates as an empty string, so the text ends with
		/// "arena_reward_pack_id=)".
		/// </summary>
		public override string ToString()
		{
			return "ArenaClassMaster(arena_m_id=" +
				arena_m_id +
				 ", " + "arena_class_type=" +
				arena_class_type +
				 ", " + "name=" +
				name +
				 ", " + "fluctuation_point=" +
				fluctuation_point +
				 ", " + "upper_point=" +
				upper_point +
				 ", " + "rank_up_battle_count=" +
				rank_up_battle_count +
				 ", " + "rank_up_win_count=" +
				rank_up_win_count +
				 ", " + "rank_down_battle_count=" +
				rank_down_battle_count +
				 ", " + "rank_down_lose_count=" +
				rank_down_lose_count +
				 ", " + "arena_reward_pack_id=" +
				arena_reward_pack_id +
				")";
		}

		/// <summary>
		/// Maps the current class type to the next one: beginner gives amateur and amateur gives
		/// pro. Every other type, including pro and masters themselves, gives masters, so masters
		/// is the fixed top of the chain.
		/// </summary>
		public ArenaClassType NextClassType
		{
			get
			{
				switch (arena_class_type) {
				case ArenaClassType.beginner:
					return ArenaClassType.amateur;
				case ArenaClassType.amateur:
					return ArenaClassType.pro;
				// The default also absorbs any unlisted or out-of-range value produced by the
				// unchecked cast in LoadAll.
				default:
					return ArenaClassType.masters;
				}
			}
		}

		/// <summary>
		/// Translated on each access; the name field stays the raw key.
		/// </summary>
		public string Name
		{ 
			get { return Localizer.Translate(name); }
		}
	}
}
