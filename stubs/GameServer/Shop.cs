// Stand-in for the game's API server: the shop (/shop/buy with the game's own currencies,
// /shop/direct_buy of items at their gem price, /shop/logs) and the secret box (/secret_box/use),
// each reply computed from the request, the master file (shop_commodity_m, shop_discount_m,
// shop_pack_set_m, secret_box_m and its drop, ticket and filter tables) and the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly List<ShopBuyingLog> ShopLogs = new List<ShopBuyingLog>();
		public readonly List<PersonLimitedCommodityCounter> ShopCounters = new List<PersonLimitedCommodityCounter>();
	}

	public sealed partial class Server
	{
		void ShopPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("shop/buy", ShopBuy);
			api.Add("shop/direct_buy", DirectBuy);
			api.Add("shop/logs", call => new ShopLogsResponse(call.Player.ShopLogs).Serialize());
			api.Add("secret_box/use", SecretBoxUse);
		}

		// One purchase checked against the master as the shop lists it: released now, at the price the
		// client was shown (the discount running now, or a capacity-scaled resource's cost), within its
		// buying limit; the cost and what it gives (times amount).
		sealed class Purchase { public ShopCommodityMaster Commodity; public int Amount, Cost, Gives; public PersonLimitedCommodityCounter Counter; }

		Purchase CheckPurchase(Player p, int commodityId, int amount, int cost, int resourceAmount)
		{
			ShopCommodityMaster c = Masters(conn => ShopCommodityMaster.LoadAll(conn, string.Empty)).FirstOrDefault(m => m.id == commodityId);
			if (c == null || amount < 1) throw new ApiError(ErrorCode.INVALID_ARGS, "no commodity " + commodityId);
			long now = Now;
			if (now < c.release_start || now >= c.release_end) throw new ApiError(ErrorCode.OUT_OF_PERIOD, "commodity " + commodityId + " not on sale");
			bool limited = c.buying_limit != 0;
			bool ratio = c.cost_type == ShopCostType.money && !limited && c.game_element_type >= GameElementType.food && c.game_element_type <= GameElementType.stone;
			if (ratio && resourceAmount < 1) throw new ApiError(ErrorCode.INVALID_ARGS, "no resource amount");
			int price = ratio ? ResourceCost(resourceAmount) : c.default_cost;
			ShopDiscountMaster discount = Masters(conn => ShopDiscountMaster.LoadAll(conn, string.Empty)).FirstOrDefault(d => d.shop_commodity_m_id == c.id && d.start <= now && now < d.end);
			if (discount != null) price = ratio ? Math.Max(price * discount.cost / 100, 1) : discount.cost;
			if (cost != price) throw new ApiError(ErrorCode.OUT_OF_PERIOD, "price of " + commodityId + " is " + price);
			PersonLimitedCommodityCounter counter = null;
			if (limited && c.buying_limit.HasValue) {
				counter = p.ShopCounters.FirstOrDefault(x => x.shop_commodity_m_id == c.id);
				bool reset = counter != null && c.num_days_reset_limit > 0 && now >= counter.last_reset_date + c.num_days_reset_limit.Value * 86400L;
				int bought = counter == null || reset ? 0 : counter.amount;
				if (bought + amount > c.buying_limit.Value) throw new ApiError(ErrorCode.IN_PURCHASE_LIMIT, "limit of " + commodityId + " reached");
				if (counter == null) p.ShopCounters.Add(counter = new PersonLimitedCommodityCounter((int)now, c.id, 0));
				else if (reset) { counter.last_reset_date = (int)now; counter.amount = 0; }
			}
			return new Purchase { Commodity = c, Amount = amount, Cost = price * amount, Gives = (ratio ? resourceAmount : c.commodity_amount) * amount, Counter = counter };
		}

		// The gems an amount of a resource costs: along the lines between the points of aoe_constant's
		// RESOURCE_VALUE_SEGM_A..F (amounts) and _BASE_A..F (gems), rounded half up.
		int ResourceCost(int amount)
		{
			string[] k = { "A", "B", "C", "D", "E", "F" };
			long[] seg = k.Select(c => (long)Constant("RESOURCE_VALUE_SEGM_" + c)).ToArray(), gems = k.Select(c => (long)Constant("RESOURCE_VALUE_BASE_" + c)).ToArray();
			if (amount <= seg[0]) return amount <= 0 ? 0 : (int)gems[0];
			int i = 1;
			while (i < 5 && amount > seg[i]) i++;
			long rise = (gems[i] - gems[i - 1]) * (amount - seg[i - 1]), run = seg[i] - seg[i - 1];
			return (int)(gems[i - 1] + rise / run + (rise % run * 2 < run ? 0 : 1));
		}

		void Spend(Player p, ShopCostType type, int cost, string title)
		{
			PersonPossession s = p.Possession;
			switch (type) {
			case ShopCostType.money: if (s.money < cost) throw new ApiError(ErrorCode.INVALID_ARGS, "gems short"); SpendMoney(p, cost, title); break;
			case ShopCostType.social_point: if (s.social_point < cost) throw new ApiError(ErrorCode.INVALID_ARGS, "social points short"); s.social_point -= cost; break;
			case ShopCostType.proof_point: if (s.proof_point < cost) throw new ApiError(ErrorCode.PROOF_POINT_NOT_ENOUGH, "proof points short"); s.proof_point -= cost; break;
			default: throw new ApiError(ErrorCode.INVALID_ARGS, "the stand-in sells nothing for " + type);
			}
		}

		// The purchase paid: what it gives goes to the player (a pack's contents each), counted
		// against its limit and logged.
		void Deliver(Player p, Purchase b)
		{
			ShopCommodityMaster c = b.Commodity;
			if (c.game_element_type == GameElementType.shop_pack) {
				foreach (ShopPackSetMaster set in Masters(conn => ShopPackSetMaster.LoadAll(conn, string.Empty)).Where(s => s.pack_id == c.element_m_id))
					Give(p, set.game_element_type, set.element_m_id ?? 0, set.amount * b.Amount, c.shop_title);
			} else Give(p, c.game_element_type, c.element_m_id ?? 0, b.Gives, c.shop_title);
			if (b.Counter != null) b.Counter.amount += b.Amount;
			p.ShopLogs.Insert(0, new ShopBuyingLog(p.ShopLogs.Count + 1, c.shop_type, c.cost_type, c.id, b.Cost, c.game_element_type, c.element_m_id, b.Gives / b.Amount, b.Amount, null, Now));
		}

		void Give(Player p, GameElementType type, int elementId, int amount, string title)
		{
			if (type == GameElementType.hero) {
				for (int i = 0; i < amount; i++) AddHero(p, elementId, 1);
				return;
			}
			if (type > GameElementType.proof_point && type != GameElementType.item) throw new ApiError(ErrorCode.INVALID_ARGS, "the stand-in keeps no " + type);
			Grant(p, new PersonReward(0, type, elementId, amount, 0, title, Now, null, null));
		}

		static PersonHero AddHero(Player p, int heroId, int level)
		{
			var hero = new PersonHero(p.Heroes.Select(h => h.id).DefaultIfEmpty(0).Max() + 1, 0, 0, level, heroId, Now);
			p.Heroes.Add(hero);
			return hero;
		}

		Dictionary<string, object> ShopBuy(Call call)
		{
			Player p = call.Player;
			Purchase b = CheckPurchase(p, call.Int("shop_commodity_m_id"), call.Int("amount"), call.Int("cost"), call.Int("resource_amount"));
			// Alliance goods: the master spends the points that the members' contributions gave.
			Alliance a = null;
			if (b.Commodity.cost_type == ShopCostType.alliance_point) {
				a = AllianceOf(p.Id);
				if (a == null) throw new ApiError(ErrorCode.NOT_IN_ALLIANCE, "no alliance");
				if (a.MasterId != p.Id) throw new ApiError(ErrorCode.NOT_MASTER_OF_ALLIANCE, "not the master");
				if (a.Point < b.Cost) throw new ApiError(ErrorCode.ALLIANCE_POINT_NOT_ENOUGH, "alliance points short");
				a.Point -= b.Cost;
			}
			else Spend(p, b.Commodity.cost_type, b.Cost, b.Commodity.shop_title);
			Deliver(p, b);
			Log(string.Format("server: player {0} bought {1} x{2} for {3} {4}: {5}", p.Id, b.Commodity.id, b.Amount, b.Cost, b.Commodity.cost_type, Held(p)));
			return new ShopBuyResponse(p.ShopCounters, new List<AllianceLimitedCommodityCounter>(), p.Possession, p.Items, p.Rewards, a == null ? null : PrivateAllianceOf(a),
				new List<int>(), new List<PersonObjectiveStatistic>()).Serialize();
		}

		// Items bought with gems straight from a list (the boost and merge screens): all are checked
		// and paid together, or none.
		Dictionary<string, object> DirectBuy(Call call)
		{
			Player p = call.Player;
			var json = MiniJSON.Json.Deserialize(call["shop_commodity_json"]) as Dictionary<string, object>;
			var list = json == null ? null : json["shop_commodities"] as List<object>;
			if (list == null) throw new ApiError(ErrorCode.INVALID_ARGS, "shop_commodities is no list");
			var counters = p.ShopCounters.Select(x => new PersonLimitedCommodityCounter(x.last_reset_date, x.shop_commodity_m_id, x.amount)).ToList();
			var purchases = new List<Purchase>();
			try {
				foreach (Dictionary<string, object> one in list.OfType<Dictionary<string, object>>()) {
					Purchase b = CheckPurchase(p, Convert.ToInt32(one["shop_commodity_m_id"]), 1, Convert.ToInt32(one["cost"]), 0);
					if (b.Commodity.cost_type != ShopCostType.money) throw new ApiError(ErrorCode.INVALID_ARGS, "commodity " + b.Commodity.id + " is not sold for gems");
					if (b.Counter != null) b.Counter.amount++;
					purchases.Add(b);
				}
				if (p.Possession.money < purchases.Sum(b => b.Cost)) throw new ApiError(ErrorCode.INVALID_ARGS, "gems short");
			} catch (ApiError) {
				p.ShopCounters.Clear();
				p.ShopCounters.AddRange(counters);
				throw;
			}
			foreach (Purchase b in purchases) {
				if (b.Counter != null) b.Counter.amount--;
				SpendMoney(p, b.Cost, b.Commodity.shop_title);
				Deliver(p, b);
			}
			Log(string.Format("server: player {0} bought {1} for {2} money: {3}", p.Id, string.Join(", ", purchases.Select(b => b.Commodity.id)), purchases.Sum(b => b.Cost), Held(p)));
			return new ShopDirectBuyResponse(p.Possession, p.Items, p.Rewards).Serialize();
		}

		// What the player holds, for the log.
		static string Held(Player p)
		{
			PersonPossession s = p.Possession;
			return string.Format("money {0}, social points {1}, proof points {2}, food {3}, wood {4}, stone {5}, gold {6}, items {7}", s.money, s.social_point,
				s.proof_point, s.food, s.wood, s.stone, s.gold, string.Join(" ", p.Items.Where(i => i.amount > 0).Select(i => i.item_m_id + "x" + i.amount)));
		}

		// A draw: the box on now, paid with its ticket, social points (a social point box) or gems (a
		// premium or event box); a rarity drawn at the rates of its drop group, then one of the box's
		// heroes of that rarity (that pass the ticket's filters) by weight. A hero new to the player
		// joins at the box's (or ticket's) level; one the player holds breaks its limit instead: its
		// level cap goes a step up (hero_level_cap_m of its rarity), and at its last step the draw
		// says so and gives the stand-in's own stated reward instead (no master table holds what it
		// would give): one war manual (item 21). The box's bonus item comes with either.
		const int LastCapItem = 21;
		Dictionary<string, object> SecretBoxUse(Call call)
		{
			Player p = call.Player;
			int boxId = call.Int("secret_box_m_id");
			long now = Now;
			SecretBoxMaster box = Masters(conn => SecretBoxMaster.LoadAll(conn, string.Empty)).FirstOrDefault(b => b.secret_box_m_id == boxId && b.time_start <= now && now <= b.time_end);
			if (box == null) throw new ApiError(ErrorCode.SECRET_BOX_NO_LONGER_AVAILABLE, "no secret box " + boxId + " now");
			var costType = (GameElementType)call.Int("cost_type");
			int group = box.drop_group_m_id, level = box.initial_level;
			var filters = new List<SecretBoxTicketDropFilterMaster>();
			PersonPossession s = p.Possession;
			if (costType == GameElementType.item) {
				int itemId = call.Int("item_m_id");
				SecretBoxTicketMaster ticket = Masters(conn => SecretBoxTicketMaster.LoadAll(conn, string.Empty)).FirstOrDefault(t => t.secret_box_m_id == boxId && t.item_m_id == itemId);
				if (ticket == null) throw new ApiError(ErrorCode.INVALID_ARGS, "item " + itemId + " is no ticket of box " + boxId);
				if (p.Items.Where(i => i.item_m_id == itemId).Sum(i => i.amount) < 1) throw new ApiError(ErrorCode.INVALID_ARGS, "no ticket " + itemId);
				group = ticket.drop_group_m_id;
				level = ticket.initial_level;
				if (ticket.filter_group_m_id.HasValue)
					filters = Masters(conn => SecretBoxTicketDropFilterMaster.LoadAll(conn, string.Empty)).Where(f => f.filter_group_m_id == ticket.filter_group_m_id.Value).ToList();
			} else if (costType == GameElementType.social_point && box.secret_box_type == SecretBoxType.social_point) {
				if (s.social_point < box.cost_amount) throw new ApiError(ErrorCode.INVALID_ARGS, "social points short");
			} else if (costType == GameElementType.money && (box.secret_box_type == SecretBoxType.premium || box.secret_box_type == SecretBoxType.event_)) {
				if (s.money < box.cost_amount) throw new ApiError(ErrorCode.INVALID_ARGS, "gems short");
			} else throw new ApiError(ErrorCode.INVALID_ARGS, "box " + boxId + " is not paid with " + costType);

			Dictionary<int, HeroMaster> heroes = Masters(conn => HeroMaster.LoadAll(conn, string.Empty)).ToDictionary(h => h.hero_m_id);
			List<HeroLevelMaster> levels = filters.Any(f => f.filter_type == SecretBoxTicketDropFilterType.soldier_category)
				? Masters(conn => HeroLevelMaster.LoadAll(conn, string.Empty)) : new List<HeroLevelMaster>();
			Func<int, bool> passes = heroId => filters.GroupBy(f => f.filter_type).All(byType => byType.Any(f => byType.Key == SecretBoxTicketDropFilterType.soldier_category
				? levels.Any(l => l.hero_m_id == heroId && l.level == level && (int)l.soldier_category == f.filter_content_id)
				: heroes[heroId].civilization_m_id == f.filter_content_id));
			List<SecretBoxDropMaster> drops = Masters(conn => SecretBoxDropMaster.LoadAll(conn, string.Empty))
				.Where(d => d.secret_box_m_id == boxId && heroes.ContainsKey(d.hero_m_id) && d.weighting > 0 && passes(d.hero_m_id)).ToList();
			List<SecretBoxDropGroupMaster> rarities = Masters(conn => SecretBoxDropGroupMaster.LoadAll(conn, string.Empty))
				.Where(g => g.drop_group_m_id == group && g.rate > 0 && drops.Any(d => heroes[d.hero_m_id].rarity == g.rarity)).ToList();
			if (rarities.Count == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "box " + boxId + " drops nothing");
			SecretBoxDropGroupMaster rarity = Pick(rarities, g => g.rate);
			SecretBoxDropMaster drop = Pick(drops.Where(d => heroes[d.hero_m_id].rarity == rarity.rarity).ToList(), d => d.weighting);

			if (costType == GameElementType.item) AddItem(p, call.Int("item_m_id"), -1);
			else if (costType == GameElementType.social_point) s.social_point -= box.cost_amount;
			else SpendMoney(p, box.cost_amount, box.name);
			SecretBoxBonus bonus = null;
			if (box.bonus_item_id.HasValue && box.quantity > 0) {
				bonus = new SecretBoxBonus(box.bonus_item_id.Value, box.quantity.Value);
				AddItem(p, bonus.item_id, bonus.quantity);
			}
			PersonHero hero = p.Heroes.FirstOrDefault(h => h.hero_m_id == drop.hero_m_id);
			LimitBreakResult result;
			if (hero == null) {
				hero = AddHero(p, drop.hero_m_id, level);
				result = new LimitBreakResult(LimitBreakResultType.add_hero, new Changes(0, 0), new Changes(0, 0), null, hero);
			} else {
				List<HeroLevelCapMaster> caps = Masters(conn => HeroLevelCapMaster.LoadAll(conn, string.Empty)).Where(c => c.rarity == heroes[hero.hero_m_id].rarity).ToList();
				int count = hero.level_cap_up_count, cap = caps.Where(c => c.level_cap_up_count == count).Select(c => c.level_cap).FirstOrDefault();
				HeroLevelCapMaster next = caps.FirstOrDefault(c => c.level_cap_up_count == count + 1);
				if (next != null) hero.level_cap_up_count++;
				Rewards rewards = null;
				if (next == null) {
					AddItem(p, LastCapItem, 1);
					Func<int, ChangesExt> ext = v => new ChangesExt(v, v, 0, 0, 0, 0);
					rewards = new Rewards(new List<int>(), new List<int>(), new List<LimitBreakResult>(), new List<BattleRewardItem> { new BattleRewardItem(LastCapItem, 1) },
						new Changes(s.money, s.money), new Changes(s.social_point, s.social_point), new Changes(s.proof_point, s.proof_point), 0, ext(s.food), ext(s.gold), ext(s.wood), ext(s.stone));
				}
				result = new LimitBreakResult(next == null ? LimitBreakResultType.gain_rewards : LimitBreakResultType.limit_break,
					new Changes(cap, next == null ? cap : next.level_cap), new Changes(count, hero.level_cap_up_count), rewards, hero);
			}
			var merge = new HeroMergeResult(new HeroChanges(hero.id, hero.level, hero.level), new HeroChanges(hero.id, 0, 0), new List<BattleRewardItem>());
			Log(string.Format("server: player {0} drew hero {1} ({2}) from box {3} for {4}: {5}", p.Id, hero.hero_m_id, result.result_type, boxId, costType, Held(p)));
			return new SecretBoxUseResponse(result, hero, bonus, s.social_point, s.money, new List<PersonObjectiveStatistic>(), merge).Serialize();
		}

		// One of the list at random, each as likely as its weight.
		static T Pick<T>(List<T> list, Func<T, int> weight)
		{
			int roll;
			lock (dice) roll = dice.Next(list.Sum(weight));
			foreach (T one in list) {
				roll -= weight(one);
				if (roll < 0) return one;
			}
			return list[list.Count - 1];
		}
	}
}
