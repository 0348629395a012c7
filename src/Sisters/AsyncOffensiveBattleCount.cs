/*
 * Stores two integer counters and copies them to and from a dictionary under keys that match the
 * field names.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncOffensiveBattleCount : IDLiteBase
	{
		public int battle_count;
		public int battle_win_count;

		public AsyncOffensiveBattleCount(int battle_count, int battle_win_count)
		{
			this.battle_count = battle_count;
			this.battle_win_count = battle_win_count;
		}

		/// <summary>
		/// No relation between the two counts is enforced. For example, 3 wins over 2 battles is
		/// stored exactly as parsed.
		/// </summary>
		public AsyncOffensiveBattleCount(Dictionary<string, object> dict)
		{
			this.battle_count = base.ParseInt(IDLiteBase.GetItem(dict, "battle_count"));
			this.battle_win_count = base.ParseInt(IDLiteBase.GetItem(dict, "battle_win_count"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncOffensiveBattleCount(battle_count=",
				this.battle_count,
				", battle_win_count=",
				this.battle_win_count,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"battle_count",
					this.battle_count
				},
				{
					"battle_win_count",
					this.battle_win_count
				}
			};
		}
	}
}
