/*
 * Pairs a sale product id with a counted amount and converts the pair to and from a string-keyed
 * dictionary under the keys sale_product_id and amount.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonLimitedVirtualMoneyCounter : IDLiteBase {
		public int sale_product_id;
		public int amount;
		public PersonLimitedVirtualMoneyCounter(int sale_product_id, int amount) {
			this.sale_product_id = sale_product_id;
			this.amount = amount;
		}
		/// <summary>
		/// Both keys are parsed with ParseInt, matching the int fields that Serialize writes back.
		/// </summary>
		public PersonLimitedVirtualMoneyCounter(Dictionary<string, object> dict) {
			this.sale_product_id = ParseInt(GetItem(dict, "sale_product_id"));
			this.amount = ParseInt(GetItem(dict, "amount"));
		}
		public override string ToString() {
			return "PersonLimitedVirtualMoneyCounter(sale_product_id=" + sale_product_id + ", amount=" + amount + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "sale_product_id", sale_product_id },
				{ "amount", amount },
			};
		}
	}
}
