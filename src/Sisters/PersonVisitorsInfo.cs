/*
 * Holds a list of PersonVisitor entries. Each is rebuilt from a nested dictionary through GetList
 * and the visitor's dictionary constructor, and the list is written back through SerializeList.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonVisitorsInfo : IDLiteBase {
		public List<PersonVisitor> visitors;
		public PersonVisitorsInfo(List<PersonVisitor> visitors) {
			this.visitors = visitors;
		}
		public PersonVisitorsInfo(Dictionary<string, object> dict) {
			this.visitors = GetList<PersonVisitor>(dict, "visitors", o => new PersonVisitor((Dictionary<string, object>)o));
		}
		public override string ToString() {
			// List<T> does not override ToString, so this prints the list's type name rather than
			// its visitors.
			return "PersonVisitorsInfo(visitors=" + visitors + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "visitors", SerializeList(visitors) },
			};
		}
	}
}
