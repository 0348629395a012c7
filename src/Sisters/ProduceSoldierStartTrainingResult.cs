/*
 * Records the result of starting soldier training in a building, including the resource cost as a
 * nested ResourceSet. The dictionary constructor wraps the cost entry in a ResourceSet. Serialize
 * turns it back into a dictionary beside the other fields, so both forms carry the same keys.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>兵士生産開始結果</summary>
    [System.Serializable]
    public class ProduceSoldierStartTrainingResult : IDLiteBase {

        public System.Int32 building_id;
        public System.Int32 soldier_m_id;
        public System.Int32 period;
        /// <summary>
        /// Int64 read with ParseLong; the other numeric fields are Int32.
        /// </summary>
        public System.Int64 ready_time;
        public System.Int32 added_soldier;
        /// <summary>
        /// Nested resources; Serialize calls cost.Serialize without a check, so it must be set
        /// before serializing.
        /// </summary>
        public ResourceSet cost;

        /// <summary>
        /// Keeps the cost object passed in, not a copy.
        /// </summary>
        public ProduceSoldierStartTrainingResult(System.Int32 building_id, System.Int32 soldier_m_id, System.Int32 period, System.Int64 ready_time, System.Int32 added_soldier, ResourceSet cost)
        {
            this.building_id = building_id;
            this.soldier_m_id = soldier_m_id;
            this.period = period;
            this.ready_time = ready_time;
            this.added_soldier = added_soldier;
            this.cost = cost;
        }

        public ProduceSoldierStartTrainingResult(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            building_id = ParseInt(GetItem(dict, "building_id"));
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
            period = ParseInt(GetItem(dict, "period"));
            ready_time = ParseLong(GetItem(dict, "ready_time"));
            added_soldier = ParseInt(GetItem(dict, "added_soldier"));
            // The cost entry is cast to a string-to-object dictionary before wrapping; a non-null
            // value of any other type makes the cast throw InvalidCastException.
            cost = new ResourceSet((System.Collections.Generic.Dictionary<string, System.Object>) GetItem(dict, "cost"));
        }

        public override System.String ToString()
        {
            return "ProduceSoldierStartTrainingResult(building_id=" + this.building_id + ", soldier_m_id=" + this.soldier_m_id + ", period=" + this.period + ", ready_time=" + this.ready_time + ", added_soldier=" + this.added_soldier + ", cost=" + this.cost + ")";
        }

        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "building_id", this.building_id },
                { "soldier_m_id", this.soldier_m_id },
                { "period", this.period },
                { "ready_time", this.ready_time },
                { "added_soldier", this.added_soldier },
                { "cost", this.cost.Serialize() },
            };
        }
    }
}
