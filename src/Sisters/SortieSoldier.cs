/*
 * Holds three ints, hero_id, soldier_m_id and number, and converts them to and from a dictionary
 * whose keys are the field names.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    [Serializable]
    public class SortieSoldier : IDLiteBase {
        public int hero_id;
        public int soldier_m_id;
        public int number;

        /// <summary>
        /// The values are stored as given, with no range check, so a zero or negative number is
        /// accepted.
        /// </summary>
        public SortieSoldier(int hero_id, int soldier_m_id, int number) {
            this.hero_id = hero_id;
            this.soldier_m_id = soldier_m_id;
            this.number = number;
        }

        public SortieSoldier(Dictionary<string, object> dict) {
            // Each value passes through ParseInt, and Serialize writes the held ints back, so a
            // round trip keeps the same three keys.
            hero_id = ParseInt(GetItem(dict, "hero_id"));
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
            number = ParseInt(GetItem(dict, "number"));
        }

        public override string ToString() {
            return "SortieSoldier(hero_id=" + hero_id + ", soldier_m_id=" + soldier_m_id + ", number=" + number + ")";
        }

        public override Dictionary<string, object> Serialize() {
            var serialized = new Dictionary<string, object> {
                {"hero_id", hero_id},
                {"soldier_m_id", soldier_m_id},
                {"number", number},
			};
            return serialized;
        }
    }
}
