// Stand-in for the game's API server: the present box's retrieval, each reply computed from the
// request and the player's state. The server keeps possessions, items and titles, so presents of those.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	public sealed partial class Server
	{
		long lastRewardId;

		void RewardPaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("reward/retrieve", Retrieve);
			// The presents opened, the latest first.
			api.Add("reward/opened_history", call => new RewardOpenedHistoryResponse(call.Player.Rewards.Where(r => r.opened_at != null).OrderByDescending(r => r.opened_at).ToList()).Serialize());
		}

		/// <summary>A present put in the player's box (a test's own call, for what play would bring); its id.</summary>
		public long GiveReward(int personId, GameElementType type, int elementId, int amount, string title)
		{
			lock (gate) {
				if (type > GameElementType.proof_point && type != GameElementType.item) throw new ArgumentException("the stand-in keeps no " + type);
				var reward = new PersonReward(++lastRewardId, type, elementId, amount, 0, title, Now, null, null);
				players[personId].Rewards.Insert(0, reward);
				return reward.id;
			}
		}

		// The presents named (comma separated) that are in the box go to the possession or the
		// items; those that are not come back as failed.
		Dictionary<string, object> Retrieve(Call call)
		{
			Player p = call.Player;
			var retrieved = new List<PersonReward>();
			var failed = new List<PersonReward>();
			foreach (string text in call["reward_ids"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				long id;
				if (!long.TryParse(text, out id)) throw new ApiError(ErrorCode.INVALID_ARGS, "not a reward id: " + text);
				PersonReward r = p.Rewards.FirstOrDefault(x => x.id == id);
				if (r == null) {
					failed.Add(new PersonReward(id, 0, 0, 0, 0, string.Empty, 0, null, null));
					continue;
				}
				Grant(p, r);
				p.Rewards.Remove(r);
				r.opened_at = Now;
				retrieved.Add(r);
			}
			return new RewardRetrieveResponse(retrieved, failed, new List<PersonHero>(), new List<LimitBreakResult>(), p.Rewards, p.Rewards.Count, p.Possession,
				p.Items, p.Titles, new List<PersonBuildingItem>(), new List<PersonObjectiveStatistic>()).Serialize();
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
