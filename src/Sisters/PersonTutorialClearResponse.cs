/*
 * Carries a list of PersonReward entries plus a separate reward_count. The nested list is rebuilt
 * with GetList and written back with SerializeList.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonTutorialClearResponse : IDLiteBase {
		public List<PersonReward> rewards;
		/// <summary>
		/// Stored apart from rewards.Count; nothing in this class keeps the two equal.
		/// </summary>
		public int reward_count;
		public PersonTutorialClearResponse(List<PersonReward> rewards, int reward_count) {
			this.rewards = rewards;
			this.reward_count = reward_count;
		}
		public PersonTutorialClearResponse(Dictionary<string, object> dict) {
			// Each list element is cast to a dictionary and passed to the dictionary constructor
			// of PersonReward.
			this.rewards = GetList<PersonReward>(dict, "rewards", o => new PersonReward((Dictionary<string, object>)o));
			this.reward_count = ParseInt(GetItem(dict, "reward_count"));
		}
		public override string ToString() {
			return "PersonTutorialClearResponse(rewards=" + rewards + ", reward_count=" + reward_count + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "rewards", SerializeList(rewards) },
				{ "reward_count", reward_count },
			};
		}
	}
}
