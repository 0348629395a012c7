/*
 * Pairs a soldier master id with a number of soldiers and converts the pair to and from a
 * string-keyed dictionary. PersonUpdateTutorialProgressResponse reads lists of these.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonSoldier : IDLiteBase {
		public int soldier_m_id;
		public int number;
		public PersonSoldier(int soldier_m_id, int number) {
			this.soldier_m_id = soldier_m_id;
			this.number = number;
		}
		public PersonSoldier(Dictionary<string, object> dict) {
			this.soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
			this.number = ParseInt(GetItem(dict, "number"));
		}
		public override string ToString() {
			return "PersonSoldier(soldier_m_id=" + soldier_m_id + ", number=" + number + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "soldier_m_id", soldier_m_id },
				{ "number", number },
			};
		}
	}
}
