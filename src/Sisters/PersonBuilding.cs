/*
 * Holds one of the player's own building records: ids, grid position, level_value, a received
 * civ-exp level, five long fields whose names end in _at, and civilization ids. The dictionary
 * constructor and Serialize use the same thirteen keys and types, so reading a dictionary and
 * serializing it again reproduces those keys. Unlike OtherBuildingData it has no properties and no
 * master lookups, so callers read the public fields directly.
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonBuilding : IDLiteBase
	{
		public int id;
		public int building_m_id;
		public int x;
		public int y;
		/// <summary>
		/// The key is "level_value", not "level" as in OtherBuildingData; the constructor never
		/// reads a "level" key.
		/// </summary>
		public int level_value;
		public long built_at;
		public long removed_at;
		public long raised_level_at;
		public long harvested_at;
		public int received_civ_exp_level;
		public long received_civ_exp_at;
		public int civilization_m_id;
		public int civilization_graphic_id;
		/// <summary>
		/// Takes thirteen parameters in field order; adjacent int and long parameters are easy to
		/// swap, because the compiler accepts an int where a long is expected.
		/// </summary>
		public PersonBuilding(int id, int building_m_id, int x, int y, int level_value, long built_at, long removed_at, long raised_level_at, long harvested_at, int received_civ_exp_level, long received_civ_exp_at, int civilization_m_id, int civilization_graphic_id)
		{
			this.id = id;
			this.building_m_id = building_m_id;
			this.x = x;
			this.y = y;
			this.level_value = level_value;
			this.built_at = built_at;
			this.removed_at = removed_at;
			this.raised_level_at = raised_level_at;
			this.harvested_at = harvested_at;
			this.received_civ_exp_level = received_civ_exp_level;
			this.received_civ_exp_at = received_civ_exp_at;
			this.civilization_m_id = civilization_m_id;
			this.civilization_graphic_id = civilization_graphic_id;
		}
		public PersonBuilding(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.id = this.ParseInt(IDLiteBase.GetItem(dict, "id"));
			this.building_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "building_m_id"));
			this.x = this.ParseInt(IDLiteBase.GetItem(dict, "x"));
			this.y = this.ParseInt(IDLiteBase.GetItem(dict, "y"));
			this.level_value = this.ParseInt(IDLiteBase.GetItem(dict, "level_value"));
			// The five fields ending in _at are read with ParseLong; every other field is read
			// with ParseInt.
			this.built_at = this.ParseLong(IDLiteBase.GetItem(dict, "built_at"));
			this.removed_at = this.ParseLong(IDLiteBase.GetItem(dict, "removed_at"));
			this.raised_level_at = this.ParseLong(IDLiteBase.GetItem(dict, "raised_level_at"));
			this.harvested_at = this.ParseLong(IDLiteBase.GetItem(dict, "harvested_at"));
			this.received_civ_exp_level = this.ParseInt(IDLiteBase.GetItem(dict, "received_civ_exp_level"));
			this.received_civ_exp_at = this.ParseLong(IDLiteBase.GetItem(dict, "received_civ_exp_at"));
			this.civilization_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "civilization_m_id"));
			this.civilization_graphic_id = this.ParseInt(IDLiteBase.GetItem(dict, "civilization_graphic_id"));
		}
		/// <summary>
		/// Lists all thirteen fields in declaration order for debugging output.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"PersonBuilding(id=",
				this.id,
				", building_m_id=",
				this.building_m_id,
				", x=",
				this.x,
				", y=",
				this.y,
				", level_value=",
				this.level_value,
				", built_at=",
				this.built_at,
				", removed_at=",
				this.removed_at,
				", raised_level_at=",
				this.raised_level_at,
				", harvested_at=",
				this.harvested_at,
				", received_civ_exp_level=",
				this.received_civ_exp_level,
				", received_civ_exp_at=",
				this.received_civ_exp_at,
				", civilization_m_id=",
				this.civilization_m_id,
				", civilization_graphic_id=",
				this.civilization_graphic_id,
				")"
			});
		}
		/// <summary>
		/// Mirrors the constructor key for key; adding a field means adding it to the constructor,
		/// ToString and here together.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"id",
					this.id
				},
				{
					"building_m_id",
					this.building_m_id
				},
				{
					"x",
					this.x
				},
				{
					"y",
					this.y
				},
				{
					"level_value",
					this.level_value
				},
				{
					"built_at",
					this.built_at
				},
				{
					"removed_at",
					this.removed_at
				},
				{
					"raised_level_at",
					this.raised_level_at
				},
				{
					"harvested_at",
					this.harvested_at
				},
				{
					"received_civ_exp_level",
					this.received_civ_exp_level
				},
				{
					"received_civ_exp_at",
					this.received_civ_exp_at
				},
				{
					"civilization_m_id",
					this.civilization_m_id
				},
				{
					"civilization_graphic_id",
					this.civilization_graphic_id
				}
			};
		}
	}
}
