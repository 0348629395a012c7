// Stand-in for the game's API server: the present box's retrieval and the presents opened, each reply
// computed from the request and the player's state. The server keeps possessions, items and
// titles, so presents of those; one takes only what the storage has room for (resources) or the caps allow
// (DataModel.Constants), as the client's IsPossibleToClaime tells it.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		/// <summary>The presents opened, the latest last.</summary>
		public readonly List<PersonReward> Opened = new List<PersonReward>();
	}

	public sealed partial class Server
	{
		long lastRewardId;

		void RewardPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("reward/retrieve", Retrieve);
			// The presents opened, the latest first.
			api.Add("reward/opened_history", call => new RewardOpenedHistoryResponse(Enumerable.Reverse(call.Player.Opened).ToList()).Serialize());
		}

		// The presents named (comma separated) that are in the box and have room go to the
		// possession or the items, and from the box to the opened ones; the others come back as
		// failed (one not in the box as an empty present), those with no room staying in the box.
		Dictionary<string, object> Retrieve(Call call)
		{
			Player p = call.Player;
			var retrieved = new List<PersonReward>();
			var failed = new List<PersonReward>();
			foreach (string text in call["reward_ids"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				long id;
				if (!long.TryParse(text, out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a reward id: " + text);
				PersonReward r = p.Rewards.FirstOrDefault(x => x.id == id);
				if (r == null || !HasRoom(p, r)) {
					failed.Add(r ?? new PersonReward(id, 0, 0, 0, 0, string.Empty, 0, null, null));
					continue;
				}
				Grant(p, r);
				p.Rewards.Remove(r);
				r.opened_at = Now;
				p.Opened.Add(r);
				retrieved.Add(r);
			}
			return new RewardRetrieveResponse(retrieved, failed, new List<PersonHero>(), new List<LimitBreakResult>(), p.Rewards, p.Rewards.Count, p.Possession,
				p.Items, p.Titles, new List<PersonBuildingItem>(), new List<PersonObjectiveStatistic>()).Serialize();
		}

		bool HasRoom(Player p, PersonReward r)
		{
			DataModel.ResourceSet room = CapacityAt(p, Now) - new DataModel.ResourceSet(p.Possession);
			switch (r.game_element_type) {
			case GameElementType.food: return room.Food >= r.amount;
			case GameElementType.wood: return room.Wood >= r.amount;
			case GameElementType.stone: return room.Stone >= r.amount;
			case GameElementType.gold: return room.Gold >= r.amount;
			case GameElementType.money: return DataModel.Constants.OWING_MONEY_CAP >= p.Possession.money + r.amount;
			case GameElementType.social_point: return DataModel.Constants.OWING_SOCIAL_POINT_CAP >= p.Possession.social_point + r.amount;
			case GameElementType.proof_point: return DataModel.Constants.OWING_PROOF_POINT_CAP >= p.Possession.proof_point + r.amount;
			case GameElementType.item: return DataModel.Constants.ITEM_COUNT_CAP >= p.Items.Where(i => i.item_m_id == r.element_m_id).Sum(i => i.amount) + r.amount;
			default: return true;
			}
		}

		void Grant(Player p, PersonReward r)
		{
			PersonPossession s = p.Possession;
			switch (r.game_element_type) {
			case GameElementType.food: s.food += r.amount; break;
			case GameElementType.gold: s.gold += r.amount; break;
			case GameElementType.wood: s.wood += r.amount; break;
			case GameElementType.stone: s.stone += r.amount; break;
			case GameElementType.social_point: s.social_point += r.amount; break;
			case GameElementType.money: s.money += r.amount; GainMoney(p, r.amount, r.title); break;
			case GameElementType.civilization_point: s.obtained_civilization_point += r.amount; break;
			case GameElementType.proof_point: s.proof_point += r.amount; break;
			case GameElementType.item: AddItem(p, r.element_m_id, r.amount); break;
			case GameElementType.person_title: if (!p.Titles.Contains(r.element_m_id)) p.Titles.Add(r.element_m_id); break;
			}
		}
	}
}
