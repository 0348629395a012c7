/*
 * One sync reward: element type, amount, display name and sprite. It also holds typed references
 * to emblem, item, hero, title, pack set, building and technology data.
 */
using Sisters;
using System.Collections.Generic;

namespace DataModel{
	public interface ISyncReward{
		int ID { get; }
		GameElementType ElementType { get; }
		int Amount { get; }
		string Name { get; }
		string SpriteName { get; }
		AllianceEmblemMaster EmblemMaster{ get; }
		ItemMaster ItemMaster{ get; }
		IHero Hero { get; }
		PersonTitleMaster TitleMaster{ get; }
		IList<ShopPackSetMaster> ShopPackSet { get; }
		BuildingMaster Building { get; }
		TechnologyMaster Technology { get; }
	}
}
