/*
 * Pairs a ticket id with a quantity and converts the pair to and from a string-keyed dictionary
 * under the keys ticket_id and quantity.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonTicket : IDLiteBase {
		public int ticket_id;
		public int quantity;
		public PersonTicket(int ticket_id, int quantity) {
			this.ticket_id = ticket_id;
			this.quantity = quantity;
		}
		/// <summary>
		/// Both values are read with ParseInt, matching the int fields.
		/// </summary>
		public PersonTicket(Dictionary<string, object> dict) {
			this.ticket_id = ParseInt(GetItem(dict, "ticket_id"));
			this.quantity = ParseInt(GetItem(dict, "quantity"));
		}
		public override string ToString() {
			return "PersonTicket(ticket_id=" + ticket_id + ", quantity=" + quantity + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "ticket_id", ticket_id },
				{ "quantity", quantity },
			};
		}
	}
}
