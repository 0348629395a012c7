/*
 * Hero sort orders by ID, level, stats, soldier count, rarity, bonus rates, recommendation or
 * creation time, some ascending and some descending.
 */
namespace DataModel.TroopsClasses
{
	public enum HeroSortType
	{
		IDDesc,
		LevelAsc,
		LevelDesc,
		HPDesc,
		AttackDesc,
		DefenceDesc,
		RangeDefenceDesc,
		NumberOfSoldierAsc,
		NumberOfSoldierDesc,
		RarityAsc,
		RarityDesc,
		StatusUpRateDesc,
		Recommendation,
		TotalBonusParameterRateAsc,
		TotalBonusParameterRateDesc,
		CreatedAtAsc,
		CreatedAtDesc
	}
}
