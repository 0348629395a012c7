/*
 * Keeps a player's running total for one objective group and converts it to and from a dictionary,
 * with the group stored as its int value. Read-only properties expose both fields. The total
 * changes in two ways: by adding an increment, or by replacing it with a larger absolute value.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonObjectiveStatistic : IDLiteBase {
		public ObjectiveGroup objective_group;
		public long total_value;
		public PersonObjectiveStatistic(ObjectiveGroup objective_group, long total_value) {
			this.objective_group = objective_group;
			this.total_value = total_value;
		}
		public PersonObjectiveStatistic(Dictionary<string, object> dict) {
			this.objective_group = (ObjectiveGroup)ParseInt(GetItem(dict, "objective_group"));
			this.total_value = ParseLong(GetItem(dict, "total_value"));
		}
		public override string ToString() {
			return "PersonObjectiveStatistic(objective_group=" + objective_group + ", total_value=" + total_value + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "objective_group", (int)objective_group },
				{ "total_value", total_value },
			};
		}
		public ObjectiveGroup ObjectiveGroup {
			get { return objective_group; }
		}
		public long TotalValue {
			get { return total_value; }
		}
		/// <summary>
		/// Accepts only positive increments; zero or a negative value throws rather than leaving
		/// the total unchanged.
		/// </summary>
		public void UpdateStatisticValueIncr(long incr_value) {
			if (incr_value > 0) {
				total_value += incr_value;
			}
			else {
				throw new Exception("incr_value in UpdateStatisticValue should be greater than 0");
			}
		}
		/// <summary>
		/// Stores the value and returns true only when it is positive and above the current total,
		/// for example 10 to 15. An equal value returns false with no change, and so does 0 when
		/// the current total is not positive. A negative value, or one below the current total,
		/// throws.
		/// </summary>
		public bool UpdateStatisticValueTotal(long total_value) {
			if (total_value > 0 && total_value > this.total_value) {
				this.total_value = total_value;
				return true;
			}
			else if (total_value < 0 || total_value < this.total_value) {
				throw new Exception("total_value in UpdateStatisticValueTotal is invalid");
			}
			return false;
		}
	}
}
