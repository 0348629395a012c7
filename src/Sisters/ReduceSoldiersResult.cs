/*
 * Records how many soldiers of one soldier master id were removed, as two Int32 fields that
 * convert to and from a string-keyed dictionary under the keys soldier_m_id and removed_soldier.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>兵士減少結果</summary>
    [System.Serializable]
    public class ReduceSoldiersResult : IDLiteBase {

        public System.Int32 soldier_m_id;
        public System.Int32 removed_soldier;

        /// <summary>
        /// Stores both values as given, with no checks.
        /// </summary>
        public ReduceSoldiersResult(System.Int32 soldier_m_id, System.Int32 removed_soldier)
        {
            this.soldier_m_id = soldier_m_id;
            this.removed_soldier = removed_soldier;
        }

        /// <summary>
        /// Reads the same two keys that Serialize writes, so a serialized result rebuilds an object
        /// with the same field values.
        /// </summary>
        public ReduceSoldiersResult(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
            removed_soldier = ParseInt(GetItem(dict, "removed_soldier"));
        }

        public override System.String ToString()
        {
            return "ReduceSoldiersResult(soldier_m_id=" + this.soldier_m_id + ", removed_soldier=" + this.removed_soldier + ")";
        }

        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "soldier_m_id", this.soldier_m_id },
                { "removed_soldier", this.removed_soldier },
            };
        }
    }
}
