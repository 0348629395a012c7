/*
 * Holds one timed productivity change for a building as three fields, built either directly or
 * from a string-keyed dictionary; Serialize writes back the same three keys, so the two forms
 * convert both ways.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>兵士生産力上昇効果時限消失予定情報</summary>
    [System.Serializable]
    public class ProduceSoldierProductivityChange : IDLiteBase {

        public System.Int32 building_id;
        public System.Int32 period;
        /// <summary>
        /// Int64 and read with ParseLong, unlike the two Int32 fields, so it can hold values wider
        /// than an int.
        /// </summary>
        public System.Int64 ready_at;

        public ProduceSoldierProductivityChange(System.Int32 building_id, System.Int32 period, System.Int64 ready_at)
        {
            this.building_id = building_id;
            this.period = period;
            this.ready_at = ready_at;
        }

        /// <summary>
        /// Reads each field by its own key; the keys match Serialize exactly.
        /// </summary>
        public ProduceSoldierProductivityChange(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            building_id = ParseInt(GetItem(dict, "building_id"));
            period = ParseInt(GetItem(dict, "period"));
            ready_at = ParseLong(GetItem(dict, "ready_at"));
        }

        public override System.String ToString()
        {
            return "ProduceSoldierProductivityChange(building_id=" + this.building_id + ", period=" + this.period + ", ready_at=" + this.ready_at + ")";
        }

        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "building_id", this.building_id },
                { "period", this.period },
                { "ready_at", this.ready_at },
            };
        }
    }
}
