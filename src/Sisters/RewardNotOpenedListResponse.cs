/*
 * Holds a list of unopened rewards together with a separate count, and reads and writes both under
 * matching dictionary keys. reward_count comes from its own entry and is not computed from the
 * list, so nothing here keeps it equal to rewards.Count.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class RewardNotOpenedListResponse : IDLiteBase
	{
		public List<PersonReward> rewards;
		public int reward_count;
		public RewardNotOpenedListResponse(List<PersonReward> rewards, int reward_count)
		{
			this.rewards = rewards;
			this.reward_count = reward_count;
		}


		/// <summary>
		/// Each list element is cast to Dictionary&lt;string, object&gt; and turned into a
		/// PersonReward.
		/// </summary>
		public RewardNotOpenedListResponse(Dictionary<string, object> dict) :
			this(GetList<PersonReward>(dict, "rewards", o => new PersonReward((Dictionary<string, object>)o)), ParseInt(GetItem(dict, "reward_count")))
		{
		}

		public override string ToString()
		{
			return $"RewardNotOpenedListResponse(rewards={rewards}, reward_count={reward_count})";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{ "rewards", SerializeList(rewards) },
				{ "reward_count", reward_count }
			};
		}
	}
}
