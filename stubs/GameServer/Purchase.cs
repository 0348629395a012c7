// Stand-in for the game's API server: premium currency (gains, spends and balance per managed
// virtual money) and the start of a store purchase, each reply computed from the request and the
// player's state. Gems come free (presents, a test's Give); nothing here takes a store payment.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly List<VirtualMoneyGainHistory> MoneyGains = new List<VirtualMoneyGainHistory>();
		public readonly List<VirtualMoneyConsumeHistory> MoneySpends = new List<VirtualMoneyConsumeHistory>();
	}

	public sealed partial class Server
	{
		void PurchasePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("shop/money_logs", MoneyLogs);
			// The payload the store carries back with a purchase: whose purchase it is, once.
			api.Add("google/pre_purchase", call => new GooglePrePurchaseResponse(call.Player.Id + ":" + Guid.NewGuid().ToString("N")).Serialize());
		}

		void GainMoney(Player p, int amount, string name)
		{
			p.MoneyGains.Add(new VirtualMoneyGainHistory(PlatformType.all, master.GemsId, 0, 0, amount, name, false, Now));
		}

		// Gems taken (the caller has checked that they are held), kept with what they paid for, the
		// latest first.
		void SpendMoney(Player p, int amount, string name)
		{
			p.Possession.money -= amount;
			p.MoneySpends.Insert(0, new VirtualMoneyConsumeHistory(PlatformType.all, master.GemsId, 0, 0, amount, name, false, Now));
		}

		// The gains and spends of the managed virtual moneys asked for, and the balance of each, all
		// free: the gems held, or the items a money of the item category stands for.
		Dictionary<string, object> MoneyLogs(Call call)
		{
			Player p = call.Player;
			var list = MiniJSON.Json.Deserialize(call["managed_virtual_money_m_ids"]) as List<object>;
			if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "managed_virtual_money_m_ids is no list");
			List<int> ids = list.Select(Convert.ToInt32).ToList();
			var summary = new List<VirtualMoneyQueue>();
			foreach (ManagedVirtualMoneyMaster m in Masters(conn => ManagedVirtualMoneyMaster.LoadAll(conn, string.Empty)).Where(m => ids.Contains(m.managed_virtual_money_m_id))) {
				int amount = m.virtual_money_category == VirtualMoneyCategory.money ? p.Possession.money
					: p.Items.Where(i => i.item_m_id == m.relational_id).Sum(i => i.amount);
				if (amount > 0) summary.Add(new VirtualMoneyQueue(PlatformType.all, null, amount, m.managed_virtual_money_m_id));
			}
			return new ShopMoneyLogsResponse(p.MoneyGains.Where(g => ids.Contains(g.managed_virtual_money_m_id)).ToList(),
				p.MoneySpends.Where(s => ids.Contains(s.managed_virtual_money_m_id)).ToList(), summary).Serialize();
		}
	}
}
