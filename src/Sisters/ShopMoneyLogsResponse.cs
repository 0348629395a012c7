/*
 * Holds three lists, of gain histories, consume histories and money queues, under the keys
 * received, spent and summary, and converts each element by element through GetList and
 * SerializeList. The three lists are independent; nothing here ties an entry in one to an entry in
 * another.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShopMoneyLogsResponse : IDLiteBase {
        public List<VirtualMoneyGainHistory> received;
        public List<VirtualMoneyConsumeHistory> spent;
        public List<VirtualMoneyQueue> summary;

        public ShopMoneyLogsResponse(List<VirtualMoneyGainHistory> received, List<VirtualMoneyConsumeHistory> spent, List<VirtualMoneyQueue> summary) {
            this.received = received;
            this.spent = spent;
            this.summary = summary;
        }

        public ShopMoneyLogsResponse(Dictionary<string, object> dict) {
            // Each converter casts its element to a dictionary, so an element that is not a
            // dictionary throws InvalidCastException.
            received = GetList(dict, "received", o => new VirtualMoneyGainHistory((Dictionary<string, object>)o));
            spent = GetList(dict, "spent", o => new VirtualMoneyConsumeHistory((Dictionary<string, object>)o));
            summary = GetList(dict, "summary", o => new VirtualMoneyQueue((Dictionary<string, object>)o));
        }

        public override string ToString() {
            // The lists print as their type names.
            return "ShopMoneyLogsResponse(received=" + received + ", spent=" + spent + ", summary=" + summary + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"received", SerializeList(received)},
                {"spent", SerializeList(spent)},
                {"summary", SerializeList(summary)},
			};
            return serialized;
        }
    }
}
