using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sisters;

namespace DataStorage
{
	public interface IUnitMasterRepository
	{
		HeroMaster GetHeroMaster(int hero_m_id);

		List<HeroMaster> GetHeroMasters();

		/// <summary>
		/// Highest rarity value present in the master data.
		/// </summary>
		int MaxRarityDefined { get; }

		HeroLevelMaster GetHeroLevelMaster(int hero_m_id, int level);

		IEnumerable<InitialHeroesMaster> GetInitialHeroesMaster(CivilizationType type);

		/// <summary>
		/// Keyed by rarity plus the number of cap-ups.
		/// </summary>
		HeroLevelCapMaster GetHeroLevelCapMaster(int rarity, int capUps);

		int GetHeroMaxLevelCap(int rarity);

		int GetHeroMaxLevelCapCount(int rarity);

		HeroSkillMaster GetSkillMaster(int id);

		IEnumerable<HeroSkillTargetMaster> GetSkillTargetMaster();

		SkillStateChangeMaster GetSkillStateChangeMaster(int skill_add_status);

		IEnumerable<HeroListSkillFilteringMaster> GetHeroListSkillFilteringMasters();

		IEnumerable<HeroListSkillFilteringSettingMaster> GetHeroListSkillFilteringSettingMasters(int id);

		BattleSoldierMaster GetBattleSoldierMaster(int battle_soldier_m_id);

		/// <summary>
		/// Looks up by technology id rather than by soldier id.
		/// </summary>
		BattleSoldierMaster GetBattleSoldierMasterByTechnology(int technology_m_id);
		
		BattleSoldierCategoryMaster GetBattleSoldierCategoryMaster(SoldierType type);
		
		BattleSoldierGraphicMaster GetBattleSoldierGraphicMaster(int battle_soldier_m_id, int civilization_m_id);
		
		float GetBattleBuildingPrepFactor(int age);
		
		/**
		 * It returns the main data of the building for the building Id passed by argument
		 */
		BattleBuildingMaster GetBattleBuildingMaster(int battle_building_m_id);
			
		int[] GetIdsForGarrison();
		
		/**
		 * It returns the data of the building of a given a level
		 */
		BattleBuildingLevelMaster GetBattleBuildingLevelMaster(int battle_building_m_id , int level);
		
		/// <summary>
		/// This one-argument overload takes a technology id, not a building id; calling the wrong
		/// overload still compiles.
		/// </summary>
		BattleBuildingLevelMaster GetBattleBuildingLevelMaster(int technology_m_id);
		
		BattleBuildingGraphicMaster GetBattleBuildingGraphicMaster(int battle_building_m_id, int level, int civ);
		/// <summary>
		/// Uses the same key as the graphic lookup above: building id, level, civilization.
		/// </summary>
		BattleBuildingUnderlayGraphicMaster GetBattleBuildingUnderlayGraphicMaster(int battle_building_m_id, int level, int civ);
		
		IEnumerable<BattleBuildingLevelMaster> GetBattleBuildingLevelMasters();

		/**
		 * It returns the main data of weapon/seige
		 */
		BattleWeaponSiegeMaster GetWeaponSiegeMaster(int battle_weapon_siege_m_id);

		/// <summary>
		/// Looks up by technology id rather than by weapon/siege id.
		/// </summary>
		BattleWeaponSiegeMaster GetWeaponSiegeMasterByTechnology(int technology_m_id);
		
		/**
		 * It returns data for graphic of a weapon/seige. 
		 * Depending on the civilization of the player it returns different artistic material.
		 */
		BattleWeaponSiegeGraphicMaster  GetWeaponSiegeGraphicMaster(int battle_weapon_siege_m_id, int civilization_m_id);

		IEnumerable<BattleWeaponSiegeMaster> GetWeaponSiegeMasters();
		
		IEnumerable<DeckPackMaster> GetDeckPackMaster(int packId);
	}
	
}
