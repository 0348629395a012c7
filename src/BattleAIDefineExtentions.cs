/*
 * Maps each BattleAIDefine.TargetBuilding value to the battle model Type for that building, so AI
 * code can match buildings by model type. Any enum value not listed in the switch yields null.
 */
using BattleModel;
using System;

public static class BattleAIDefineExtentions {
	public static Type BattleBuildingModelType(this BattleAIDefine.TargetBuilding targetBuilding) {
		Type type = null;
		switch (targetBuilding) {
			case BattleAIDefine.TargetBuilding.garrison: type = typeof(BattleGarrisonModel); break;
			case BattleAIDefine.TargetBuilding.watchtowner:  type = typeof(BattleWatchTowerModel); break;
			
			case BattleAIDefine.TargetBuilding.frontline: type = typeof(BattleFrontlineBaseModel); break;
			case BattleAIDefine.TargetBuilding.siegeworkshop: type = typeof(BattleWorkshopModel); break;
			
			case BattleAIDefine.TargetBuilding.resourcebuilding: type = typeof(BattleResourceBuildingModel); break;
		}
		return type;
	}
}
