/*
 * One read-only row of the battle_map_m table, plus LoadAll, which runs the SELECT and yields one
 * instance per row. LoadAll reads the columns by position and casts the weather, effect and
 * use-target integers to their enums.
 */
using System.Collections.Generic;

namespace Sisters
{
	public class BattleMapMaster
	{
		/// <summary>
		/// The column order here is the order in which LoadAll reads by index, so adding or moving
		/// a column means changing both places.
		/// </summary>
		private const string SELECT_STMT = "SELECT id, map_data, description, weather, map_object, effect, time_limit_sec, use_target, size_x, size_y FROM battle_map_m";

		public readonly int id;
		public readonly int map_data;
		public readonly string description;
		public readonly MapWeatherType weather;
		public readonly int map_object;
		public readonly MapEffectType effect;
		public readonly int time_limit_sec;
		public readonly MapUseTargetType use_target;
		public readonly int size_x;
		public readonly int size_y;

		public BattleMapMaster(int id, int map_data, string description, MapWeatherType weather, int map_object, MapEffectType effect, int time_limit_sec, MapUseTargetType use_target, int size_x, int size_y)
		{
			this.id = id;
			this.map_data = map_data;
			this.description = description;
			this.weather = weather;
			this.map_object = map_object;
			this.effect = effect;
			this.time_limit_sec = time_limit_sec;
			this.use_target = use_target;
			this.size_x = size_x;
			this.size_y = size_y;
		}

		public static IEnumerable<BattleMapMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			// A where clause is appended after WHERE as given, e.g. "id = 3" gives ... FROM
			// battle_map_m WHERE id = 3. The default reads every row.
			string query = whereClause != string.Empty ? SELECT_STMT + " WHERE " + whereClause : SELECT_STMT;
			// This is an iterator, so the query runs on the first MoveNext rather than on the
			// call. The reader is disposed when enumeration ends or the enumerator is disposed, so
			// the connection must stay open until then.
			using(SqliteReader reader = conn.ExecuteQuery(query)) {
				while(reader.Read()) {
					// Casting an int to an enum never fails, so a value in the table that the enum
					// does not name becomes an unnamed enum value.
					yield return new BattleMapMaster(
						reader.GetInt32(0),
						reader.GetInt32(1),
						reader.GetString(2),
						(MapWeatherType)reader.GetInt32(3),
						reader.GetInt32(4),
						(MapEffectType)reader.GetInt32(5),
						reader.GetInt32(6),
						(MapUseTargetType)reader.GetInt32(7),
						reader.GetInt32(8),
						reader.GetInt32(9));
				}
			}
		}

		public override string ToString()
		{
			return "BattleMapMaster(id=" + id + ", map_data=" + map_data + ", description=" + description + ", weather=" + weather + ", map_object=" + map_object + ", effect=" + effect + ", time_limit_sec=" + time_limit_sec + ", use_target=" + use_target + ", size_x=" + size_x + ", size_y=" + size_y + ")";
		}
	}
}
