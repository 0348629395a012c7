/*
 * Records the result of stopping soldier training: the building, the soldier master id, how many
 * soldiers were removed and the resources added back as a nested ResourceSet. The dictionary
 * constructor and Serialize convert that nested set to and from its own dictionary under the
 * added_resource key.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>兵士生産中止結果</summary>
    [System.Serializable]
    public class ProduceSoldierStopTrainingResult : IDLiteBase {

        public System.Int32 building_id;
        public System.Int32 soldier_m_id;
        public System.Int32 removed_soldier;
        /// <summary>
        /// Serialize calls added_resource.Serialize with no null check, so this must be set before
        /// serializing.
        /// </summary>
        public ResourceSet added_resource;

        /// <summary>
        /// Keeps the ResourceSet reference passed in.
        /// </summary>
        public ProduceSoldierStopTrainingResult(System.Int32 building_id, System.Int32 soldier_m_id, System.Int32 removed_soldier, ResourceSet added_resource)
        {
            this.building_id = building_id;
            this.soldier_m_id = soldier_m_id;
            this.removed_soldier = removed_soldier;
            this.added_resource = added_resource;
        }

        public ProduceSoldierStopTrainingResult(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            building_id = ParseInt(GetItem(dict, "building_id"));
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
            removed_soldier = ParseInt(GetItem(dict, "removed_soldier"));
            // The added_resource entry is cast to a string-to-object dictionary; a value of
            // another type throws InvalidCastException.
            added_resource = new ResourceSet((System.Collections.Generic.Dictionary<string, System.Object>) GetItem(dict, "added_resource"));
        }

        public override System.String ToString()
        {
            return "ProduceSoldierStopTrainingResult(building_id=" + this.building_id + ", soldier_m_id=" + this.soldier_m_id + ", removed_soldier=" + this.removed_soldier + ", added_resource=" + this.added_resource + ")";
        }

        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "building_id", this.building_id },
                { "soldier_m_id", this.soldier_m_id },
                { "removed_soldier", this.removed_soldier },
                { "added_resource", this.added_resource.Serialize() },
            };
        }
    }
}
