// Stand-in for the game's API server: the player's battle decks and heroes, /deck/set, the purchase
// of a deck page (/deck/buy_enable_page) and the sale of heroes (/hero/sell) at the costs and prices
// of the master file's aoe_constant, hero_m and hero_level_cap_m; each reply computed from the
// request and what the player holds.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public List<PersonBattleDeck> Decks;
		public int DeckPages = 1;
	}

	public sealed partial class Server
	{
		// A player's decks, first asked for at the first login: one per enabled page (the account
		// starts with one), the first the favourite and led by the player's heroes in order, each
		// with the first soldier (INITIAL_SOLDIER_ID).
		List<PersonBattleDeck> DecksOf(Player p)
		{
			if (p.Decks == null) {
				int soldier = Constant("INITIAL_SOLDIER_ID");
				p.Decks = new List<PersonBattleDeck> { new PersonBattleDeck(1, string.Empty, 1, true,
					p.Heroes.Take(DataModel.Constants.DECK_MEMBER_COUNT).Select((h, i) => new PersonBattleDeckDetail(h.id, soldier, i)).ToList()) };
			}
			return p.Decks;
		}

		void DeckPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("deck/set", call => {
				call.Player.Decks = CheckDecks(call);
				Changed(call.Player, "decks set: {0}", string.Join("; ", call.Player.Decks.Select(d => d.id + " (page " + d.page_id + "): heroes " + string.Join(",", d.hero_list.Select(x => x.hero_id + "x" + x.soldier_id)))));
				return new DeckSetResponse(call.Player.Decks, new List<PersonObjectiveStatistic>()).Serialize();
			});
			api.Add("deck/buy_enable_page", BuyEnablePage);
			api.Add("hero/sell", SellHeroes);
		}

		// The decks sent replace those of the same id; each must be the player's, hold only the
		// player's heroes, each once, and one of all the decks stays the favourite. The decks the
		// player would hold then.
		List<PersonBattleDeck> CheckDecks(Call call)
		{
			Player p = call.Player;
			var json = MiniJSON.Json.Deserialize(call["decks_json"]) as Dictionary<string, object>;
			object list;
			if (json == null || !json.TryGetValue("decks", out list) || !(list is List<object>)) throw new ApiError(ErrorCode.INVALID_ARGS, "decks_json has no decks");
			List<PersonBattleDeck> sent = ((List<object>)list).Select(o => new PersonBattleDeck((Dictionary<string, object>)o)).ToList();
			List<PersonBattleDeck> held = DecksOf(p);
			foreach (PersonBattleDeck d in sent) {
				if (held.All(h => h.id != d.id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a deck of the player: " + d.id);
				List<long> ids = d.hero_list.Where(x => x.hero_id != 0).Select(x => x.hero_id).ToList();
				if (ids.Any(id => p.Heroes.All(h => h.id != id)) || ids.Distinct().Count() != ids.Count) throw new ApiError(ErrorCode.INVALID_ARGS, "heroes of deck " + d.id);
			}
			List<PersonBattleDeck> decks = held.Select(h => sent.FirstOrDefault(d => d.id == h.id) ?? h).ToList();
			if (decks.Count(d => d.is_favorite) != 1) throw new ApiError(ErrorCode.INVALID_ARGS, "no single favourite deck");
			return decks;
		}

		int Constant(string key)
		{
			return Masters(c => AoeConstant.LoadAll(c, string.Empty)).First(m => m.constant_key == key).constant_value;
		}

		// One more page, below MAX_DECK_ENABLE_PAGE, for COST_DECK_ENABLE_PAGE gems; it holds a
		// new empty deck.
		Dictionary<string, object> BuyEnablePage(Call call)
		{
			Player p = call.Player;
			int cost = Constant("COST_DECK_ENABLE_PAGE");
			if (p.DeckPages >= Constant("MAX_DECK_ENABLE_PAGE")) throw new ApiError(ErrorCode.INVALID_ARGS, "no more deck pages");
			if (p.Possession.money < cost) throw new ApiError(ErrorCode.INVALID_ARGS, "gems short");
			List<PersonBattleDeck> decks = DecksOf(p);
			SpendMoney(p, cost, "deck/buy_enable_page");
			p.DeckPages++;
			decks.Add(new PersonBattleDeck(decks.Max(d => d.id) + 1, string.Empty, p.DeckPages, false, new List<PersonBattleDeckDetail>()));
			Changed(p, "deck page {0} bought for {1} gems, {2} left", p.DeckPages, cost, p.Possession.money);
			return new DeckBuyEnablePageResponse(PersonOf(p), p.Possession, decks).Serialize();
		}

		// Heroes of the player in no deck, each once, sold for social points: per hero, with base
		// rarity^B * C, base * ((level - 1) / (max level - 1))^2 * F + base * (1 + cap-ups * H)
		// (HERO_SELL_CALC_*, in millionths; max level the highest cap of the rarity).
		Dictionary<string, object> SellHeroes(Call call)
		{
			Player p = call.Player;
			var list = MiniJSON.Json.Deserialize(call["hero_ids_json"]) as List<object>;
			if (list == null || list.Count == 0) throw new ApiError(ErrorCode.INVALID_ARGS, "no heroes");
			List<long> ids = list.Select(Convert.ToInt64).ToList();
			List<PersonHero> sold = p.Heroes.Where(h => ids.Contains(h.id)).ToList();
			if (sold.Count != ids.Count || ids.Distinct().Count() != ids.Count) throw new ApiError(ErrorCode.INVALID_ARGS, "not heroes of the player");
			if (DecksOf(p).Any(d => d.hero_list.Any(x => ids.Contains(x.hero_id)))) throw new ApiError(ErrorCode.INVALID_ARGS, "a hero is in a deck");
			List<HeroMaster> heroes = Masters(c => HeroMaster.LoadAll(c, string.Empty));
			List<HeroLevelCapMaster> caps = Masters(c => HeroLevelCapMaster.LoadAll(c, string.Empty));
			double b = Constant("HERO_SELL_CALC_B") * 0.000001, a = Constant("HERO_SELL_CALC_C") * 0.000001;
			double f = Constant("HERO_SELL_CALC_F") * 0.000001, hh = Constant("HERO_SELL_CALC_H") * 0.000001;
			long price = 0;
			foreach (PersonHero h in sold) {
				int rarity = heroes.First(m => m.hero_m_id == h.hero_m_id).rarity;
				int max = caps.Where(m => m.rarity == rarity).Select(m => m.level_cap).DefaultIfEmpty(0).Max();
				double based = Math.Pow(rarity, b) * a;
				price += (long)Math.Round(based * Math.Pow((h.level - 1.0) / (max - 1.0), 2.0) * f + based * (1.0 + h.level_cap_up_count * hh));
			}
			p.Heroes.RemoveAll(h => ids.Contains(h.id));
			p.Possession.social_point = (int)Math.Min(int.MaxValue, p.Possession.social_point + price);
			Changed(p, "heroes {0} sold for {1} social points, {2} held; heroes left {3}", string.Join(",", ids), price, p.Possession.social_point, string.Join(",", p.Heroes.Select(h => h.id)));
			return new HeroSellResponse(p.Possession).Serialize();
		}
	}
}
