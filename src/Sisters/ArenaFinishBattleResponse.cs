/*
 * Pairs the reward result of a finished arena battle with the arena-specific outcome. Both are
 * required sub-dictionaries, parsed without null checks and serialized by calling each object's
 * Serialize.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class ArenaFinishBattleResponse : IDLiteBase {
	public BattleResultRewards battle_result_rewards;
	public ArenaBattleResult battle_result;

	public ArenaFinishBattleResponse (BattleResultRewards battle_result_rewards, ArenaBattleResult battle_result) {
		this.battle_result_rewards = battle_result_rewards;
		this.battle_result = battle_result;
	}

	public ArenaFinishBattleResponse (Dictionary<string, object> dict) {
		battle_result_rewards = new BattleResultRewards((Dictionary<string, object>)GetItem(dict, "battle_result_rewards"));
		// ArenaBattleResult's constructor parses its own nested point, rank and summary here too.
		battle_result = new ArenaBattleResult((Dictionary<string, object>)GetItem(dict, "battle_result"));
	}

	public override string ToString () {
		return "ArenaFinishBattleResponse(" +
			"battle_result_rewards=" + battle_result_rewards +
			", battle_result=" + battle_result +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "battle_result_rewards", battle_result_rewards.Serialize() },
			{ "battle_result", battle_result.Serialize() },
		};
	}
}
}
