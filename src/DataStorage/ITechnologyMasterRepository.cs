/*
 * Read access to technology and civilization master data, looked up by ids, civilization age,
 * levels, resource or soldier types, or tile mesh coordinates. Single-row getters return one
 * master record, and list getters return IEnumerable sequences. The battle strengthen queries come
 * in two forms. Civilization-based ones take a civilization id and age. Technology-based ones take
 * a list of technology ids (myTechs) and filter by building, weapon category or soldier type.
 * getBattleSoldierCategory returns a SoldierType-to-SoldierCategory dictionary, which converts a
 * soldier type into the SoldierCategory that GetCivilizationBattleSoldierStrengthenMaster takes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sisters;

namespace DataStorage
{
	public interface ITechnologyMasterRepository
	{
		CivilizationAgeMaster GetCivilizationAgeMaster(int civilizationId, int age);

		CivilizationMaster GetCivilizationMaster(int civilizationId);

		/// <summary>
		/// Unlike the overload above, which returns one row for an id, this overload takes no key
		/// and returns a sequence of CivilizationMaster.
		/// </summary>
		IEnumerable<CivilizationMaster> GetCivilizationMaster();

		CivilizationLevelMaster GetCivilizationLevelMaster(int civilization_m_id, int level);

		int GetCivilizationMaxLevel(int civilization_m_id);

		IEnumerable<CivilizationBattleBuildingStrengthenMaster> GetCivilizationBattleBuildingStrengthenMaster(int civ, int age, BattleBuildingType buildingType);

		/// <summary>
		/// Takes a whole BattleWeaponSiegeMaster rather than an id or category, whereas the
		/// technology-based weapon query takes a WeaponSiegeCategory.
		/// </summary>
		IEnumerable<CivilizationBattleWeaponStrengthenMaster> GetCivilizationBattleWeaponStrengthenMaster(int civ, int age, BattleWeaponSiegeMaster weaponSiegeM);

		IEnumerable<CivilizationBattleSoldierStrengthenMaster> GetCivilizationBattleSoldierStrengthenMaster(int civ, int age, SoldierCategory soldierCategory);

		IEnumerable<CivilizationBattleSoldierStrengthenMaster> GetAllCivilizationBattleSoldierStrengthenMaster(int civ, int age);

		IEnumerable<CivilizationHeroSkillStrengthenMaster> GetCivilizationHeroSkillStrengthenMaster(int civ, int age);

		CivilizationEffectMaster GetCivilizationEffectMaster(int effectId);

		IEnumerable<CivilizationEffectAgeMaster> GetCivilizationEffectAgeMaster(int civilizationId, int age);

		TechnologyMaster GetTechnologyMaster(int technologyId);

		IEnumerable<TechnologyMaster> GetTechnologyMastersAvailable();

		IEnumerable<TechnologyMaster> GetAllAgeUnlockTechnologyMasters(int age);

		IEnumerable<TechnologyMaster> GetAgeUnlockTechnologyMasters(int age);

		TechnologyCivilizationMaster GetTechnologyCivilizationMaster(int technologyId, int civilizationId);

		IEnumerable<TechnologyCivilizationMaster> GetTechnologyCivilizationMasterList(int technologyId);

		IEnumerable<TechnologyPreconditionMaster> GetTechnologyPreconditionMasterList(int technologyId);

		IEnumerable<TechnologyInteriorSoldierTimeMaster> GetTechnologyInteriorSoldierTimeMastersBySoldierId(SoldierType soldier_type);

		IEnumerable<TechnologyInteriorSoldierCostMaster> GetTechnologyInteriorSoldierCostMasterBySoldierId(SoldierType soldier_type);

		IEnumerable<TechnologyInteriorProductionMaster> GetTechnologyInteriorProductionMaster(ResourceType resource_type);

		IEnumerable<TechnologyBattleBuildingStrengthenMaster> GetTechnologyBattleBuildingStrengthenMaster(IList<int> myTechs, BattleBuildingType buildingType);

		IEnumerable<TechnologyBattleWeaponStrengthenMaster> GetTechnologyBattleWeaponStrengthenMaster(IList<int> myTechs, WeaponSiegeCategory weaponCategory);

		IEnumerable<TechnologyBattleSoldierStrengthenMaster> GetTechnologyBattleSoldierStrengthenMaster(IList<int> myTechs, SoldierType soldierType);

		/// <summary>
		/// Takes the same myTechs list as the query above but has no soldier-type filter.
		/// </summary>
		IEnumerable<TechnologyBattleSoldierStrengthenMaster> GetUnlockedTechnologyBattleSoldierStrengthenMaster(IList<int> myTechs);

		IEnumerable<TechnologyBattleSoldierTypeStrengthenMaster> GetTechnologyBattleSoldierTypeStrengthenMaster(IList<int> myTechs, SoldierType soldierType);

		IEnumerable<TechnologyBattleSoldierTypeStrengthenMaster> GetUnlockedTechnologyBattleSoldierTypeStrengthenMaster(IList<int> myTechs);

		TechnologyBattleSoldierStrengthenAllMaster GetTechnologyBattleSoldierStrengthenAllMaster(int technology_m_id, SoldierAbilityType abilityType);

		TechnologyRecommendMaster GetTechnologyRecommendMaster(int technologyMId, int civilizationMId);

		IEnumerable<TechnologyTileMeshMaster> GetTechnologyTileMeshMaster(TechnologyTileMeshCategory category_id);

		TechnologyTileMeshMaster GetTechnologyTileMeshMasterByTechnologyId(int technology_id);

		/// <summary>
		/// Picks a single tile mesh by category and x, y coordinates; the category-only query above
		/// returns every match as a sequence.
		/// </summary>
		TechnologyTileMeshMaster GetTechnologyTileMeshMasterByXY(TechnologyTileMeshCategory category_id, int x, int y);

		TechnologyInteriorProductionMaster GetInteriorProduction(int technology_id);

		TechnologyInteriorSoldierCostMaster GetInteriorSoldierCost(int technology_id);

		TechnologyInteriorSoldierTimeMaster GetInteriorSoldierTime(int technology_id);

		TechnologyBattleSoldierStrengthenMaster GetSoldierStrengthen(int technology_id);

		TechnologyBattleSoldierTypeStrengthenMaster GetSoldierTypeStrengthen(int technology_id);

		TechnologyBattleBuildingStrengthenMaster GetBattleBuildingStrengthen(int technology_id);

		/// <summary>
		/// Unlike the neighbouring single-row lookups, this returns a sequence, so one technology
		/// id can yield several weapon strengthen rows.
		/// </summary>
		IEnumerable<TechnologyBattleWeaponStrengthenMaster> GetWeaponStrengthen(int technology_id);

		Dictionary<SoldierType, SoldierCategory> getBattleSoldierCategory();

		IEnumerable<TechnologyPackMaster> GetTechnologyPackMaster(int packId);
		
	}

}
