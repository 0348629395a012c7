/*
 * Wraps a list of ShopBuyingLog entries under the "logs" key; GetList builds each entry with
 * ShopBuyingLog's dictionary constructor, and SerializeList does the reverse.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class ShopLogsResponse : IDLiteBase {
        public List<ShopBuyingLog> logs;

        /// <summary>
        /// The list is stored, not copied.
        /// </summary>
        public ShopLogsResponse(List<ShopBuyingLog> logs) {
            this.logs = logs;
        }

        public ShopLogsResponse(Dictionary<string, object> dict) {
            logs = GetList(dict, "logs", o => new ShopBuyingLog((Dictionary<string, object>)o));
        }

        public override string ToString() {
            // The list prints as its type name, not its entries.
            return "ShopLogsResponse(logs=" + logs + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"logs", SerializeList(logs)},
			};
            return serialized;
        }
    }
}
