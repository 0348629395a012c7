/*
 * Records a rate bonus tied to one building id, with an expiry time, and converts it to and from a
 * string-keyed dictionary under the same three keys.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonResourceBonus : IDLiteBase {
		public int building_id;
		public int rate;
		/// <summary>
		/// Parsed with ParseLong, unlike the two int fields, so it can hold values past the int
		/// range.
		/// </summary>
		public long expired_at;
		public PersonResourceBonus(int building_id, int rate, long expired_at) {
			this.building_id = building_id;
			this.rate = rate;
			this.expired_at = expired_at;
		}
		public PersonResourceBonus(Dictionary<string, object> dict) {
			this.building_id = ParseInt(GetItem(dict, "building_id"));
			this.rate = ParseInt(GetItem(dict, "rate"));
			this.expired_at = ParseLong(GetItem(dict, "expired_at"));
		}
		public override string ToString() {
			return "PersonResourceBonus(building_id=" + building_id + ", rate=" + rate + ", expired_at=" + expired_at + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "building_id", building_id },
				{ "rate", rate },
				{ "expired_at", expired_at },
			};
		}
	}
}
