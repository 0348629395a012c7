/*
 * Tracks a player's running total and maximum for one limited-objective term and group, and
 * converts them to and from a string-keyed dictionary. The enum group travels as its int value:
 * Serialize casts it out and the dictionary constructor casts the parsed int back, so the
 * numbering of LimitedObjectiveGroup must agree on both sides. UpdateStatisticValueIncr is the
 * only mutator shown, and it changes total_value alone.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonLimitedObjectiveStatistic : IDLiteBase {
		public int limited_objective_term_m_id;
		public LimitedObjectiveGroup limited_objective_group;
		public long term;
		public long total_value;
		public long max_value;
		public PersonLimitedObjectiveStatistic(int limited_objective_term_m_id, LimitedObjectiveGroup limited_objective_group, long term, long total_value, long max_value) {
			this.limited_objective_term_m_id = limited_objective_term_m_id;
			this.limited_objective_group = limited_objective_group;
			this.term = term;
			this.total_value = total_value;
			this.max_value = max_value;
		}
		public PersonLimitedObjectiveStatistic(Dictionary<string, object> dict) {
			this.limited_objective_term_m_id = ParseInt(GetItem(dict, "limited_objective_term_m_id"));
			// The cast does not check that the int names a defined LimitedObjectiveGroup member,
			// so an unknown number is kept as an undefined enum value.
			this.limited_objective_group = (LimitedObjectiveGroup)ParseInt(GetItem(dict, "limited_objective_group"));
			this.term = ParseLong(GetItem(dict, "term"));
			this.total_value = ParseLong(GetItem(dict, "total_value"));
			this.max_value = ParseLong(GetItem(dict, "max_value"));
		}
		public override string ToString() {
			return "PersonLimitedObjectiveStatistic(limited_objective_term_m_id=" + limited_objective_term_m_id + ", limited_objective_group=" + limited_objective_group + ", term=" + term + ", total_value=" + total_value + ", max_value=" + max_value + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "limited_objective_term_m_id", limited_objective_term_m_id },
				{ "limited_objective_group", (int)limited_objective_group },
				{ "term", term },
				{ "total_value", total_value },
				{ "max_value", max_value },
			};
		}
		/// <summary>
		/// Adds a strictly positive increment to total_value, so 40 plus 5 gives 45; zero or a
		/// negative increment throws. term and max_value are left as they were.
		/// </summary>
		public void UpdateStatisticValueIncr(long incr_value) {
			if (incr_value > 0) total_value += incr_value;
			else throw new Exception("incr_value in UpdateStatisticValue should be greater than 0");
		}
	}
}
