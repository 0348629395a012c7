/*
 * Facility types are grouped by value range: common 0 to 4, resource 10 to 13, soldier 20 to 23
 * and decoration 40, so each group keeps its own block of tens.
 */
namespace DataModel
{
	/// <summary>
	/// 施設種別
	/// </summary>
	public enum BuildingType
	{
		//BUILDING_COMMON
		TownCenter=0,
		ArmyHousing=1,
		Storehouse=2,
		Embassy=3,
		Marketplace=4,
        
		//BUILDING_RESOURCE
		Mill=10,
		LumberCamp=11,
		MiningCamp=12,
		Forge=13,
        
		//BUILDING_SOLDIER
		Barracks=20,
		SpearmanTraining=21,
		Stable=22,
		ArcheryRange=23,
        
		//BUILDING_DECORATION
		Decoration=40,
        
	}
}
