/*
 * Holds the result of achieving objectives: the achieved regular objectives, the achieved limited
 * objectives and the rewards granted. Each of the three lists is read with IDLiteBase.GetList,
 * which builds elements through their dictionary constructors, and is written back with
 * SerializeList under the same key.
 */
using System.Collections.Generic;

namespace Sisters
{
	[System.Serializable]
	public class AchieveObjectivesResponse : IDLiteBase
	{
		public List<PersonAchievedObjective> achieved_objectives;

		public List<PersonAchievedLimitedObjective> achieved_limited_objectives;

		public List<PersonReward> rewards;

		public AchieveObjectivesResponse(List<PersonAchievedObjective> achieved_objectives, List<PersonAchievedLimitedObjective> achieved_limited_objectives, List<PersonReward> rewards)
		{
			this.achieved_objectives = achieved_objectives;
			this.achieved_limited_objectives = achieved_limited_objectives;
			this.rewards = rewards;
		}

		/// <summary>
		/// Each lambda casts the element it receives to Dictionary&lt;string, object&gt;, so an
		/// element of any other non-null type throws InvalidCastException.
		/// </summary>
		public AchieveObjectivesResponse(Dictionary<string, object> dict)
		{
			this.achieved_objectives = IDLiteBase.GetList<PersonAchievedObjective>(dict, "achieved_objectives", (object o) => new PersonAchievedObjective((Dictionary<string, object>)o));
			this.achieved_limited_objectives = IDLiteBase.GetList<PersonAchievedLimitedObjective>(dict, "achieved_limited_objectives", (object o) => new PersonAchievedLimitedObjective((Dictionary<string, object>)o));
			this.rewards = IDLiteBase.GetList<PersonReward>(dict, "rewards", (object o) => new PersonReward((Dictionary<string, object>)o));
		}

		public override string ToString()
		{
			// The lists print through List<T>.ToString, so the output shows their type names, not
			// their elements.
			return "AchieveObjectivesResponse(" + string.Concat(new object[]
			{
				"achieved_objectives=",
				this.achieved_objectives,
				", achieved_limited_objectives=",
				this.achieved_limited_objectives,
				", rewards=",
				this.rewards,
				")"
			});
		}

		public override Dictionary<string, object> Serialize()
		{
			return new Dictionary<string, object>
			{
				{
					"achieved_objectives",
					IDLiteBase.SerializeList<PersonAchievedObjective>(this.achieved_objectives)
				},
				{
					"achieved_limited_objectives",
					IDLiteBase.SerializeList<PersonAchievedLimitedObjective>(this.achieved_limited_objectives)
				},
				{
					"rewards",
					IDLiteBase.SerializeList<PersonReward>(this.rewards)
				}
			};
		}
	}
}
