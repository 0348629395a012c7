/*
 * Production data for one soldier type: cost, period, soldier count, name and its ISoldier master.
 */
using Sisters;


namespace DataModel{
	public interface ISoldierTypeData
	{
		int SoldierTypeId {get;}
		ResourceSet Cost {get;}
		int Period {get;}
		int SoldierCount {get;}
		string Name {get;}
		ISoldier Master {get;}

	}
}
