/*
 * Holds five ints for one deck entry, order_id, hero_m_id, hero_level, soldier_m_id and
 * soldier_number, and converts them to and from a dictionary keyed by the field names.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SyncBattleDeckDetail : IDLiteBase {
        public int order_id;
        public int hero_m_id;
        public int hero_level;
        public int soldier_m_id;
        public int soldier_number;

        /// <summary>
        /// The values are stored unchecked; nothing here ties order_id to a position in any list or
        /// bounds hero_level.
        /// </summary>
        public SyncBattleDeckDetail(int order_id, int hero_m_id, int hero_level, int soldier_m_id, int soldier_number) {
            this.order_id = order_id;
            this.hero_m_id = hero_m_id;
            this.hero_level = hero_level;
            this.soldier_m_id = soldier_m_id;
            this.soldier_number = soldier_number;
        }

        public SyncBattleDeckDetail(Dictionary<string, object> dict) {
            // Each key goes through ParseInt independently, so the read order does not matter.
            order_id = ParseInt(GetItem(dict, "order_id"));
            hero_m_id = ParseInt(GetItem(dict, "hero_m_id"));
            hero_level = ParseInt(GetItem(dict, "hero_level"));
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
            soldier_number = ParseInt(GetItem(dict, "soldier_number"));
        }

        public override string ToString() {
            return "SyncBattleDeckDetail(order_id=" + order_id + ", hero_m_id=" + hero_m_id + ", hero_level=" + hero_level + ", soldier_m_id=" + soldier_m_id + ", soldier_number=" + soldier_number + ")";
        }

        public override Dictionary<string, object> Serialize() {
            // Serialize writes back the values the fields hold under the same five keys as plain
            // ints, matching what the dictionary constructor reads.
            var serialized = new Dictionary<string, object> {
                {"order_id", order_id},
                {"hero_m_id", hero_m_id},
                {"hero_level", hero_level},
                {"soldier_m_id", soldier_m_id},
                {"soldier_number", soldier_number},
			};
            return serialized;
        }
    }
}
