/*
 * Holds a per-player purchase counter for one shop commodity, together with the date it was last
 * reset. It converts the counter to and from a string-keyed dictionary. The dictionary constructor
 * reads the same three keys that Serialize writes, each through the base class helpers GetItem and
 * ParseInt.
 */
using System.Collections.Generic;
using System;

namespace Sisters {
	[Serializable]
	public class PersonLimitedCommodityCounter : IDLiteBase {
		public int last_reset_date;
		public int shop_commodity_m_id;
		public int amount;
		public PersonLimitedCommodityCounter(int last_reset_date, int shop_commodity_m_id, int amount) {
			this.last_reset_date = last_reset_date;
			this.shop_commodity_m_id = shop_commodity_m_id;
			this.amount = amount;
		}
		public PersonLimitedCommodityCounter(Dictionary<string, object> dict) {
			this.last_reset_date = ParseInt(GetItem(dict, "last_reset_date"));
			this.shop_commodity_m_id = ParseInt(GetItem(dict, "shop_commodity_m_id"));
			this.amount = ParseInt(GetItem(dict, "amount"));
		}
		public override string ToString() {
			return "PersonLimitedCommodityCounter(last_reset_date=" + last_reset_date + ", shop_commodity_m_id=" + shop_commodity_m_id + ", amount=" + amount + ")";
		}
		public override Dictionary<string, object> Serialize() {
			return new Dictionary<string, object> {
				{ "last_reset_date", last_reset_date },
				{ "shop_commodity_m_id", shop_commodity_m_id },
				{ "amount", amount },
			};
		}
	}
}
