/*
 * Wraps the list of rewards returned when rewards are added, reading and writing it under the
 * rewards key through GetList and SerializeList.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AddRewardsResponse : IDLiteBase
	{
		public List<PersonReward> rewards;

		public AddRewardsResponse(List<PersonReward> rewards)
		{
			this.rewards = rewards;
		}

		public AddRewardsResponse(Dictionary<string, object> dict)
		{
			this.rewards = IDLiteBase.GetList<PersonReward>(dict, "rewards", (object o) => new PersonReward((Dictionary<string, object>)o));
		}

		public override string ToString()
		{
			// Shows only the list's type name, because List<T> does not override ToString.
			return "AddRewardsResponse(" + "rewards=" + this.rewards + ")";
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"rewards",
					IDLiteBase.SerializeList<PersonReward>(this.rewards)
				}
			};
		}
	}
}
