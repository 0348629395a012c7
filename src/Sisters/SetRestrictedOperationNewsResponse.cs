/*
 * Holds one integer, operation_news_id, and converts it to and from a dictionary under a key of
 * the same name.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SetRestrictedOperationNewsResponse : IDLiteBase {
        public int operation_news_id;

        public SetRestrictedOperationNewsResponse(int operation_news_id) {
            this.operation_news_id = operation_news_id;
        }

        public SetRestrictedOperationNewsResponse(Dictionary<string, object> dict) {
            operation_news_id = ParseInt(GetItem(dict, "operation_news_id"));
        }

        public override string ToString() {
            return "SetRestrictedOperationNewsResponse(operation_news_id=" + operation_news_id + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // Serialize writes back the int it holds under the key the constructor read, so
            // parsing and serializing use the same name.
            var serialized = new Dictionary<string, object> {
                {"operation_news_id", operation_news_id},
			};
            return serialized;
        }
    }
}
