/*
 * Describes one building in another player's city: its position, status, level and civilization,
 * read from and written back to a string-keyed dictionary with eight keys. It also answers
 * DataModel.IOtherBuilding, partly from its fields and partly from building master data. That data
 * is looked up through DataModelImplements.G.buildingMRepos by building_m_id, and by level as well
 * for the description texts, afresh on every property read.
 */
namespace Sisters
{
	[System.Serializable]
	public class OtherBuildingData : IDLiteBase , DataModel.IOtherBuilding
	{
		public int id;
		public int building_m_id;
		public int x;
		public int y;
		/// <summary>
		/// Held as an enum but carried as an int in the dictionary, in both directions.
		/// </summary>
		public BuildingStatus status;
		public int level;
		public int civilization_m_id;
		public int civilization_graphic_id;

		public OtherBuildingData(int id, int building_m_id, int x, int y, BuildingStatus status, int level, int civilization_m_id, int civilization_graphic_id)
		{
			this.id = id;
			this.building_m_id = building_m_id;
			this.x = x;
			this.y = y;
			this.status = status;
			this.level = level;
			this.civilization_m_id = civilization_m_id;
			this.civilization_graphic_id = civilization_graphic_id;
		}
		/// <summary>
		/// Each key fills one field; status is parsed as an int and cast to BuildingStatus,
		/// matching the int that Serialize writes.
		/// </summary>
		public OtherBuildingData(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.id = this.ParseInt(IDLiteBase.GetItem(dict, "id"));
			this.building_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "building_m_id"));
			this.x = this.ParseInt(IDLiteBase.GetItem(dict, "x"));
			this.y = this.ParseInt(IDLiteBase.GetItem(dict, "y"));
			this.status = (BuildingStatus)this.ParseInt(IDLiteBase.GetItem(dict, "status"));
			this.level = this.ParseInt(IDLiteBase.GetItem(dict, "level"));
			this.civilization_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "civilization_m_id"));
			this.civilization_graphic_id = this.ParseInt(IDLiteBase.GetItem(dict, "civilization_graphic_id"));
		}
		/// <summary>
		/// Covers all eight fields in declaration order, with status printed through the enum's
		/// ToString.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"OtherBuildingData(id=",
				this.id,
				", building_m_id=",
				this.building_m_id,
				", x=",
				this.x,
				", y=",
				this.y,
				", status=",
				this.status,
				", level=",
				this.level,
				", civilization_m_id=",
				this.civilization_m_id,
				", civilization_graphic_id=",
				this.civilization_graphic_id,
				")"
			});
		}
		/// <summary>
		/// Writes the same eight keys the dictionary constructor reads, with status cast back to
		/// int, so the two round-trip without loss.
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
					"status",
					(int)this.status
				},
				{
					"level",
					this.level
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

		/// <summary>
		/// Returns the instance id, not the master id; BuildingClassId returns building_m_id.
		/// </summary>
		public int BuildingId { get { return this.id; } }

		// 建物マスターID
		public int BuildingClassId
		{
			get { return this.building_m_id; }
		}

		// x座標
		public int X
		{
			get { return this.x; }
		}
		// y座標
		public int Y
		{
			get { return this.y; }
		}
		//建物の状態
		public BuildingStatus Status
		{
			get { return this.status; }
		}
		// 建物のレベル
		public int Level
		{
			get { return this.level; }
		}

		public int CivilizationId { get { return this.civilization_m_id; } }
		public int CivilizationGraphicId { get { return this.civilization_graphic_id; } }

		/// <summary>
		/// Resolved from the repository on each access; BuildingCategory, SelectSE, AmbientSE and
		/// Name each call it again, so each of them performs its own lookup.
		/// </summary>
		private BuildingMaster BuildingMaster
		{
			get { return DataModelImplements.G.buildingMRepos.GetBuildingClassMaster(this.BuildingClassId); }
		}
		/// <summary>
		/// Keyed by both the class id and the current level, so the description texts follow the
		/// level: a building_m_id at level 2 is looked up with (building_m_id, 2), and at level 3
		/// with (building_m_id, 3).
		/// </summary>
		private BuildingLevelMaster CurrentLevelMaster
		{
			get { return DataModelImplements.G.buildingMRepos.GetBuildingLevelMaster(BuildingClassId, this.Level); }
		}

		public BuildingCategory BuildingCategory { get { return this.BuildingMaster.building_category; } }
		public string SelectSE { get { return this.BuildingMaster.select_se; } }
		public string AmbientSE { get { return this.BuildingMaster.ambient_se; } }
		public string Name { get { return this.BuildingMaster.Name; } }

		// 説明.
		public string Description { get { return this.CurrentLevelMaster.Description; } }
		public string ShortDescription { get { return this.CurrentLevelMaster.ShortDescription; } }
	}
}
