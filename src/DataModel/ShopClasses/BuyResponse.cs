/*
 * Immutable shop purchase result holding the bought commodity master row and the amount, both set
 * once in the constructor.
 */
using DataModelImplements;
using Sisters;

namespace DataModel.ShopClasses
{
	public class BuyResponse
	{
		public BuyResponse(ShopCommodityMaster boughtCommodity, int amount)
		{
			this.BoughtCommodity = boughtCommodity;
			this.Amount = amount;
		}

		public ShopCommodityMaster BoughtCommodity { get; private set; }
		public int Amount { get; private set; }
	}
}
