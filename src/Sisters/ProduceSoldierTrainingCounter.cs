/*
 * Holds training counts for one soldier type in one building, together with a list of Int64
 * training times. The dictionary constructor converts each list element with ParseLong, and
 * Serialize writes the same keys back.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>兵士生産模式訓練回数情報</summary>
    [System.Serializable]
    public class ProduceSoldierTrainingCounter : IDLiteBase {

        public System.Int32 building_id;
        public System.Int32 soldier_m_id;
        public System.Int32 added_number;
        /// <summary>
        /// One Int64 per entry, converted element by element in the dictionary constructor.
        /// </summary>
        public System.Collections.Generic.List<System.Int64> training_at;

        public ProduceSoldierTrainingCounter(System.Int32 building_id, System.Int32 soldier_m_id, System.Int32 added_number, System.Collections.Generic.List<System.Int64> training_at)
        {
            this.building_id = building_id;
            this.soldier_m_id = soldier_m_id;
            this.added_number = added_number;
            this.training_at = training_at;
        }

        public ProduceSoldierTrainingCounter(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            building_id = ParseInt(GetItem(dict, "building_id"));
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
            added_number = ParseInt(GetItem(dict, "added_number"));
            // The lambda converts each element with ParseLong as GetList builds the list.
            training_at = GetList<System.Int64>(dict, "training_at", o => ParseLong(o));
        }

        public override System.String ToString()
        {
            return "ProduceSoldierTrainingCounter(building_id=" + this.building_id + ", soldier_m_id=" + this.soldier_m_id + ", added_number=" + this.added_number + ", training_at=" + this.training_at + ")";
        }

        /// <summary>
        /// training_at goes into the dictionary as the same List instance, not a copy, so later
        /// changes to the list show in the returned dictionary.
        /// </summary>
        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "building_id", this.building_id },
                { "soldier_m_id", this.soldier_m_id },
                { "added_number", this.added_number },
                { "training_at", this.training_at },
            };
        }
    }
}
