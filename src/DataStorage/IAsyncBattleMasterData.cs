/*
 * Declares reads of battle master data: campaign and async maps, anti-unit data, battle log text
 * and NPC rows.
 */
using System.Collections.Generic;
using Sisters;

namespace DataStorage
{
	public interface IAsyncBattleMasterData
	{
		IList<BattleMapMaster> GetCampaignMaps();
		IList<BattleMapMaster> GetAsyncBattleMaps();
		BattleMapMaster GetMap(int id);
		BattleAntiUnitMaster GetAntiUnit(BattleObjectType battleObjType);
		/// <summary>
		/// AntiUnitRate returns a double for an attacker and defender pair, and IsAntiUnit answers
		/// the same pair as a bool.
		/// </summary>
		double AntiUnitRate(BattleObjectType attackSide, BattleObjectType defenseSide);
		bool IsAntiUnit(BattleObjectType attackSide, BattleObjectType defenseSide);
		BattleLogMaster GetBattleLogMaster(string ui_key);
		/// <summary>
		/// NPCs can be read as a list by campaign category id or one at a time by id.
		/// </summary>
		IEnumerable<BattleNPCMaster> GetBattleNPCMastersByCampaignCategoryId(int campaignCategoryId);
		BattleNPCMaster GetBattleNPCMaster(int battleNPCMasterId);
	}
}
