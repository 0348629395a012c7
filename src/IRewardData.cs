/*
 * A single reward item carries a name, sprite, amount and element type, plus hero, building and
 * technology references. IRewardDataList groups these items under a header title and a
 * description.
 */
using DataModel;
using Sisters;


/// <summary>
/// こちらが１つのアイテムとして扱い、
/// IRewardDataListはIRewardDataのリストとして扱います。
/// </summary>
public interface IRewardData
{
	string Name { get; }
	string SpriteName { get; }
	int Amount { get; }
	GameElementType ElementType { get; }
	IHero Hero { get; }
	BuildingMaster Building { get; }
	TechnologyMaster Technology { get; }
}


/// <summary>
/// IRewardDataのリスト
/// </summary>
public interface IRewardDataList
{
	string HeaderTitle { get; }
	string Description { get; }

	System.Collections.Generic.IList<IRewardData> Rewards { get; }
}
