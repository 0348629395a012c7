/*
 * Represents a city visitor as a target OtherPerson plus an optional explore end time, and
 * implements DataModel.ICityVisitor. Status, TreasureRequest and ReceiveTreasure each pass this
 * instance to the alliance service reached through DataModelImplements.G. Treasure state is
 * therefore looked up there, not stored in this class.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonVisitor : IDLiteBase, DataModel.ICityVisitor {
		public long? explore_end;
		public OtherPerson target_person;
		public PersonVisitor(long? explore_end, OtherPerson target_person) {
			this.explore_end = explore_end;
			this.target_person = target_person;
		}
		public PersonVisitor(Dictionary<string, object> dict) {
			this.explore_end = ParseNullableLong(GetItem(dict, "explore_end"));
			this.target_person = new OtherPerson((Dictionary<string, object>)GetItem(dict, "target_person"));
		}
		public override string ToString() {
			return "PersonVisitor(explore_end=" + explore_end + ", target_person=" + target_person + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "explore_end", explore_end },
				{ "target_person", target_person.Serialize() },
			};
		}

		public OtherPerson Person {
			get { return target_person; }
		}

		public DataModel.TreasureRequestStatus Status {
			// The status is fetched anew on every read, and this call passes true as the second
			// argument.
			get { return DataModelImplements.G.allianceService.GetTreasureRequestStatus(this, true); }
		}

		public void TreasureRequest (Action callback) {
			DataModelImplements.G.allianceService.TreasureRequest(this, callback);
		}

		public void ReceiveTreasure (Action<DataModel.IReceiveTreasureResult> callback) {
			DataModelImplements.G.allianceService.ReceiveTreasure(this, callback);
		}
	}
}
