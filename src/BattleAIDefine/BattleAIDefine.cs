/*
 * Defines the option sets for configuring AI battle behaviour: signals, attack and build
 * priorities, target filters and groups, comparisons, number aggregates and sort orders. AISignal
 * and LargeCategory are [Flags] enums whose members each sit on their own bit, so values can be
 * OR-combined. Several priority enums put random at -1 and end with Max, so Max equals the count
 * of the non-random members; in AttackPriority, hp to antiRate are 0 to 3 and Max is 4.
 */
using System;


namespace BattleAIDefine
{
	#region config

	[Flags]
	public enum AISignal
	{
		none = 0,

		/// <summary>
		/// The sos signals use bits 0 to 3, attack uses bit 10 and the test signals use bits 20 to
		/// 29; for example, sos1 | attack is 1 + 1024 = 1025.
		/// </summary>
		sos1 = 1 << 0,
		sos2 = 1 << 1,
		sos3 = 1 << 2,
		sos4 = 1 << 3,

		attack = 1 << 10,

		test1 = 1 << 20,
		test2 = 1 << 21,
		test3 = 1 << 22,
		test4 = 1 << 23,
		test5 = 1 << 24,
		test6 = 1 << 25,
		test7 = 1 << 26,
		test8 = 1 << 27,
		test9 = 1 << 28,
		test10 = 1 << 29,
	}

	//アタック基準 ターゲットをHPでソート、攻撃力でソート、距離でソート
	public enum AttackPriority
	{
		random = -1,
		hp,
		attack,
		distance,
		antiRate,
		Max,
	}

	public enum AttackTargetFilter
	{
		buildingAll,
		garrison,
		watchtower,
		frontline,
		siegeworkshop,
		resourcebuilding,
		hero,
		weapon,
		constructionBuilding
	}

	//誰をターゲットにするか グループ指定
	public enum AttackTargetGroupType
	{
		all,
		player,
		enemy,
	}

	/// <summary>
	/// In declared order True is 0 and False is 1, which is the reverse of the usual integer
	/// mapping for booleans.
	/// </summary>
	public enum Bool
	{
		True,
		False,
	}

	//建設地点を決める基準
	public enum BuildAreaPriority
	{
		random = -1,
		Max,
	}

	//建物を建てる優先順位
	public enum BuildBuindingPriority
	{
		random = -1,
		Max,
	}

	public enum BuildingType
	{
		random = -1,
		none,

		watchtower,
		frontline,
		siegeworkshop,
		resourcebuilding,

		Max
	}

	public enum CompareType
	{
		equal,
		notEqual,
		greaterEqual,
		greaterThan,
		lessEqual,
		lessThan
	}

	public enum DistanceType
	{
		near,
		far,
	}

	//大分類
	[Flags]
	public enum LargeCategory
	{
		Hero = (1 << 0),
		Weapon = (1 << 1),
		Building = (1 << 2),

		/// <summary>
		/// None is 0, the empty combination; HasFlag(None) returns true for any value.
		/// </summary>
		None = 0
	}

	//グループの指定
	public enum GroupType
	{
		myself,
		enemy,
	}

	public enum MoveToBuildingPriority
	{
		none,
		hp,
		distance,
	}

	public enum NumberType
	{
		min, max, sum, average
	}

	public enum Order
	{
		random = -1,
		ascend,
		descend,

		Max,
	}

	public enum SortieBuildingPriority
	{
		random = -1,
		nearestEnemyBase,
		farthestEnemyBase,
		garrison,

		Max,
	}

	//召喚されるのか、武器か
	public enum SortieObject
	{
		hero,
		weapon,
	}

	public enum SortiePriority
	{
		random = -1,
		hp,
		cost,
		attack,
		sortieTime,
		moveSpeed,

		Max,
	}

	//攻撃対象の建物種別
	public enum TargetBuilding
	{
		none,
		garrison,
		watchtowner,
		frontline,
		siegeworkshop,
		resourcebuilding,
	}

	#endregion
}
