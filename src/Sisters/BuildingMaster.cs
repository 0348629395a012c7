/*
 * Holds one building_m row as an immutable record, and LoadAll streams such rows from SQLite by
 * adding an optional WHERE clause to a fixed select. The properties adapt the raw columns for
 * other code. Name passes the stored name through Localizer. gain_resource_type derives a produced
 * resource from building_category. StorageType looks up a building master in a repository by this
 * building's id and maps its resource type onto DataModel.ResourceType.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	public class BuildingMaster
	{
		private const string SELECT_STMT = "SELECT building_m_id, name, civilization_m_id, age, graphic, size_x, size_y, destroy_enabled, storage_enabled, sort, release_start, release_end, building_category, select_se, ambient_se FROM building_m";

		public readonly int building_m_id;
		public readonly string name;
		public readonly int? civilization_m_id;
		public readonly int age;
		public readonly string graphic;
		public readonly int size_x;
		public readonly int size_y;
		public readonly bool destroy_enabled;
		public readonly bool storage_enabled;
		public readonly int sort;
		public readonly int release_start;
		public readonly int release_end;
		public readonly BuildingCategory building_category;
		public readonly string select_se;
		public readonly string ambient_se;

		public BuildingMaster(int building_m_id, string name, int? civilization_m_id, int age, string graphic, int size_x, int size_y, bool destroy_enabled, bool storage_enabled, int sort, int release_start, int release_end, BuildingCategory building_category, string select_se, string ambient_se)
		{
			this.building_m_id = building_m_id;
			this.name = name;
			this.civilization_m_id = civilization_m_id;
			this.age = age;
			this.graphic = graphic;
			this.size_x = size_x;
			this.size_y = size_y;
			this.destroy_enabled = destroy_enabled;
			this.storage_enabled = storage_enabled;
			this.sort = sort;
			this.release_start = release_start;
			this.release_end = release_end;
			this.building_category = building_category;
			this.select_se = select_se;
			this.ambient_se = ambient_se;
		}

		/// <summary>
		/// Enumeration is deferred: the query is sent only when the first item is requested, and
		/// the reader stays open until the loop ends or the enumerator is disposed.
		/// </summary>
		public static IEnumerable<BuildingMaster> LoadAll(SqliteConnection conn, string whereClause = "")
		{
			string query;
			if (whereClause != string.Empty) {
				query = SELECT_STMT + " WHERE " + whereClause;
			} else {
				query = SELECT_STMT;
			}
			using (var reader = conn.ExecuteQuery(query)) {
				while (reader.Read()) {
					// Each ordinal must match its position in SELECT_STMT. Only civilization_m_id
					// (2) and graphic (4) are checked for NULL, so every other column is read as a
					// non-null value.
					yield return new BuildingMaster(
						reader.GetInt32(0),
						reader.GetString(1),
						reader.IsDBNull(2) ? (int?)null : reader.GetInt32(2),
						reader.GetInt32(3),
						reader.IsDBNull(4) ? null : reader.GetString(4),
						reader.GetInt32(5),
						reader.GetInt32(6),
						reader.GetBoolean(7),
						reader.GetBoolean(8),
						reader.GetInt32(9),
						reader.GetInt32(10),
						reader.GetInt32(11),
						(BuildingCategory)reader.GetInt32(12),
						reader.GetString(13),
						reader.GetString(14)
					);
				}
			}
		}

		/// <summary>
		/// Concatenating a null civilization_m_id adds nothing, so that field prints as an empty
		/// value. The enum prints by its member name.
		/// </summary>
		public override string ToString()
		{
			return "BuildingMaster(building_m_id=" + building_m_id +
				", name=" + name +
				", civilization_m_id=" + civilization_m_id +
				", age=" + age +
				", graphic=" + graphic +
				", size_x=" + size_x +
				", size_y=" + size_y +
				", destroy_enabled=" + destroy_enabled +
				", storage_enabled=" + storage_enabled +
				", sort=" + sort +
				", release_start=" + release_start +
				", release_end=" + release_end +
				", building_category=" + building_category +
				", select_se=" + select_se +
				", ambient_se=" + ambient_se +
				")";
		}

		/// <summary>
		/// Returns the translated form of the stored name; the name field still holds the
		/// untranslated value.
		/// </summary>
		public string Name {
			get {
				return Localizer.Translate(name);
			}
		}

		public int BuildingClassId {
			get {
				return building_m_id;
			}
		}

		public int SizeX {
			get {
				return size_x;
			}
		}

		public int SizeY {
			get {
				return size_y;
			}
		}

		/// <summary>
		/// Reads gain_resource_type from the master that the repository returns for
		/// BuildingClassId, not from this instance. No value gives NONE, the four known resources
		/// map one to one, and any other value throws NotImplementedException.
		/// </summary>
		public DataModel.ResourceType StorageType {
			get {
				var building = DataModelImplements.G.buildingMRepos.GetBuildingClassMaster(BuildingClassId);
				if (building.gain_resource_type.HasValue) {
					switch (building.gain_resource_type.Value) {
						case Sisters.ResourceType.food:
							return DataModel.ResourceType.FOOD;
						case Sisters.ResourceType.gold:
							return DataModel.ResourceType.GOLD;
						case Sisters.ResourceType.stone:
							return DataModel.ResourceType.STONE;
						case Sisters.ResourceType.wood:
							return DataModel.ResourceType.WOOD;
						default:
							throw new NotImplementedException();
					}
				} else {
					return DataModel.ResourceType.NONE;
				}
			}
		}

		/// <summary>
		/// Derived only from building_category. For example, produce_resource_wood yields wood,
		/// while any category outside the four produce_resource_ cases yields null.
		/// </summary>
		public ResourceType? gain_resource_type {
			get {
				switch (building_category) {
					case BuildingCategory.produce_resource_food: return ResourceType.food;
					case BuildingCategory.produce_resource_gold: return ResourceType.gold;
					case BuildingCategory.produce_resource_stone: return ResourceType.stone;
					case BuildingCategory.produce_resource_wood: return ResourceType.wood;
					default: return null;
				}
			}
		}
	}
}
