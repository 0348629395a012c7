/*
 * Wraps the two parts of a finish reply, rewards and battle results, and hands the parsing and
 * serialization of each to its own type. The dictionary constructor builds both children from
 * nested dictionaries under fixed keys. Serialize nests their Serialize output under the same
 * keys, so the shape round-trips.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
	[Serializable]
	public class AsyncFinishResponse : IDLiteBase
	{
		public BattleResultRewards battle_result_rewards;
		public AsyncBattleResults async_battle_results;

		public AsyncFinishResponse(BattleResultRewards battle_result_rewards, AsyncBattleResults async_battle_results)
		{
			this.battle_result_rewards = battle_result_rewards;
			this.async_battle_results = async_battle_results;
		}

		public AsyncFinishResponse(Dictionary<string, object> dict)
		{
			this.battle_result_rewards = new BattleResultRewards((Dictionary<string, object>)IDLiteBase.GetItem(dict, "battle_result_rewards"));
			this.async_battle_results = new AsyncBattleResults((Dictionary<string, object>)IDLiteBase.GetItem(dict, "async_battle_results"));
		}

		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"AsyncFinishResponse(battle_result_rewards=",
				this.battle_result_rewards,
				", async_battle_results=",
				this.async_battle_results,
				")"
			});
		}

		/// <summary>
		/// Both fields are dereferenced here, so a response built with a null part throws.
		/// </summary>
		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"battle_result_rewards",
					this.battle_result_rewards.Serialize()
				},
				{
					"async_battle_results",
					this.async_battle_results.Serialize()
				}
			};
		}
	}
}
