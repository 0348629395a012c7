/*
 * Pairs an achieved objective's id with its created_at value, converting to and from a two-key
 * dictionary and exposing both through read-only properties.
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonAchievedObjective : IDLiteBase
	{
		public int objective_id;
		public long created_at;
		public PersonAchievedObjective(int objective_id, long created_at)
		{
			this.objective_id = objective_id;
			this.created_at = created_at;
		}
		/// <summary>
		/// Reads objective_id as int and created_at as long, matching the types Serialize writes
		/// back.
		/// </summary>
		public PersonAchievedObjective(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.objective_id = this.ParseInt(IDLiteBase.GetItem(dict, "objective_id"));
			this.created_at = this.ParseLong(IDLiteBase.GetItem(dict, "created_at"));
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"PersonAchievedObjective(objective_id=",
				this.objective_id,
				", created_at=",
				this.created_at,
				")"
			});
		}
		public override System.Collections.Generic.Dictionary<string, object> Serialize()
		{
			return new System.Collections.Generic.Dictionary<string, object>
			{
				{
					"objective_id",
					this.objective_id
				},
				{
					"created_at",
					this.created_at
				}
			};
		}

		/// <summary>
		/// These properties only read the public fields, so a change to a field is visible through
		/// them at once.
		/// </summary>
		public int ObjectiveID { get { return this.objective_id; } }

		public long CreatedAt { get { return this.created_at; } }
	}
}
