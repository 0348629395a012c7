/*
 * Soldier sort orders: a default sort, ID descending, each stat and preparation time in both
 * directions, and recommendation.
 */
namespace DataModel.TroopsClasses
{
	public enum SoldierSortType
	{
		SortAsc,
		IDDesc,
		HPAsc,
		HPDesc,
		AttackAsc,
		AttackDesc,
		DefenceAsc,
		DefenceDesc,
		RangeDefenceAsc,
		RangeDefenceDesc,
		MoveSpeedAsc,
		MoveSpeedDesc,
		MaxAttackRangeAsc,
		MaxAttackRangeDesc,
		AttackSpeedAsc,
		AttackSpeedDesc,
		PreparationTimeAsc,
		PreparationTimeDesc,
		Recommendation
	}
}
