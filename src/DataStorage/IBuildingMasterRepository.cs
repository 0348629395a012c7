/*
 * Declares reads of building master data: class, level and max level, stock and gain, soldier
 * training and stock, graphics, limits, discounts, technologies, market rates, city expansion cost
 * and wonder levels. Most rows are keyed by a building id together with a level, age or
 * civilization.
 */
using Sisters;
using System.Collections.Generic;

namespace DataStorage
{
	public interface IBuildingMasterRepository
	{
		BuildingMaster GetBuildingClassMaster(int buildingClassId);
		IEnumerable<BuildingMaster> GetBuildingClassMasterList();
		BuildingLevelMaster GetBuildingLevelMaster(int buildingClassId, int level);
		BuildingLevelMaster GetBuildingMaxLevelMaster(int buildingClassId);
		BuildingResourceStockMaster GetBuildingResourceStockMaster(int buildingClassId, int level);
		BuildingResourceGainMaster GetBuildingResourceGainMaster(int buildingClassId, int level);
		BuildingSoldierTrainingTypeMaster GetBuildingSoldierTrainingTypeMaster(int building_m_id, int battle_soldier_m_id);
		IEnumerable<BuildingSoldierTrainingTypeMaster> GetBuildingSoldierTrainingTypeMasterList(int building_m_id);
		BuildingSoldierTrainingLevelMaster GetBuildingSoldierTrainingLevelMaster(int building_m_id, int building_level);
		BuildingSoldierStockMaster GetBuildingSoldierStockMaster(int building_m_id, int building_level);
		BuildingGraphicMaster GetBuildingGraphicMaster(int building_m_id, int age);
		BuildingUnderlayGraphicMaster GetBuildingUnderlayGraphicMaster(int building_m_id, int civilization_m_id, int age);
		BuildingLimitMaster GetBuildingLimitMaster(int buildingClassId, int player_level);
		/// <summary>
		/// Returns a nullable int, so it can yield no next level for the given player_level.
		/// </summary>
		int? GetBuildingLimitOpenNextLevel(int buildingClassId, int player_level);
		/// <summary>
		/// The discount is chosen by building, civilization and a long time value passed in.
		/// </summary>
		BuildingDiscountMaster GetBuildingDiscountMaster(int building_m_id, int civilization_m_id, long time);
		IEnumerable<BuildingTechnologyMaster> GetSortedBuildingTechnologyMasterList(int building_m_id);
		BuildingTechnologyMaster GetBuildingTechnology(int technology_m_id);
		/// <summary>
		/// Both methods map a soldier id to the int id of a building class, one for cost and one
		/// for period.
		/// </summary>
		int GetBuildingClassIdForCost(int battle_soldier_m_id);
		int GetBuildingClassIdForPeriod(int battle_soldier_m_id);
		/// <summary>
		/// The trade rate is an int keyed by a giving type and a taking type.
		/// </summary>
		int GetBuildingMarketPlaceTradeRate(int givingType, int takingType);
		/// <summary>
		/// Expansion cost is chosen by how many expand objects have been destroyed and by the
		/// object's x and y size.
		/// </summary>
		CityExpandObjectCostMaster GetCityExpandObjectCostMaster(int expand_object_destroyed_count, int size_x, int size_y);
		BuildingWonderLevelMaster GetBuildingWonderMaster(int building_level);
	}
}
