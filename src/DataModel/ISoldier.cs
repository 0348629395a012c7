/*
 * Read-only soldier definition: identity and text, category and type, the battle master record,
 * and the technology tied to it. It also carries eight combat stats: health, attack, defense,
 * range defense, production cost, move speed, max attack range and attack speed. Each stat is a
 * double value paired with a ParamFactorModel factor of the same kind.
 */
using Sisters;

namespace DataModel{
	/// <summary>
	/// masterDataのSoldierの定義.
	/// 基礎値は部隊マスターに保持
	/// </summary>
	public interface ISoldier
	{
		int ID {get;}
		string Name {get;}
		string Graphic2d {get;}
		string Description {get;}
		string ShortDescription {get;}
		SoldierCategory SoldierCategory {get;}
		SoldierType SoldierType {get;}
		BattleSoldierMaster SoldierMaster{get;}
		ITechnology Technology {get;}

		double Health {get;}
		ParamFactorModel HpFactor {get;}

		double Attack {get;}
		ParamFactorModel AttackPowerFactor {get;}

		double Defense {get;}
		ParamFactorModel DefencePowerFactor {get;}

		double RangeDefense {get;}
		ParamFactorModel RangeDefencePowerFactor {get;}

		double ProductionCost {get;}
		ParamFactorModel CostFactor {get;}

		double MoveSpeed {get;}
		ParamFactorModel MoveSpeedFactor {get;}

		double MaxAttackRange {get;}
		ParamFactorModel MaxAttackRangeFactor {get;}

		double AttackSpeed {get;}
		ParamFactorModel AttackSpeedFactor {get;}

	}

}
