/*
 * Soldier groups with lowercase names and implicit values from zero.
 */
namespace DataModel.TroopsClasses{
	

	public enum SoldierGroupType{

		swordsman,

		spear_man,

		cavalry,

		archer,

		unique,
	}
}
