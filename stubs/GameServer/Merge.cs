// Stand-in for the game's API server: the player's items and /merge/enchant, which grows a hero
// with items at the cost, exp and grade odds of the master file (merge_cost_enchant_m, item_m,
// hero_level_m, hero_level_cap_m, aoe_parameter and the overrides running now).
using System;
using System.Collections.Generic;
using System.Linq;
using DataModel;
using Sisters;
using ResourceSet = DataModel.ResourceSet;

namespace GameServer
{
	sealed partial class Player
	{
		public List<PersonItem> Items = new List<PersonItem>();
	}

	public sealed partial class Server
	{
		static readonly Random dice = new Random();
		static readonly string[] mergeEventKeys = { "MERGE_BONUS_PROBABILITY_RATE", "MERGE_EXP_RATE", "MERGE_COST_RATE" };

		static void AddItem(Player p, int itemId, int amount)
		{
			PersonItem held = p.Items.FirstOrDefault(i => i.item_m_id == itemId);
			if (held == null) p.Items.Add(new PersonItem(itemId, amount));
			else held.amount += amount;
			p.Items.RemoveAll(i => i.amount <= 0);
		}

		List<T> Masters<T>(Func<SqliteConnection, IEnumerable<T>> load)
		{
			var conn = new SqliteConnection(master.FilePath);
			conn.Open();
			try {
				conn.ExecuteNonQuery("PRAGMA key=\"" + APIConfig.masterDBKey + "\"");
				return load(conn).ToList();
			} finally {
				conn.Close();
			}
		}

		// A parameter now: the override running now, else the master's value; as a rate.
		static double Rate(string key, List<AoeParameter> parameters, List<AoeParameterOverride> overrides)
		{
			AoeParameterOverride o = overrides.FirstOrDefault(x => x.parameter_key == key && x.start <= Now && Now <= x.end);
			return Permillion.ToRate(o != null ? o.parameter_value : parameters.First(x => x.parameter_key == key).parameter_value);
		}

		// Each item costs the hero's level row at the cost rate and gives its exp at the exp rate;
		// the grade is drawn from the great and ultimate odds at the bonus rate. The hero climbs its
		// level rows up to its cap. A request made during a merge event that has ended is refused.
		Dictionary<string, object> MergeEnchant(Call call)
		{
			Player p = call.Player;
			PersonHero hero = p.Heroes.FirstOrDefault(h => h.id.ToString() == call["person_hero_id"]);
			if (hero == null) throw new ApiError(ErrorCode.INVALID_ARGS, "not a hero of the player");
			var list = MiniJSON.Json.Deserialize(call["item_ids"]) as List<object>;
			List<int> ids = list == null ? new List<int>() : list.Select(Convert.ToInt32).ToList();
			if (ids.Count == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no items");
			foreach (var g in ids.GroupBy(i => i)) {
				if (p.Items.Where(i => i.item_m_id == g.Key).Sum(i => i.amount) < g.Count()) throw new ApiError(ErrorCode.INVALID_ARGS, "items short: " + g.Key);
			}
			List<AoeParameter> parameters = Masters(c => AoeParameter.LoadAll(c, string.Empty));
			List<AoeParameterOverride> overrides = Masters(c => AoeParameterOverride.LoadAll(c, string.Empty));
			if (call["is_event"] == "1" && !mergeEventKeys.Any(k => overrides.Any(o => o.parameter_key == k && o.start <= Now && Now <= o.end)))
				throw new ApiError(ErrorCode.MERGE_EVENT_FINISHED, "merge event finished");
			MergeCostEnchantMaster row = Masters(c => MergeCostEnchantMaster.LoadAll(c, string.Empty)).FirstOrDefault(m => m.hero_level == hero.level);
			if (row == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no merge cost for level " + hero.level);
			ResourceSet cost = new ResourceSet(row.food, row.wood, row.stone, row.gold) * ids.Count * Rate("MERGE_COST_RATE", parameters, overrides);
			ResourceSet left = new ResourceSet(p.Possession) - cost;
			if (!left.valid()) throw new ApiError(ErrorCode.INVALID_ARGS, "resources short");
			List<ItemMaster> items = Masters(c => ItemMaster.LoadAll(c, string.Empty));
			int exp = (int)(ids.Sum(id => items.First(m => m.item_m_id == id).effect_value) * Rate("MERGE_EXP_RATE", parameters, overrides));

			double bonus = Rate("MERGE_BONUS_PROBABILITY_RATE", parameters, overrides), roll = dice.NextDouble();
			int ultimate = parameters.First(x => x.parameter_key == "MERGE_BONUS_PROBABILITY_ULTIMATE").parameter_value;
			int great = parameters.First(x => x.parameter_key == "MERGE_BONUS_PROBABILITY_GREAT").parameter_value;
			MergeResultType grade = roll < Permillion.ToRate(ultimate) * bonus ? MergeResultType.ultimate_success
				: roll < Permillion.ToRate(ultimate + great) * bonus ? MergeResultType.great_success : MergeResultType.success;

			int rarity = Masters(c => HeroMaster.LoadAll(c, string.Empty)).First(h => h.hero_m_id == hero.hero_m_id).rarity;
			int cap = Masters(c => HeroLevelCapMaster.LoadAll(c, string.Empty)).First(m => m.rarity == rarity && m.level_cap_up_count == hero.level_cap_up_count).level_cap;
			List<HeroLevelMaster> levels = Masters(c => HeroLevelMaster.LoadAll(c, string.Empty)).Where(m => m.hero_m_id == hero.hero_m_id).ToList();
			var expChanges = new Changes(hero.exp, hero.exp + exp);
			int levelBefore = hero.level;
			hero.exp += exp;
			while (hero.level < cap && levels.Any(m => m.level == hero.level + 1) && hero.exp >= levels.First(m => m.level == hero.level).next_level_exp) hero.level++;

			foreach (int id in ids) AddItem(p, id, -1);
			p.Possession.food = left.Food; p.Possession.wood = left.Wood; p.Possession.stone = left.Stone; p.Possession.gold = left.Gold;
			Changed(p, "hero {0} enchanted with items {1} ({2}): level {3}, exp {4}; food {5}, wood {6} left", hero.id, string.Join(",", ids), grade, hero.level, hero.exp, left.Food, left.Wood);
			return new MergeEnchantResponse(grade, hero, p.Possession, expChanges, new Changes(levelBefore, hero.level), new List<PersonObjectiveStatistic>()).Serialize();
		}
	}
}
