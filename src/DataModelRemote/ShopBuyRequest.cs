/*
 * Carries one shop purchase: commodity id, amount, the preAchievedIds list, and a cost and
 * resource amount. The cost and resource amount default to 0 when omitted. The implementation
 * sends all five values, so those zeros reach the server as "0".
 */
using Sisters;
using System.Collections.Generic;
using DataModel;

namespace DataModelRemote
{
	public class ShopBuyRequest
	{
		public readonly int ShopCommodityMId;
		public readonly int Amount;
		public readonly List<int> PreAchievedIds;
		public readonly int Cost;
		public readonly int ResourceAmount;
		public ShopBuyRequest(int shopCommodityMId, int amount, List<int> preAchievedIds, int cost = 0, int resourceAmount = 0)
		{
			ShopCommodityMId = shopCommodityMId;
			Amount = amount;
			PreAchievedIds = preAchievedIds;
			Cost = cost;
			ResourceAmount = resourceAmount;
		}
	}
}
