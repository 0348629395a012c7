// Stand-in for the game's API server: objectives (/objective/achieve_objectives), each reply computed
// from the request, the master file (objective_m, objective_group_unlock_m, objective_reward_pack_m,
// limited_objective_m and its terms) and the player's state. The objectives' statistics are counted
// by the client from its city and kept as the saves send them (login gives them back), so what the
// stand-in checks of a report is the master's order: a known objective, once, its group unlocked, a
// limited one in its running term; the civilization chosen at the account's making is counted here.
using System;
using System.Collections.Generic;
using System.Linq;
using Sisters;

namespace GameServer
{
	sealed partial class Player
	{
		public readonly List<PersonAchievedObjective> Achieved = new List<PersonAchievedObjective>();
		public readonly List<PersonAchievedLimitedObjective> AchievedLimited = new List<PersonAchievedLimitedObjective>();
		public readonly Dictionary<ObjectiveGroup, PersonObjectiveStatistic> Statistics = new Dictionary<ObjectiveGroup, PersonObjectiveStatistic>();
		public readonly List<PersonLimitedObjectiveStatistic> LimitedStatistics = new List<PersonLimitedObjectiveStatistic>();
	}

	public sealed partial class Server
	{
		const int ObjectiveRewardReason = 121;

		void ObjectivePaths(Dictionary<string, Func<Call, Dictionary<string, object>>> api)
		{
			api.Add("objective/achieve_objectives", AchieveObjectives);
		}

		// The statistics a save sends (the totals by group; the limited ones by term and group, whose
		// greatest total is kept beside).
		static void KeepStatistics(Player p, Call call)
		{
			string totals, limited;
			if (call.Form.TryGetValue("objective_statistic", out totals))
				foreach (KeyValuePair<string, object> t in (Dictionary<string, object>)MiniJSON.Json.Deserialize(totals))
					p.Statistics[(ObjectiveGroup)int.Parse(t.Key)] = new PersonObjectiveStatistic((ObjectiveGroup)int.Parse(t.Key), Convert.ToInt64(t.Value));
			if (!call.Form.TryGetValue("limited_objective_statistic", out limited)) return;
			foreach (Dictionary<string, object> t in ((List<object>)MiniJSON.Json.Deserialize(limited)).Cast<Dictionary<string, object>>()) {
				var s = new PersonLimitedObjectiveStatistic(Convert.ToInt32(t["limited_objective_term_m_id"]), (LimitedObjectiveGroup)Convert.ToInt32(t["limited_objective_group"]),
					Convert.ToInt64(t["term"]), Convert.ToInt64(t["total_value"]), Convert.ToInt64(t["total_value"]));
				PersonLimitedObjectiveStatistic old = p.LimitedStatistics.FirstOrDefault(x => x.limited_objective_term_m_id == s.limited_objective_term_m_id && x.limited_objective_group == s.limited_objective_group && x.term == s.term);
				if (old != null) s.max_value = Math.Max(old.max_value, s.total_value);
				p.LimitedStatistics.Remove(old);
				p.LimitedStatistics.Add(s);
			}
		}

		// The objectives reported achieved (in the client's order, so one may unlock the next group)
		// that the master knows, not achieved before and not locked; each puts its reward pack in the
		// present box. The reply names the ones achieved now.
		Dictionary<string, object> AchieveObjectives(Call call)
		{
			Player p = call.Player;
			var ids = MiniJSON.Json.Deserialize(call["objective_ids"]) as List<object>;
			var limitedIds = MiniJSON.Json.Deserialize(call["limited_objective_ids"]) as List<object>;
			if (ids == null || limitedIds == null) throw new ApiError(ErrorCode.INVALID_ARGS, "objective ids are no lists");
			List<ObjectiveMaster> objectives = Masters(conn => ObjectiveMaster.LoadAll(conn, string.Empty));
			List<ObjectiveGroupUnlockMaster> unlocks = Masters(conn => ObjectiveGroupUnlockMaster.LoadAll(conn, string.Empty));
			List<ObjectiveRewardPackMaster> packs = Masters(conn => ObjectiveRewardPackMaster.LoadAll(conn, string.Empty));
			long now = Now;
			var achieved = new List<PersonAchievedObjective>();
			foreach (int id in ids.Select(Convert.ToInt32)) {
				ObjectiveMaster o = objectives.FirstOrDefault(m => m.id == id);
				if (o == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no objective " + id);
				if (p.Achieved.Any(a => a.objective_id == id)) continue;
				ObjectiveGroupUnlockMaster unlock = unlocks.FirstOrDefault(u => u.id == o.objective_group);
				if (unlock != null && !p.Achieved.Any(a => a.objective_id == unlock.requires_objective_id)) continue;
				var record = new PersonAchievedObjective(id, now);
				p.Achieved.Add(record);
				achieved.Add(record);
				GiveRewardPack(p, packs, o.reward_pack_id);
				GiveTitle(p, o.title_id);
			}
			List<LimitedObjectiveMaster> limited = Masters(conn => LimitedObjectiveMaster.LoadAll(conn, string.Empty));
			List<LimitedObjectiveTermMaster> terms = Masters(conn => LimitedObjectiveTermMaster.LoadAll(conn, string.Empty));
			var achievedLimited = new List<PersonAchievedLimitedObjective>();
			foreach (Dictionary<string, object> pair in limitedIds.OfType<Dictionary<string, object>>()) {
				int id = Convert.ToInt32(pair["id"]);
				long term = Convert.ToInt64(pair["term"]);
				LimitedObjectiveMaster o = limited.FirstOrDefault(m => m.id == id);
				if (o == null) throw new ApiError(ErrorCode.INVALID_ARGS, "no limited objective " + id);
				LimitedObjectiveTermMaster t = terms.FirstOrDefault(m => m.id == o.limited_objective_term_m_id);
				if (t == null || now < t.start || now >= t.end || term != (t.is_daily ? TimeUtil.Get0OClockAtAoeTime(now) : 0)) continue;
				if (p.AchievedLimited.Any(a => a.limited_objective_m_id == id && a.term == term)) continue;
				var record = new PersonAchievedLimitedObjective(id, term, now);
				p.AchievedLimited.Add(record);
				achievedLimited.Add(record);
				GiveRewardPack(p, packs, o.reward_pack_id);
				GiveTitle(p, o.title_id);
			}
			return new AchieveObjectivesResponse(achieved, achievedLimited, p.Rewards).Serialize();
		}

		// The civilization chosen at the account's making counts for its group trigger_select_* (a
		// change counts on the client, which reports the objective achieved): its objectives achieved.
		void ChooseCivilization(Player p)
		{
			ObjectiveGroup group;
			if (!Enum.TryParse("trigger_select_" + ((CivilizationType)p.CivilizationId).ToString().ToLowerInvariant(), out group)) return;
			p.Statistics[group] = new PersonObjectiveStatistic(group, 1);
			foreach (ObjectiveMaster o in Masters(conn => ObjectiveMaster.LoadAll(conn, string.Empty)).Where(m => m.objective_group == group && m.criterion <= 1))
				p.Achieved.Add(new PersonAchievedObjective(o.id, p.CreatedAt));
		}

		// An objective's title comes to the present box beside its reward pack.
		void GiveTitle(Player p, int? titleId)
		{
			if (titleId.HasValue) p.Rewards.Insert(0, new PersonReward(++lastRewardId, GameElementType.person_title, titleId.Value, 1, ObjectiveRewardReason, null, Now, null, null));
		}

		void GiveRewardPack(Player p, List<ObjectiveRewardPackMaster> packs, int? packId)
		{
			foreach (ObjectiveRewardPackMaster r in packs.Where(x => x.reward_pack_id == packId).OrderBy(x => x.sort_id))
				p.Rewards.Insert(0, new PersonReward(++lastRewardId, r.game_element_type, r.element_m_id, r.amount, ObjectiveRewardReason, null, Now + r.show_delay, null, null));
		}
	}
}
