/*
 * Wraps one OtherPerson. The dictionary constructor casts the person entry to a dictionary and
 * builds an OtherPerson from it, and Serialize nests the result of that person's own Serialize
 * under the same key.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonUpdateIconResponse : IDLiteBase {
		public OtherPerson person;
		public PersonUpdateIconResponse(OtherPerson person) {
			this.person = person;
		}
		public PersonUpdateIconResponse(Dictionary<string, object> dict) {
			this.person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "person"));
		}
		public override string ToString() {
			return "PersonUpdateIconResponse(person=" + person + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "person", person.Serialize() },
			};
		}
	}
}
