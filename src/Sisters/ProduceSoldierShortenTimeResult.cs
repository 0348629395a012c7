/*
 * Records the result of shortening a building's soldier production: money spent, the building, the
 * time removed and the soldier master id. The dictionary constructor and Serialize use the same
 * four keys, so an object converts to a dictionary and back with the same values.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>兵士生産短縮結果</summary>
    [System.Serializable]
    public class ProduceSoldierShortenTimeResult : IDLiteBase {

        public System.Int32 used_money;
        public System.Int32 building_id;
        /// <summary>
        /// The only Int64 field, read with ParseLong and written back as a long.
        /// </summary>
        public System.Int64 shorten_time;
        public System.Int32 soldier_m_id;

        /// <summary>
        /// Stores the four values as given, with no range checks.
        /// </summary>
        public ProduceSoldierShortenTimeResult(System.Int32 used_money, System.Int32 building_id, System.Int64 shorten_time, System.Int32 soldier_m_id)
        {
            this.used_money = used_money;
            this.building_id = building_id;
            this.shorten_time = shorten_time;
            this.soldier_m_id = soldier_m_id;
        }

        /// <summary>
        /// Fills each field from its key through the inherited GetItem and Parse helpers.
        /// </summary>
        public ProduceSoldierShortenTimeResult(System.Collections.Generic.Dictionary<string, System.Object> dict)
        {
            used_money = ParseInt(GetItem(dict, "used_money"));
            building_id = ParseInt(GetItem(dict, "building_id"));
            shorten_time = ParseLong(GetItem(dict, "shorten_time"));
            soldier_m_id = ParseInt(GetItem(dict, "soldier_m_id"));
        }

        public override System.String ToString()
        {
            return "ProduceSoldierShortenTimeResult(used_money=" + this.used_money + ", building_id=" + this.building_id + ", shorten_time=" + this.shorten_time + ", soldier_m_id=" + this.soldier_m_id + ")";
        }

        public override System.Collections.Generic.Dictionary<string, System.Object> Serialize()
        {
            return new System.Collections.Generic.Dictionary<string, System.Object>()
            {
                { "used_money", this.used_money },
                { "building_id", this.building_id },
                { "shorten_time", this.shorten_time },
                { "soldier_m_id", this.soldier_m_id },
            };
        }
    }
}
