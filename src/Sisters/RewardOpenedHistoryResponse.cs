/*
 * Wraps a history list of opened rewards, building each PersonReward from a dictionary element and
 * writing the list back through SerializeList under the same key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RewardOpenedHistoryResponse : IDLiteBase
	{
		public List<PersonReward> reward_history;
		public RewardOpenedHistoryResponse(List<PersonReward> reward_history)
		{
			this.reward_history = reward_history;
		}


		public RewardOpenedHistoryResponse(Dictionary<string, object> dict) :
			this(GetList<PersonReward>(dict, "reward_history", o => new PersonReward((Dictionary<string, object>)o)))
		{
		}

		public override string ToString()
		{
			// The list prints as its type name, not its contents.
			return $"RewardOpenedHistoryResponse(reward_history={reward_history})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "reward_history", SerializeList(reward_history) }
			};
		}
	}
}
