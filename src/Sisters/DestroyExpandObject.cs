/*
 * Records the result of tearing down a building: its ID, the money used and the resulting gold
 * total. The dictionary constructor reads each of the three integers by passing the raw value from
 * GetItem to ParseInt. Serialize writes the plain int fields back under the same keys, so a
 * used_money read as 250 is written back as 250.
 */
using System;
using System.Collections.Generic;

namespace Sisters
{
    /// <summary>
    /// 農場外装／施設取り壊し完了情報
    /// </summary>
    [Serializable]
    public class DestroyExpandObject : IDLiteBase
    {
        public int building_id;  // 建物ID
        public int used_money;  // 消費金額
        public int gold;  // 現在の金塊の合計

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="building_id">建物ID</param>
        /// <param name="used_money">消費金額</param>
        /// <param name="gold">現在の金塊の合計</param>
        public DestroyExpandObject(int building_id, int used_money, int gold)
        {
            this.building_id = building_id;
            this.used_money = used_money;
            this.gold = gold;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dict">雛形</param>
        public DestroyExpandObject(Dictionary<string, object> dict)
        {
            // Each key goes through ParseInt because the raw dictionary value is typed only as
            // object; the three reads do not depend on one another.
            this.building_id = ParseInt(GetItem(dict, "building_id"));
            this.used_money = ParseInt(GetItem(dict, "used_money"));
            this.gold = ParseInt(GetItem(dict, "gold"));
        }

        /// <summary>
        /// オブジェクトを文字列に変換する
        /// </summary>
        /// <returns>変換した文字列</returns>
        public override string ToString()
        {
            return "DestroyExpandObject(building_id=" + this.building_id + ", used_money=" + this.used_money + ", gold=" + this.gold + ")";
        }

        /// <summary>
        /// オブジェクトをサーバ側との通信に使う雛形に変換する
        /// </summary>
        /// <returns>変換した雛形</returns>
        public override Dictionary<string, object> Serialize()
        {
            return new Dictionary<string, object> {
                { "building_id", this.building_id },
                { "used_money", this.used_money },
                { "gold", this.gold }
            };
        }
    }
}
