// Stand-in for the game's API server: the player's battle decks and /deck/set, each reply computed
// from the request and the decks the player holds.
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public List<PersonBattleDeck> Decks;
	}

	public sealed partial class Server
	{
		// A player's decks, first asked for at the first login: one per enabled page (the account
		// starts with one), the first the favourite and led by the player's heroes in order.
		static List<PersonBattleDeck> DecksOf(Player p)
		{
			if (p.Decks == null) {
				p.Decks = new List<PersonBattleDeck> { new PersonBattleDeck(1, string.Empty, 1, true,
					p.Heroes.Take(DataModel.Constants.DECK_MEMBER_COUNT).Select((h, i) => new PersonBattleDeckDetail(h.id, 0, i)).ToList()) };
			}
			return p.Decks;
		}

		// The decks sent replace those of the same id; each must be the player's, hold only the
		// player's heroes, each once, and one of all the decks stays the favourite.
		Dictionary<string, object> DeckSet(Call call)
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
			p.Decks = decks;
			return new DeckSetResponse(decks, new List<PersonObjectiveStatistic>()).Serialize();
		}
	}
}
