// Stand-in for the game's API server: the player's city (its buildings, the buildings held as items,
// the resource bonuses of its buildings, the expand objects destroyed) and its possession, founded
// with the account and changed by the building, resource and market commands of /interior/save
// (Interior.cs) as the client applied them; the badge counts of
// /interior/get_new_reward_and_info_count. Each reply computed from the request and that state.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace GameServer
{
	sealed partial class Player
	{
		public List<PersonBuilding> Buildings = new List<PersonBuilding>();
		public int MaxBuildingId;
		public List<PersonBuildingItem> BuildingItems = new List<PersonBuildingItem>();
		public List<PersonResourceBonus> ResourceBonuses = new List<PersonResourceBonus>();
		/// <summary>Expand objects destroyed, by their size (1, 2, 4): the next one's cost row.</summary>
		public readonly Dictionary<int, int> ExpandDestroyed = new Dictionary<int, int> { { 1, 0 }, { 2, 0 }, { 4, 0 } };
	}

	public sealed partial class Server
	{
		void CityCommands(Dictionary<CommandCode, Action<Player, InteriorCommand>> commands)
		{
			commands.Add(CommandCode.city_build, (p, c) => {
				var r = new CityBuildResult(c.result);
				Place(p, c, r.building_m_id, r.x, r.y, r.build_time, r.used_resource, 0);
			});
			commands.Add(CommandCode.city_build_money, (p, c) => {
				var r = new CityBuildMoneyResult(c.result);
				Place(p, c, r.building_m_id, r.x, r.y, r.build_time, null, r.used_money);
			});
			commands.Add(CommandCode.city_build_item, (p, c) => {
				var r = new CityBuildItemResult(c.result);
				PersonBuildingItem item = p.BuildingItems.FirstOrDefault(i => i.building_m_id == r.building_m_id && i.amount > 0);
				if (item == null) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "no building item " + r.building_m_id);
				Place(p, c, r.building_m_id, r.x, r.y, 0, null, 0);
				item.amount--;
			});
			commands.Add(CommandCode.building_move, (p, c) => {
				var r = new BuildingMoveResult(c.result);
				PersonBuilding b = BuildingOf(p, r.building_id);
				CheckRoom(p, c, BuildingMasterOf(b.building_m_id), r.x, r.y, b);
				b.x = r.x; b.y = r.y;
			});
			commands.Add(CommandCode.building_harvest, (p, c) => {
				var r = new BuildingHarvestResult(c.result);
				PersonBuilding b = Standing(p, c, r.building_id, BuildingStatus.AVAILABLE);
				Settle(p, c, r.added_resource, null, 0);
				PersonResourceBonus bonus = p.ResourceBonuses.FirstOrDefault(x => x.building_id == b.id && x.expired_at > c.executed_at);
				if (bonus != null) bonus.expired_at = b.harvested_at = c.executed_at;
				else if (Of(r.added_resource).sum() > 0) b.harvested_at = c.executed_at - r.harvest_remaining_time;
			});
			// A level up harvests first; the building is at its next level when the time has passed.
			commands.Add(CommandCode.building_raise_level, (p, c) => {
				var r = new BuildingRaiseLevelResult(c.result);
				PersonBuilding b = NextLevel(p, c, r.building_id);
				Settle(p, c, r.added_resource, r.used_resource, 0);
				Raise(b, c.executed_at + r.raise_level_time);
			});
			commands.Add(CommandCode.building_raise_level_money, (p, c) => {
				var r = new BuildingRaiseLevelMoneyResult(c.result);
				PersonBuilding b = NextLevel(p, c, r.building_id);
				Settle(p, c, null, null, r.used_money);
				Raise(b, c.executed_at + r.raise_level_time);
			});
			// A cancel gives back at most what the build or the level cost.
			commands.Add(CommandCode.building_cancel_build, (p, c) => {
				var r = new BuildingCancelBuildResult(c.result);
				PersonBuilding b = Standing(p, c, r.building_id, BuildingStatus.UNDER_CONSTRUCTION);
				Refund(p, c, r.added_resource, LevelOf(b.building_m_id, 1));
				b.removed_at = c.executed_at;
			});
			commands.Add(CommandCode.building_cancel_raise_level, (p, c) => {
				var r = new BuildingCancelRaiseLevelResult(c.result);
				PersonBuilding b = Standing(p, c, r.building_id, BuildingStatus.RAISING_LEVEL);
				Refund(p, c, r.added_resource, LevelOf(b.building_m_id, b.level_value));
				b.level_value--;
				b.raised_level_at = b.harvested_at = c.executed_at;
			});
			// A removal harvests first and ends when its time has passed; the training there ends.
			commands.Add(CommandCode.building_remove, (p, c) => {
				var r = new BuildingRemoveResult(c.result);
				PersonBuilding b = BuildingOf(p, r.building_id);
				BuildingStatus s = StatusAt(b, c.executed_at);
				if (s != BuildingStatus.AVAILABLE && s != BuildingStatus.RAISING_LEVEL || !BuildingMasterOf(b.building_m_id).destroy_enabled)
					throw new ApiError(ErrorCode.CONFLICT_CHANGES, "building " + b.id + " cannot be removed: " + s);
				Settle(p, c, r.added_resource, null, 0);
				b.removed_at = c.executed_at + r.remove_time;
				b.harvested_at = c.executed_at;
				p.Training.Remove(b.id);
			});
			commands.Add(CommandCode.building_cancel_remove, (p, c) => {
				PersonBuilding b = Standing(p, c, new BuildingCancelRemoveResult(c.result).building_id, BuildingStatus.REMOVING);
				b.removed_at = 0;
				b.harvested_at = c.executed_at;
			});
			// Gems end a build, a level up or a removal now (free in the tutorial, whose buildings wait for it).
			commands.Add(CommandCode.building_shorten_time_build, (p, c) => {
				var r = new BuildingShortenTimeBuildResult(c.result);
				PersonBuilding b = BuildingOf(p, r.building_id);
				Settle(p, c, null, null, r.used_money);
				b.built_at = b.harvested_at = c.executed_at;
			});
			commands.Add(CommandCode.building_shorten_time_raise_level, (p, c) => {
				var r = new BuildingShortenTimeRaiseLevelResult(c.result);
				PersonBuilding b = BuildingOf(p, r.building_id);
				Settle(p, c, null, null, r.used_money);
				b.raised_level_at = b.harvested_at = c.executed_at;
			});
			commands.Add(CommandCode.building_shorten_time_remove, (p, c) => {
				var r = new BuildingShortenTimeRemoveResult(c.result);
				PersonBuilding b = Standing(p, c, r.building_id, BuildingStatus.REMOVING);
				Settle(p, c, null, null, r.used_money);
				b.removed_at = c.executed_at;
			});
			commands.Add(CommandCode.change_building_exterior, (p, c) => {
				var r = new ChangeBuildingExteriorResult(c.result);
				PersonBuilding b = BuildingOf(p, r.building_id);
				if (!master.Civilizations.Contains(r.civilization_m_id)) throw new ApiError(ErrorCode.INVALID_ARGS, "no civilization " + r.civilization_m_id);
				Settle(p, c, null, r.used_resource, 0);
				b.civilization_graphic_id = r.civilization_m_id;
			});
			// An expand object is gone at once, paid in gems or gold; the next of its size costs the next row.
			commands.Add(CommandCode.destroy_expand_object, (p, c) => {
				var r = new DestroyExpandObject(c.result);
				PersonBuilding b = Standing(p, c, r.building_id, BuildingStatus.AVAILABLE);
				BuildingMaster m = BuildingMasterOf(b.building_m_id);
				if (m.building_category != BuildingCategory.expand_object || !p.ExpandDestroyed.ContainsKey(m.size_x))
					throw new ApiError(ErrorCode.INVALID_ARGS, "building " + b.id + " is no expand object");
				Settle(p, c, null, new Sisters.ResourceSet(0, 0, 0, r.gold), r.used_money);
				b.removed_at = c.executed_at;
				p.ExpandDestroyed[m.size_x]++;
			});
			commands.Add(CommandCode.buy_resource, (p, c) => {
				var r = new BuyResourceResult(c.result);
				Settle(p, c, r.added_resource, null, r.used_money);
			});
			commands.Add(CommandCode.trade_resource, TradeResource);
		}

		// A new city: the town centre of the player's civilization (or a common one) in the middle of
		// the 40 x 40 tiles, and two of each expansion object in a row above it, which lock the ground
		// under them until they are cleared.
		void FoundCity(Player p)
		{
			List<BuildingMaster> masters = Masters(c => BuildingMaster.LoadAll(c, string.Empty));
			BuildingMaster center = masters
				.Where(m => m.building_category == BuildingCategory.town_center && (m.civilization_m_id == null || m.civilization_m_id == p.CivilizationId))
				.OrderBy(m => m.age).FirstOrDefault();
			if (center == null) return;
			int x = (DataModel.Constants.CITY_SIZE_X - center.size_x) / 2, y = (DataModel.Constants.CITY_SIZE_Y - center.size_y) / 2;
			AddBuilding(p, center.building_m_id, x, y, p.CreatedAt);
			int at = x - 4;
			foreach (BuildingMaster m in masters.Where(m => m.building_category == BuildingCategory.expand_object).OrderBy(m => m.building_m_id))
				for (int i = 0; i < 2; i++, at += m.size_x + 1) AddBuilding(p, m.building_m_id, at, y - 4, p.CreatedAt);
		}

		PersonBuilding AddBuilding(Player p, int classId, int x, int y, long builtAt)
		{
			var b = new PersonBuilding(++p.MaxBuildingId, classId, x, y, 1, builtAt, 0, builtAt, builtAt, 0, 0, p.CivilizationId, p.CivilizationId);
			p.Buildings.Add(b);
			return b;
		}

		// A build: a known class on free tiles of the city, paid from what the player holds; the
		// building stands when its build time has passed after the command, at its level since then
		// (a build that gems end is no level up).
		void Place(Player p, InteriorCommand c, int classId, int x, int y, long buildTime, Sisters.ResourceSet cost, int money)
		{
			BuildingMaster m = Masters(conn => BuildingMaster.LoadAll(conn, string.Empty)).FirstOrDefault(b => b.building_m_id == classId);
			if (m == null) throw new ApiError(ErrorCode.INVALID_ARGS, "unknown building " + classId);
			CheckRoom(p, c, m, x, y, null);
			Settle(p, c, null, cost, money);
			AddBuilding(p, m.building_m_id, x, y, c.executed_at + buildTime).raised_level_at = c.executed_at;
		}

		// The class's footprint at x, y inside the city and on no tile of another building that
		// stands then (one being removed still stands).
		void CheckRoom(Player p, InteriorCommand c, BuildingMaster m, int x, int y, PersonBuilding moved)
		{
			List<BuildingMaster> masters = Masters(conn => BuildingMaster.LoadAll(conn, string.Empty));
			if (x < 0 || y < 0 || x + m.size_x > DataModel.Constants.CITY_SIZE_X || y + m.size_y > DataModel.Constants.CITY_SIZE_Y
				|| p.Buildings.Any(b => b != moved && StatusAt(b, c.executed_at) != BuildingStatus.REMOVED && Overlaps(b, masters.First(bm => bm.building_m_id == b.building_m_id), x, y, m)))
				throw new ApiError(ErrorCode.CONFLICT_CHANGES, "no room at " + x + "," + y + " for building " + m.building_m_id);
		}

		static bool Overlaps(PersonBuilding b, BuildingMaster bm, int x, int y, BuildingMaster m)
		{
			return x < b.x + bm.size_x && b.x < x + m.size_x && y < b.y + bm.size_y && b.y < y + m.size_y;
		}

		static BuildingStatus StatusAt(PersonBuilding b, long t)
		{
			if (b.removed_at != 0) return t < b.removed_at ? BuildingStatus.REMOVING : BuildingStatus.REMOVED;
			return t < b.built_at ? BuildingStatus.UNDER_CONSTRUCTION : t < b.raised_level_at ? BuildingStatus.RAISING_LEVEL : BuildingStatus.AVAILABLE;
		}

		// While a level is being raised, level_value is already the new one.
		static int LevelAt(PersonBuilding b, long t)
		{
			return t < b.raised_level_at ? Math.Max(1, b.level_value - 1) : b.level_value;
		}

		static PersonBuilding BuildingOf(Player p, int id)
		{
			PersonBuilding b = p.Buildings.FirstOrDefault(x => x.id == id);
			if (b == null) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "no building " + id);
			return b;
		}

		// The building in the state the command needs at its time.
		static PersonBuilding Standing(Player p, InteriorCommand c, int id, BuildingStatus status)
		{
			PersonBuilding b = BuildingOf(p, id);
			if (StatusAt(b, c.executed_at) != status) throw new ApiError(ErrorCode.CONFLICT_CHANGES, "building " + id + " is " + StatusAt(b, c.executed_at) + ", not " + status);
			return b;
		}

		// A finished building whose next level the master has.
		PersonBuilding NextLevel(Player p, InteriorCommand c, int id)
		{
			PersonBuilding b = Standing(p, c, id, BuildingStatus.AVAILABLE);
			if (LevelOf(b.building_m_id, b.level_value + 1) == null) throw new ApiError(ErrorCode.INVALID_ARGS, "building " + id + " has no level " + (b.level_value + 1));
			return b;
		}

		static void Raise(PersonBuilding b, long readyAt)
		{
			b.level_value++;
			b.raised_level_at = b.harvested_at = readyAt;
		}

		BuildingMaster BuildingMasterOf(int classId)
		{
			BuildingMaster m = Masters(c => BuildingMaster.LoadAll(c, string.Empty)).FirstOrDefault(x => x.building_m_id == classId);
			if (m == null) throw new ApiError(ErrorCode.INVALID_ARGS, "unknown building " + classId);
			return m;
		}

		BuildingLevelMaster LevelOf(int classId, int level)
		{
			return Masters(c => BuildingLevelMaster.LoadAll(c, string.Empty)).FirstOrDefault(m => m.building_m_id == classId && m.building_level == level);
		}

		static ResourceSet Of(Sisters.ResourceSet r)
		{
			return r == null ? ResourceSet.Empty : new ResourceSet(r.food, r.wood, r.stone, r.gold);
		}

		// A command's change of the possession: what it gains, less what it pays in resources and
		// gems. A negative amount is ill-formed; paying more than the player holds (after the gain)
		// conflicts with the kept state; either leaves the possession as it was.
		void Settle(Player p, InteriorCommand c, Sisters.ResourceSet gained, Sisters.ResourceSet paid, int money)
		{
			ResourceSet gain = Of(gained), cost = Of(paid);
			if (!gain.valid() || !cost.valid() || money < 0) throw new ApiError(ErrorCode.INVALID_ARGS, c.code + ": a negative amount");
			ResourceSet left = new ResourceSet(p.Possession) + gain - cost;
			if (!left.valid() || p.Possession.money < money)
				throw new ApiError(ErrorCode.CONFLICT_CHANGES, string.Format("{0}: the possession cannot pay {1} food, {2} wood, {3} stone, {4} gold and {5} gems", c.code, cost.Food, cost.Wood, cost.Stone, cost.Gold, money));
			PersonPossession s = p.Possession;
			s.food = left.Food; s.wood = left.Wood; s.stone = left.Stone; s.gold = left.Gold;
			if (money > 0) SpendMoney(p, money, c.code.ToString());
		}

		// What a cancel gives back: no more than the level cost.
		void Refund(Player p, InteriorCommand c, Sisters.ResourceSet added, BuildingLevelMaster level)
		{
			ResourceSet cost = level == null ? ResourceSet.Empty : new ResourceSet(level.cost_food, level.cost_wood, level.cost_stone, level.cost_gold);
			if (!cost.IsEnough(Of(added))) throw new ApiError(ErrorCode.CONFLICT_CHANGES, c.code + ": more back than the cost");
			Settle(p, c, added, null, 0);
		}

		// The storage of the buildings standing finished at t, each at its level then.
		ResourceSet CapacityAt(Player p, long t)
		{
			List<BuildingResourceStockMaster> stocks = Masters(c => BuildingResourceStockMaster.LoadAll(c, string.Empty));
			return p.Buildings.Where(b => StatusAt(b, t) == BuildingStatus.AVAILABLE || StatusAt(b, t) == BuildingStatus.RAISING_LEVEL)
				.Select(b => stocks.FirstOrDefault(s => s.building_m_id == b.building_m_id && s.building_level == LevelAt(b, t)))
				.Where(s => s != null).Aggregate(ResourceSet.Empty, (sum, s) => sum + s.Capacity);
		}

		// The market gives the marketplace rate of what is given, as far as the storage has room.
		void TradeResource(Player p, InteriorCommand c)
		{
			var r = new TradeResourceResult(c.result);
			BuildingMarketplaceMaster rate = Masters(conn => BuildingMarketplaceMaster.LoadAll(conn, string.Empty))
				.FirstOrDefault(m => m.giving_type == r.giving_type && m.taking_type == r.taking_type);
			if (rate == null || r.giving_amount <= 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no trade of " + r.giving_amount + " " + r.giving_type + " for " + r.taking_type);
			DataModel.ResourceType taking = Market(r.taking_type);
			int room = Math.Max(0, CapacityAt(p, c.executed_at).GetComponentValue(taking) - new ResourceSet(p.Possession).GetComponentValue(taking));
			int taken = Math.Min((int)(r.giving_amount * DataModel.Permillion.ToRate(rate.trade_rate)), room);
			Settle(p, c, new ResourceSet(taking, taken).GetData(), new ResourceSet(Market(r.giving_type), r.giving_amount).GetData(), 0);
		}

		static DataModel.ResourceType Market(Sisters.ResourceType type)
		{
			switch (type) {
				case Sisters.ResourceType.food: return DataModel.ResourceType.FOOD;
				case Sisters.ResourceType.wood: return DataModel.ResourceType.WOOD;
				case Sisters.ResourceType.stone: return DataModel.ResourceType.STONE;
				case Sisters.ResourceType.gold: return DataModel.ResourceType.GOLD;
				default: throw new ApiError(ErrorCode.INVALID_ARGS, "no resource " + type);
			}
		}

		// The badges of the home screen: rewards not opened yet, news not read yet, and the notice of
		// the next maintenance (Maintenance.cs).
		Dictionary<string, object> NewRewardAndInfoCount(Call call)
		{
			Player p = call.Player;
			return new GetLatestRewardAndInformationResponse(p.Rewards.Count(r => r.opened_at == null), OperationNews(p).Count(n => n.is_new), MaintenanceNotice(p), 0, 0).Serialize();
		}
	}
}
