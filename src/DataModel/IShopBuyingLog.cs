/*
 * Read-only record of one shop purchase: what was bought, how many, its cost type and cost, and
 * when.
 */
using Sisters;

namespace DataModel{
	public interface IShopBuyingLog {
		string Graphic {get;}
		string Name {get;}
		int BoughtAmount {get;}
		ShopCostType CostType {get;}
		int Cost {get;}
		long BoughtTime {get;}
		GameElementType CategoryId {get;}
		AtlasType AtlasType {get;}
	}
}
