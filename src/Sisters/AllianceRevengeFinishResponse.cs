/*
 * Wraps the reward result of a finished revenge battle, read from and written to the
 * "revenge_result" key as a nested dictionary.
 */
using System.Collections.Generic;

namespace Sisters {
[System.Serializable] public class AllianceRevengeFinishResponse : IDLiteBase {
	public BattleResultRewards revenge_result;

	public AllianceRevengeFinishResponse (BattleResultRewards revenge_result) {
		this.revenge_result = revenge_result;
	}

	/// <summary>
	/// No null check: the entry is cast and passed straight to BattleResultRewards, and Serialize
	/// calls Serialize on it unconditionally.
	/// </summary>
	public AllianceRevengeFinishResponse (Dictionary<string, object> dict) {
		revenge_result = new BattleResultRewards((Dictionary<string, object>)GetItem(dict, "revenge_result"));
	}

	public override string ToString () {
		return "AllianceRevengeFinishResponse(" +
			"revenge_result=" + revenge_result +
			")";
	}

	public override Dictionary<string, object> Serialize () {
		return new Dictionary<string, object>
		{
			{ "revenge_result", revenge_result.Serialize() },
		};
	}
}
}
