/*
 * Describes an arena battle outcome: points gained, point and rank as Changes objects, three flags
 * for class-change match, promotion and demotion, the summary after the battle, and an optional
 * daily reward sync. Nested objects round-trip through their own dictionary constructors and
 * Serialize methods. Only sync_daily_reward is null-checked in both directions.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ArenaBattleResult : IDLiteBase {
	public int gained_point;
	public Changes point;
	public Changes rank;

	/// <summary>
	/// The three flags are independent bools parsed with ParseBool; nothing here stops is_promotion
	/// and is_demotion from both being true.
	/// </summary>
	public bool is_occur_class_change_match;
	public bool is_promotion;
	public bool is_demotion;

	public ArenaSummaryInfo after_summary;

	public SyncDailyReward sync_daily_reward;

	public ArenaBattleResult (int gained_point, Changes point, Changes rank, bool is_occur_class_change_match, bool is_promotion, bool is_demotion, ArenaSummaryInfo after_summary, SyncDailyReward sync_daily_reward) {
		this.gained_point = gained_point;
		this.point = point;
		this.rank = rank;
		this.is_occur_class_change_match = is_occur_class_change_match;
		this.is_promotion = is_promotion;
		this.is_demotion = is_demotion;
		this.after_summary = after_summary;
		this.sync_daily_reward = sync_daily_reward;
	}

	public ArenaBattleResult (Dictionary<string, object> dict) {
		gained_point = ParseInt(GetItem(dict, "gained_point"));
		// point and rank both use Changes, each read from its own key, and both are serialized
		// without null checks.
		point = new Changes((Dictionary<string, object>)GetItem(dict, "point"));
		rank = new Changes((Dictionary<string, object>)GetItem(dict, "rank"));
		is_occur_class_change_match = ParseBool(GetItem(dict, "is_occur_class_change_match"));
		is_promotion = ParseBool(GetItem(dict, "is_promotion"));
		is_demotion = ParseBool(GetItem(dict, "is_demotion"));
		after_summary = new ArenaSummaryInfo((Dictionary<string, object>)GetItem(dict, "after_summary"));
		// Only this nested field may be missing: a null entry leaves it null, and Serialize then
		// writes null.
		sync_daily_reward = GetItem(dict, "sync_daily_reward") == null ? null : new SyncDailyReward((Dictionary<string, object>)GetItem(dict, "sync_daily_reward"));
	}

	public override string ToString () {
		return "ArenaBattleResult(" +
			"gained_point=" + gained_point +
			", point=" + point +
			", rank=" + rank +
			", is_occur_class_change_match=" + is_occur_class_change_match +
			", is_promotion=" + is_promotion +
			", is_demotion=" + is_demotion +
			", after_summary=" + after_summary +
			", sync_daily_reward=" + sync_daily_reward +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "gained_point", gained_point },
			{ "point", point.Serialize() },
			{ "rank", rank.Serialize() },
			{ "is_occur_class_change_match", is_occur_class_change_match },
			{ "is_promotion", is_promotion },
			{ "is_demotion", is_demotion },
			{ "after_summary", after_summary.Serialize() },
			{ "sync_daily_reward", sync_daily_reward == null ? null : sync_daily_reward.Serialize() },
		};
	}
}
}
