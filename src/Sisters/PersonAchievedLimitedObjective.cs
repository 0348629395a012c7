/*
 * Records one achieved limited objective as a master id plus two long values, term and created_at.
 * It reads them from and writes them to a string-keyed dictionary using the same three keys.
 */
namespace Sisters
{
	[System.Serializable]
	public class PersonAchievedLimitedObjective : IDLiteBase
	{
		public int limited_objective_m_id;
		public long term;
		public long created_at;
		public PersonAchievedLimitedObjective(int limited_objective_m_id, long term, long created_at)
		{
			this.limited_objective_m_id = limited_objective_m_id;
			this.term = term;
			this.created_at = created_at;
		}
		public PersonAchievedLimitedObjective(System.Collections.Generic.Dictionary<string, object> dict)
		{
			this.limited_objective_m_id = this.ParseInt(IDLiteBase.GetItem(dict, "limited_objective_m_id"));
			// term and created_at are parsed as long and written back as long, so values beyond
			// the int range survive a round trip.
			this.term = this.ParseLong(IDLiteBase.GetItem(dict, "term"));
			this.created_at = this.ParseLong(IDLiteBase.GetItem(dict, "created_at"));
		}
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"PersonAchievedLimitedObjective(limited_objective_m_id=",
				this.limited_objective_m_id,
				", term=",
				this.term,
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
					"limited_objective_m_id",
					this.limited_objective_m_id
				},
				{
					"term",
					this.term
				},
				{
					"created_at",
					this.created_at
				}
			};
		}
	}
}
